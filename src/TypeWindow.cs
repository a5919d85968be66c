public enum TypeWindow {
    Window, Popup
}
