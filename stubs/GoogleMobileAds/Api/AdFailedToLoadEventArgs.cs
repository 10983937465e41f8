using System;

namespace GoogleMobileAds.Api
{
    /// <summary>
    /// Failed ad load event data carrying only a settable Message string.
    /// </summary>
    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message {get; set;}
    }
}
