/// <summary>
/// The states of the time-slow bonus; None, first, is the zero value.
/// </summary>
public enum StateBonusTimeSlow {
    None, IN, PROCESS, OUT, Complete2
}
