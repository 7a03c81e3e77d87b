// Stand-in for the Google Mobile Ads service, not the plug-in's code: no network, nothing is shown;
// each call writes through Debug.Log what was asked.
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api {
	public class AdSize {
		public static readonly AdSize SmartBanner = new AdSize ("SmartBanner");
		readonly string name;

		AdSize (string name) {
			this.name = name;
		}

		public override string ToString () {
			return name;
		}
	}

	public class AdRequest {
		public const string TestDeviceSimulator = "SIMULATOR";
		readonly List<string> testDevices;

		AdRequest (List<string> testDevices) {
			this.testDevices = testDevices;
		}

		public override string ToString () {
			return "test devices " + string.Join (", ", testDevices);
		}

		public class Builder {
			readonly List<string> testDevices = new List<string> ();

			public Builder AddTestDevice (string deviceId) {
				testDevices.Add (deviceId);
				return this;
			}

			public AdRequest Build () {
				return new AdRequest (testDevices);
			}
		}
	}

	public class BannerView {
		readonly string adUnitId;
		readonly AdSize adSize;
		readonly AdPosition position;

		public BannerView (string adUnitId, AdSize adSize, AdPosition position) {
			this.adUnitId = adUnitId;
			this.adSize = adSize;
			this.position = position;
		}

		public void LoadAd (AdRequest request) {
			Debug.Log ("banner " + adUnitId + " " + adSize + " at " + position + " requested, " + request);
		}
	}

	public class InterstitialAd {
		readonly string adUnitId;
		bool loaded;

		public InterstitialAd (string adUnitId) {
			this.adUnitId = adUnitId;
		}

		/// <summary>Counts as loaded once it was given a request.</summary>
		public void LoadAd (AdRequest request) {
			// IsLoaded becomes true here as soon as LoadAd gets a request; the plug-in reports
			// loaded only once an ad has arrived over the network.
			loaded = request != null;
			Debug.Log ("interstitial " + adUnitId + " requested, " + request);
		}

		public bool IsLoaded () {
			return loaded;
		}

		public void Show () {
			Debug.Log ("interstitial " + adUnitId + ": a blank test interstitial is shown");
		}
	}
}
