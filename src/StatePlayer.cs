/// <summary>
/// Player states; Control, first, is the value an unset field holds.
/// </summary>
public enum StatePlayer {
    Control, StartInstant, Dead, Pause, Continue, DieRevertLifeBonus
}
