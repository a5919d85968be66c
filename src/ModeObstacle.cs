public enum ModeObstacle {
    Casual = 0, Midle = 1, Hard = 2, Empty
}
