// Stand-in for the ad SDK's banner API (GoogleMobileAds.Api BannerView, AdSize, AdRequest): a plain
// stand-in of the ad service. No ad is fetched or shown; a load logs one line.
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize("smart banner");

        private readonly string _name;

        private AdSize(string name)
        {
            _name = name;
        }

        public override string ToString()
        {
            return _name;
        }
    }

    public class AdRequest
    {
        private AdRequest(List<string> testDevices)
        {
            TestDevices = testDevices;
        }

        public List<string> TestDevices { get; private set; }

        public class Builder
        {
            private readonly List<string> _testDevices = new List<string>();

            public Builder AddTestDevice(string deviceId)
            {
                _testDevices.Add(deviceId);
                return this;
            }

            public AdRequest Build()
            {
                return new AdRequest(_testDevices);
            }
        }
    }

    public class BannerView
    {
        private readonly string _adUnitId;
        private readonly AdSize _adSize;
        private readonly AdPosition _position;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            _adUnitId = adUnitId;
            _adSize = adSize;
            _position = position;
        }

        public void LoadAd(AdRequest request)
        {
            Debug.Log(string.Format("Ad: {0} for unit {1} loaded at {2} ({3} test devices)", _adSize, _adUnitId, _position, request.TestDevices.Count));
        }
    }
}
