// The names are the localization keys of the three skins, in the order of the skin indices.
public enum SkinType {
    GANGSTER, CJ, STICKMAN
}
