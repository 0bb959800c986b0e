using UnityEngine;
using System;

using GoogleMobileAds.Api;
using GoogleMobileAds.Common;
using GoogleMobileAds;

#if UNITY_ANDROID
	using GooglePlayGames;
	using GooglePlayGames.BasicApi;
#endif

public class BELVETRA_Admob : MonoBehaviour
{
	public Action<bool> InterestialAdLoadCallback = null;

	public Action<bool> InterestialAdCloseCallback = null;
	
	public Action<bool> AdLoadcallback = null;

	public bool ShowOnStart = true;

	public bool ShowInBottom = false;

	private readonly string AdAuthID_interestial = "YOUR_INTERSTITIAL_AD_UNIT_ID";

	private readonly string AdAuthID_banner = "YOUR_BANNER_AD_UNIT_ID";

	private BannerView bannerView;

	private static AndroidJavaObject java = null;

	private static BELVETRA_Admob me;

	public static BELVETRA_Admob Instance {
		get{
			return me;
		}
	}
	
	#region Unity event functions

	/// <summary>
	/// Awake is called when the script instance is being loaded.
	/// </summary>
	void Awake ()
	{
		if(me == null){
			me = this;
			interestialAd = new InterstitialAd(AdAuthID_interestial);
			interestialAd.AdLoaded += new System.EventHandler<System.EventArgs>(Interestial_AdLoaded);
			interestialAd.AdFailedToLoad += new System.EventHandler<AdFailedToLoadEventArgs>(Interestial_AdFailedToLoad);
			interestialAd.AdOpened += new System.EventHandler<System.EventArgs>(Interestial_AdOpened);
			interestialAd.AdClosing += new System.EventHandler<System.EventArgs>(Interestial_AdClosing);
			interestialAd.AdClosed += new System.EventHandler<System.EventArgs>(Interestial_AdClosed);
			interestialAd.AdLeftApplication += new EventHandler<EventArgs>(Interestial_AdLeftApplication);
		}
	}
	
	void Start ()
	{
		if(ShowOnStart){
			bannerView = new BannerView(AdAuthID_banner, AdSize.Banner, ShowInBottom ? AdPosition.Bottom : AdPosition.Top);
			bannerView.AdLoaded += (sender, e) => { if(AdLoadcallback != null) AdLoadcallback(true); };
			bannerView.AdFailedToLoad += (sender, e) => { if(AdLoadcallback != null) AdLoadcallback(false); };
			bannerView.LoadAd(new AdRequest.Builder().Build());
		}
	}
	
	void Interestial_AdLeftApplication (object sender, EventArgs e)
	{
	}
	
	void Interestial_AdClosed (object sender, EventArgs e)
	{
	}
	
	void Interestial_AdClosing (object sender, EventArgs e)
	{
	}

	void Interestial_AdOpened (object sender, System.EventArgs e)
	{
	}

	void Interestial_AdFailedToLoad (object sender, AdFailedToLoadEventArgs e)
	{
		if(InterestialAdLoadCallback != null)
            InterestialAdLoadCallback(false);
	}

	void Interestial_AdLoaded (object sender, System.EventArgs e)
	{
		if(InterestialAdLoadCallback != null)
            InterestialAdLoadCallback(true);
	}

	/// <summary>
	/// OnDestroy is called when the MonoBehaviour will be destroyed.
	/// </summary>
	void OnDestroy ()
	{
		if(bannerView != null)
			bannerView.Destroy();
		if(me == this){
			me = null;
			interestialAd.Destroy();
		}
	}
	#endregion

	#region Interestal_AD

	public InterstitialAd interestialAd;
	public bool InterestialAd_IsLoaded(){
		return interestialAd.IsLoaded();
	}

	public void InterestialAd_Load(){
		// cas required setings for child directed
		var builder = new AdRequest.Builder();
		#if UNITY_ANDROID
		GooglePlayGames.PlayGamesPlatform platform = GooglePlayGames.PlayGamesPlatform.Instance;
		if(platform.IsAuthenticated() && platform.localUser != null && platform.localUser.underage){ 
			builder.AddKeyword("Underage");
			builder.AddKeyword("Kid");
		}
		#endif
		interestialAd.LoadAd(builder.Build());
	}

	public void InterestialAd_Show(){
		interestialAd.Show();
	}

	#endregion
}
