namespace Game
{
    /// <summary>
    /// How a screen appears on Show. Serialized on every screen, so keep the order.
    /// </summary>
    public enum ScreenEffect
    {
        None, Linear, Bubble, Tab, RightTab
    }
}
