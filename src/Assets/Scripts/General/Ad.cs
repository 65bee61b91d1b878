/*
 * On Awake, loads a smart banner ad at the top of the screen, built from the fixed ad unit id and
 * a request that lists two test devices.
 */
using GoogleMobileAds.Api;
using UnityEngine;

namespace Assets.Scripts.General
{
    class Ad : MonoBehaviour
    {
        public void Awake()
        {
            const string adUnitId = "unexpected_platform";
            var bannerView = new BannerView(adUnitId, AdSize.SmartBanner, AdPosition.Top);

            var request = new AdRequest.Builder()
                .AddTestDevice("SIMULATOR")
                .AddTestDevice("YOUR_TEST_DEVICE_ID")
                .Build();

            bannerView.LoadAd(request);

        }
    }
}
