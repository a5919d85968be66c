/// <summary>
/// A single window kind, Window, which is also the enum's zero value.
/// </summary>
public enum TypeWindow {
    Window
}
