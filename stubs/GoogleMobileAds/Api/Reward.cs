// Stand-in for Google Mobile Ads' Reward: the reward a watched rewarded video grants.
using System;

namespace GoogleMobileAds.Api
{
    public class Reward : EventArgs
    {
        public string Type { get; set; }

        public double Amount { get; set; }
    }
}
