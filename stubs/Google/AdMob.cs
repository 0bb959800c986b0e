// Stand-in for the Google Mobile Ads (AdMob) Unity plugin, which cannot be had here; plain replacement, not the real library.
// Ads always load; showing one only prints. Banners refresh through AdMobClock.Tick, which the engine stand-in calls once a frame.
using System;
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		internal readonly List<string> Keywords;

		AdRequest(List<string> keywords)
		{
			Keywords = keywords;
		}

		public class Builder
		{
			readonly List<string> keywords = new List<string>();

			public Builder AddKeyword(string keyword)
			{
				keywords.Add(keyword);
				return this;
			}

			public AdRequest Build()
			{
				return new AdRequest(new List<string>(keywords));
			}
		}
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize(320, 50);

		public int Width { get; private set; }
		public int Height { get; private set; }

		AdSize(int width, int height)
		{
			Width = width;
			Height = height;
		}
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; internal set; }
	}

	public class InterstitialAd
	{
		bool loaded;

		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
		public event EventHandler<EventArgs> AdOpened;
		public event EventHandler<EventArgs> AdClosing;
		public event EventHandler<EventArgs> AdClosed;
		public event EventHandler<EventArgs> AdLeftApplication;

		public InterstitialAd(string adUnitId)
		{
		}

		/// <summary>
		/// Loads at once and raises AdLoaded before returning, where the plugin loads over the
		/// network, can fail, and reports later.
		/// </summary>
		public void LoadAd(AdRequest request)
		{
			loaded = true;
			if (AdLoaded != null)
				AdLoaded(this, EventArgs.Empty);
		}

		public bool IsLoaded()
		{
			return loaded;
		}

		/// <summary>
		/// Opened, Closing and Closed all fire within this call, where a real interstitial stays on
		/// screen until the user closes it.
		/// </summary>
		public void Show()
		{
			if (!loaded)
				return;
			loaded = false;
			UnityEngine.Debug.Log("Interstitial ad shows.");
			if (AdOpened != null)
				AdOpened(this, EventArgs.Empty);
			if (AdClosing != null)
				AdClosing(this, EventArgs.Empty);
			if (AdClosed != null)
				AdClosed(this, EventArgs.Empty);
		}

		public void Destroy()
		{
			loaded = false;
			AdLoaded = null;
			AdFailedToLoad = null;
			AdOpened = null;
			AdClosing = null;
			AdClosed = null;
			AdLeftApplication = null;
		}
	}

	public class BannerView
	{
		internal const float RefreshSeconds = 30f;

		readonly string position;
		bool loaded, hidden, destroyed;
		float shownFor;

		public event EventHandler<EventArgs> AdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

		// position is a GoogleMobileAds.Api.AdPosition (defined in the game's own sources).
		public BannerView(string adUnitId, AdSize adSize, Enum position)
		{
			// The unit id and size are ignored; only the position is kept, for the printed line.
			this.position = position == null ? "?" : position.ToString();
		}

		public void LoadAd(AdRequest request)
		{
			if (destroyed)
				return;
			loaded = true;
			shownFor = 0f;
			AdMobClock.Add(this);
			if (!hidden)
				UnityEngine.Debug.Log("Banner ad shows at " + position + ".");
			if (AdLoaded != null)
				AdLoaded(this, EventArgs.Empty);
		}

		public void Show()
		{
			if (destroyed)
				return;
			hidden = false;
			UnityEngine.Debug.Log("Banner ad shows at " + position + ".");
		}

		public void Hide()
		{
			hidden = true;
		}

		public void Destroy()
		{
			destroyed = true;
			AdMobClock.Remove(this);
		}

		// Time counts only while the banner is loaded and visible; each 30 seconds of it is a refresh.
		internal void Tick(float deltaTime)
		{
			if (!loaded || hidden || destroyed)
				return;
			shownFor += deltaTime;
			if (shownFor < RefreshSeconds)
				return;
			shownFor -= RefreshSeconds;
			if (shownFor >= RefreshSeconds)
				shownFor = 0f;
			if (AdLoaded != null)
				AdLoaded(this, EventArgs.Empty);
		}
	}

	// The engine stand-in calls Tick once a frame with UnityEngine.Time.unscaledTime.
	internal static class AdMobClock
	{
		static readonly List<BannerView> banners = new List<BannerView>();
		static bool started;
		static float last;

		internal static void Add(BannerView banner)
		{
			if (!banners.Contains(banner))
				banners.Add(banner);
		}

		internal static void Reset()
		{
			banners.Clear();
			started = false;
		}

		internal static void Remove(BannerView banner)
		{
			banners.Remove(banner);
		}

		internal static void Tick(float unscaledTime)
		{
			float delta = started ? unscaledTime - last : 0f;
			started = true;
			last = unscaledTime;
			if (delta <= 0f)
				return;
			foreach (BannerView banner in banners.ToArray())
				banner.Tick(delta);
		}
	}
}
