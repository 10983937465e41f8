// Stand-in for Google Mobile Ads' AdFailedToLoadEventArgs: the ads library's own type, kept as the project had it.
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
