/// <summary>
/// The states of the life-revert bonus; None, first, is the zero value.
/// </summary>
public enum StateBonusLifeRevert {
    None, IN_UP, FLY_UP, OUT_UP, IN_DOWN
}
