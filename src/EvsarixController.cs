/*
 * Turns ad and store SDK callbacks into game state: takeover ads, banner ads, and the ad-removal
 * purchase or restore. Awake publishes the single Instance, and Start registers it with the SDK.
 * Callers set unlock with unlockChar, or contin, before a takeover to choose its reward, and set
 * purchase before a restore to choose the fallback. A successful ad removal is recorded as
 * PlayerPrefs "RemoveAd" = 1, unlocks all characters and removes the banner, and outcomes are
 * reported to GameController through its setter flags.
 */
using UnityEngine;
using Evsarix.Takeover;
using Evsarix;
using Evsarix.BannerAd;
using Evsarix.VirtualStore;
using Evsarix.NativeUIView;
using System;

public class EvsarixController : MonoBehaviour, ITakeoverCallback, IEvsarixCallback, IBannerAdCallback, IPurchaseStatusCallback, IProductMessageCallback {
	public static EvsarixController Instance;
	/// <summary>
	/// Read when a takeover request ends: if true and a takeover actually loaded, the character
	/// named by unlockChar is refreshed; it is reset to false at every request end.
	/// </summary>
	public bool unlock;
	/// <summary>
	/// Same gating as unlock, but replays the current round instead.
	/// </summary>
	public bool contin;
	/// <summary>
	/// True only between a successful load and the next fail or request end, so rewards are granted
	/// only for takeovers that loaded.
	/// </summary>
	bool playingTakeOver;
	/// <summary>
	/// Read by the restore callback: when no ad-removal package comes back, true starts a purchase
	/// instead of reporting a restore failure.
	/// </summary>
	public bool purchase;
	public string unlockChar;
	public bool Restoring;
	public bool Pruchasing;

	void Awake(){
		Instance = this;
		// Keeps the single Instance alive across scene loads so SDK callbacks still reach it.
		DontDestroyOnLoad (this);
	}


	// Use this for initialization
	void Start () {
		// In the editor no callback is registered, so none of these handlers run there.
		if (Application.isEditor)
			return;
		Evsarix.Evsarix.AddCallback (this);
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	public void OnTakeoverRequestStart(TakeoverEvent takeoverEvent) {
		Debug.Log ("Evsarix: OnTakeoverRequestStart");
	}

	public void OnTakeoverLoaded(TakeoverEvent takeoverEvent) {
		playingTakeOver = true;
		Debug.Log ("Evsarix: OnTakeoverLoaded");
	}

	public void OnTakeoverDismiss(TakeoverEvent takeoverEvent) {
		Debug.Log ("Evsarix: OnTakeoverDismiss");
	}

	public void OnTakeoverFail(TakeoverEvent takeoverEvent, TakeoverException exception) {
		playingTakeOver = false;
		Debug.Log ("Evsarix: OnTakeoverFail: " + exception.Message);
	}

	public void OnTakeoveRequestEnd(TakeoverEvent takeoverEvent) {
		Debug.Log ("Evsarix: OnTakeoveRequestEnd");
		if (unlock && playingTakeOver) {
			if(ChangeCharacter.instance != null){
				ChangeCharacter.instance.RefreshCharacter(unlockChar);
			}
		}
		if (contin == true && playingTakeOver) {
			GameController.instance.ReplayTheRound ();
		}
		// The flags are cleared whatever the outcome, so a later takeover grants nothing unless
		// they are set again.
		contin = false;
		unlock = false;
		playingTakeOver = false;
	}

	public void OnBannerAdInit(BannerAdEvent bannerAdEvent){
		Debug.Log("Evsarix: OnBannerAdInit");
	}

	public static BannerAdView adView;
	/// <summary>
	/// Remembers the last ShowBanner request so that a banner loading afterwards is shown or hidden
	/// to match; RemoveAd == 1 leaves the banner untouched in both places.
	/// </summary>
	private static bool showingBanner = true;
	public void OnBannerAdLoad(BannerAdEvent bannerAdEvent, BannerAdResponse bannerAdResponse){
		Debug.Log("Evsarix: OnBannerAdLoad");
		adView = bannerAdResponse.BannerAdView;
		if (PlayerPrefs.GetInt ("RemoveAd") != 1) {
			if (showingBanner)
				adView.Show (UIPosition.BOTTOM_CENTER);
			else
				adView.Hide ();
		}
	}

	public void OnBannerAdDismiss(BannerAdEvent bannerAdEvent){
		Debug.Log("Evsarix: OnBannerAdDismiss");
	}

	public void OnBannerAdFail(BannerAdEvent bannerAdEvent, BannerAdException e){
		Debug.Log("Evsarix: OnBannerAdFail");
	}

	public void ShowBanner(bool shouldShow) {
		showingBanner = shouldShow;
		if(adView != null){
			if(PlayerPrefs.GetInt("RemoveAd") != 1){
				if (shouldShow)
					adView.Show (UIPosition.BOTTOM_CENTER);
				else
					adView.Hide ();
			}
		}
	}

	public static void ShowBannerAtPosition(int x, int y){
		adView.Show (x, y);
	}

	public void OnProductMessageReceive(ProductMessage productMessage){
		Debug.Log ("MessageReceive-ADDDDDDD");
		if (productMessage.PackageId == "removead") {
			// Only the first bundle is checked, and it must carry a quantity above zero.
			if(productMessage.ProductPackageBundles[0].Quantity.HasValue && productMessage.ProductPackageBundles[0].Quantity > 0){
				Debug.Log ("Purchase Succ-ADDDDDDD");
				PlayerPrefs.SetInt ("RemoveAd", 1);
				EvsarixSetup.instance.changeRemoveButtonStatus(false);
				ChangeCharacter.instance.UnlockAllCharacter ();
				if(adView != null){
					adView.Remove();
				}
			}
		}
	}

	public void OnProductPackagePurchase (ProductPackage productPackage, VirtualStoreException exception){
		if (exception == null) {
			Debug.Log (">>>>>> OnProductPurchaseComplete ++++++++++++");
			GameController.instance.setPruchaseSuccess (true);
			PlayerPrefs.SetInt ("RemoveAd", 1);
			EvsarixSetup.instance.changeRemoveButtonStatus(false);
			ChangeCharacter.instance.UnlockAllCharacter ();
			if(adView != null){
				adView.Remove();
			}
		} else {
			Debug.Log (">>>>>> OnProductPurchaseFail ++++++++++++");
			Debug.Log (exception.Message);
			// Cancellation is recognised only by this exact message text; any other failure is
			// reported as a purchase fail.
			if (exception.Message.Equals("Purchase cancelled")) {
				GameController.instance.setPruchaseCancel (true);
			} else {
				GameController.instance.setPruchaseFail (true);
			}
		}
		if(Pruchasing)
			Pruchasing = false;
	}

	public void OnProductPackageRestore (System.Collections.Generic.List<ProductPackage> productPackages, VirtualStoreException exception){
		System.Collections.Generic.List<ProductPackage> listPack = new System.Collections.Generic.List<ProductPackage> ();
		foreach (ProductPackage pp in productPackages) {
			listPack.Add (pp);
		}
		Debug.Log ("PPS_Count=" + listPack.Count.ToString ());
		// Only the first restored package is inspected. An empty list or a different package falls
		// back to purchasing when purchase is set, and otherwise reports a restore failure.
		if (listPack.Count > 0) {
			if (listPack [0].PackageId == ("removead")) {
				Debug.Log ("Restore Succ-ADDDDDDD");
				PlayerPrefs.SetInt ("RemoveAd", 1);
				EvsarixSetup.instance.changeRemoveButtonStatus(false);
				ChangeCharacter.instance.UnlockAllCharacter ();
				if (adView != null) {
					adView.Remove ();
				}
				GameController.instance.setRestoreSuccess (true);
				if(Pruchasing)
					Pruchasing = false;
			} else {
				if (purchase == true) {
					EvsarixSetup.instance.Purchase ();
				} else {
					GameController.instance.setRestoreFail (true);
				}
			}
		} else {
			if (purchase == true) {
				EvsarixSetup.instance.Purchase ();
			} else {
				GameController.instance.setRestoreFail (true);
			}
		}
		if(Restoring)
			Restoring = false;
	}

	public void OnProductPackageDefer (ProductPackage productPackage, VirtualStoreException exception){
	}
}
