/*
 * On start, places a smart-size banner at the bottom of the screen and loads it with a request
 * that registers the simulator and four device IDs as test devices.
 */
using UnityEngine;
using GoogleMobileAds.Api;

public class bannerAd : MonoBehaviour {
		private BannerView bannerView;

		void Start () 
		{

			string id = "YOUR_AD_UNIT_ID";

			bannerView = new BannerView(id, AdSize.SmartBanner, AdPosition.Bottom);

			AdRequest request = new AdRequest.Builder ().AddTestDevice(AdRequest.TestDeviceSimulator)
				.AddTestDevice("42036671c69ac000")
				.AddTestDevice("06aa83e0003c25e9")
				.AddTestDevice("0123456789ABCDEF")
				.AddTestDevice("037c61c9422101d7")
				.Build();
			bannerView.LoadAd (request);
		}
		
}
