// Stand-in for the Evsarix SDK (banner ads): keeps registered banners and their views' shown/hidden/removed state; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;
using Evsarix.NativeUIView;

namespace Evsarix.NativeUIView
{
	public enum UIPosition { BOTTOM_CENTER }
}

namespace Evsarix.BannerAd
{
	public enum BannerSize { Size320x50, Size728x90 }

	public class BannerAdEvent
	{
		public string Name { get; private set; }
		public BannerAdEvent(string name) { Name = name; }
	}

	public class BannerAdException : Exception
	{
		public BannerAdException(string reason) : base(reason) { }
	}

	public class BannerAdResponse
	{
		public BannerAdView BannerAdView { get; private set; }
		public BannerAdResponse(BannerAdView view) { BannerAdView = view; }
	}

	/// <summary>A loaded banner. Host-readable: state ("loaded", "shown", "hidden", "removed") and where it was shown.</summary>
	public class BannerAdView
	{
		public readonly string name;
		public readonly BannerSize size;
		public string state = "loaded", position;

		public BannerAdView(string name, BannerSize size) { this.name = name; this.size = size; }

		void Set(string s, string pos)
		{
			if (state == "removed") return;
			state = s;
			if (pos != null) position = pos;
			Debug.Log("Banner " + name + " (" + size + "): " + state + (pos != null ? " at " + pos : ""));
		}

		public void Show(UIPosition pos) { Set("shown", pos.ToString()); }
		public void Show(int x, int y) { Set("shown", x + "," + y); }
		public void Hide() { Set("hidden", null); }
		public void Remove() { Set("removed", null); }
	}

	public interface IBannerAdCallback
	{
		void OnBannerAdInit(BannerAdEvent bannerAdEvent);
		void OnBannerAdLoad(BannerAdEvent bannerAdEvent, BannerAdResponse bannerAdResponse);
		void OnBannerAdDismiss(BannerAdEvent bannerAdEvent);
		void OnBannerAdFail(BannerAdEvent bannerAdEvent, BannerAdException e);
	}

	public static class BannerAds
	{
		/// <summary>Host-readable: the registered banners' views, in order.</summary>
		public static readonly List<BannerAdView> banners = new List<BannerAdView>();

		static BannerAds() { Engine.Resetting += () => banners.Clear(); }

		public static void RegisterBannerAd(BannerSize size) { RegisterBannerAd("default", size); }

		/// <summary>Keeps the banner; it loads at once in every IBannerAdCallback added so far (later ones get it when added).</summary>
		public static void RegisterBannerAd(string name, BannerSize size)
		{
			var view = new BannerAdView(name, size);
			banners.Add(view);
			foreach (var cb in global::Evsarix.Evsarix.Callbacks<IBannerAdCallback>()) Load(cb, view);
		}

		internal static void Deliver(IBannerAdCallback cb)
		{
			if (cb != null) foreach (var view in banners.ToArray()) Load(cb, view);
		}

		static void Load(IBannerAdCallback cb, BannerAdView view)
		{
			var e = new BannerAdEvent(view.name);
			cb.OnBannerAdInit(e);
			cb.OnBannerAdLoad(e, new BannerAdResponse(view));
		}
	}
}
