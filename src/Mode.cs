public enum Mode {
    None, Menu, Game, Pause, Die, DieRevertLifeStart, DieRevertLifeStart_stepfinal, ADS
}
