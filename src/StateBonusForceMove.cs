/// <summary>
/// The states of the force-move bonus; None, first, is the zero value.
/// </summary>
public enum StateBonusForceMove {
    None, Start, Continue, Stop
}
