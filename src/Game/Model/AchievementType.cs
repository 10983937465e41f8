namespace Game.Model
{
    /// <summary>
    /// Named in the Achievements sheet's event column. Values must stay 0..n-1 (Data.Init fills
    /// the progress by index) and names must stay as they are (progress is saved by name).
    /// </summary>
    public enum AchievementType
    {
        Coin,
        Genius,
        Upgrade,
        Research,
        Store,
        Rebrand,
        Design,
        Product
    }
}
