namespace ZenroVex
{
    /// <summary>
    /// The states a switcher tells apart. Stored as an int (PlayerPrefs "LastChoice" and every
    /// switcher), so keep the order; 0 is the default.
    /// </summary>
    public enum StatesSet
    {
        PortraitLandscape, PhoneTablet, PortraitLandscapePhoneTablet
    }
}
