/// <summary>
/// The camera modes; None, first, is the value an unset field holds.
/// </summary>
public enum StateCamera {
    None, Default, Free, MainMenu, StartMenu
}
