/// <summary>
/// Kinds of interface item; Play_Left, first, is 0, and each later member counts up by one.
/// </summary>
public enum TypeItem {
    Play_Left, Play_Right, Options, MoreGames, Stats, Ads, Start, LeftArrow, RightArrow, Menu, Cash,
    UseButtonSkin, BuyButtonSkin, TutorialSkip, Pause, GameBonusForceMove, BonusLife, BonusTime,
    BonusForceMoveBuy, Replay, DeadBonusLife, Back, BackWhite, Buy50, Buy150, Buy500, BuyReward,
    ButtonToShop, Yes, No
}
