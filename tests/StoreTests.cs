// Remove ads, remote odds and the store's messages (J12, J17, J18), and the store rules they rest on.
using System;
using System.Collections;
using System.Linq;
using Evsarix;
using Evsarix.VirtualStore;
using UnityEngine;
using Xunit;
using Store = Evsarix.VirtualStore.VirtualStore;
using H = Evsarix.VirtualStore.VirtualStoreUnityMessageHelper;

public class StoreTests : Play {
	static GameController GC => GameController.instance;

	/// <summary>
	/// Builds a cargo value in the shape {a: {field: value}}.
	/// </summary>
	static Hashtable Odds(string field, object value) => new Hashtable { { "a", new Hashtable { { field, value } } } };

	/// <summary>
	/// Wraps a single key and value in a store callback message.
	/// </summary>
	static EvsarixCallbackUnityMessage Msg(string key, object value) => new EvsarixCallbackUnityMessage (new Hashtable { { key, value } });

	[Fact]
	public void J12_RemoveAds(){
		Launch ();
		Do ("click EvsarixSetup.VirtualStore", "click EvsarixSetup.Restore");
		// unpaid: restore, purchase, fail dialog; the restore's fail dialog waits its turn
		Assert.True (GC.PF.activeSelf);
		Assert.False (GC.RestoreFail.activeSelf);
		Assert.False (GC.MainPanel.gameObject.activeSelf);
		Do ("click GameController.setPruchaseFail false"); // the dialog's button
		Assert.False (GC.PF.activeSelf);
		Assert.True (GC.MainPanel.gameObject.activeSelf);
		Assert.Equal (0, PlayerPrefs.GetInt ("RemoveAd"));

		// This is a paid purchase. It should show the success dialog, set RemoveAd, fade the
		// remove-ad images to alpha 0.5, disable their events, unlock all 13 characters and mark
		// the banner "removed".
		Store.SetPaidForTest (true, null);
		Do ("click EvsarixSetup.VirtualStore");
		Assert.True (GC.PS.activeSelf);
		Assert.Equal (1, PlayerPrefs.GetInt ("RemoveAd"));
		Assert.All (EvsarixSetup.instance.RemoveAdImage, i => Assert.Equal (0.5f, i.color.a));
		Assert.All (EvsarixSetup.instance.RemoveAdEvent, e => Assert.False (e.enabled));
		Assert.All (Enumerable.Range (0, 13), n => Assert.Equal (1, PlayerPrefs.GetInt ("CharacterState" + n)));
		Assert.Equal ("removed", EvsarixController.adView.state);
		// Escape closes the success dialog; the restore then succeeds.
		Do ("key Escape", "click EvsarixSetup.Restore");
		Assert.True (GC.RestoreSuccess.activeSelf);
	}

	[Fact]
	public void StoreButtonsWaitForTheRestoreUnderWay(){
		Launch ();
		// While a purchase and a restore are both under way, neither button opens a dialog.
		EvsarixController.Instance.Pruchasing = true;
		EvsarixController.Instance.Restoring = true;
		Do ("click EvsarixSetup.VirtualStore", "click EvsarixSetup.Restore");
		Assert.False (GC.PF.activeSelf);
		Assert.False (GC.RestoreFail.activeSelf);
	}

	[Fact]
	public void RestoreOfAnotherPackage_PurchasesFromStoreButton_FailsFromRestoreButton(){
		Launch ();
		// The payment is for another package, "coins": a restore fails and does not remove ads,
		// while the store button still reports a purchase success.
		Store.SetPaidForTest (true, "coins");
		Do ("click EvsarixSetup.Restore");
		Assert.True (GC.RestoreFail.activeSelf);
		Assert.Equal (0, PlayerPrefs.GetInt ("RemoveAd"));
		Do ("key Escape", "click EvsarixSetup.VirtualStore");
		Assert.True (GC.PS.activeSelf);
	}

	[Fact]
	public void PurchaseCancelledGivesCancelDialog(){
		Launch ();
		// A plain VirtualStoreException with this message counts as a cancel, so it gives the
		// cancel dialog and not the fail dialog.
		EvsarixController.Instance.OnProductPackagePurchase (null, new VirtualStoreException ("Purchase cancelled"));
		Assert.True (GC.PC.activeSelf);
		Assert.False (GC.PF.activeSelf);
	}

	[Fact]
	public void VideoRewardPaysOnce(){
		Launch ();
		// The video reward unlocks character 3 once. After the state is reset, MoreApp does not
		// pay it again.
		Do ("click EvsarixSetup.Unlock 3");
		Assert.Equal (1, PlayerPrefs.GetInt ("CharacterState3"));
		PlayerPrefs.SetInt ("CharacterState3", 0);
		Do ("click EvsarixSetup.MoreApp");
		Assert.Equal (0, PlayerPrefs.GetInt ("CharacterState3"));
	}

	[Fact]
	public void J17_RemoteOdds(){
		Launch ();
		Do ("cargo takeOverPoss 33", "cargo highScorePoss 80");
		StartRound ();
		// takeOverPoss and highScorePoss come from the cargo. With no videoRandomPoss entry, the
		// round uses 50, while the reader itself returns -1.
		Assert.Equal (new[] { 33, 50, 80 }, new[] { GC.poss, GC.videoRandom, GC.highScoreRandom });
	}

	[Fact]
	public void ProductMessageForRemoveAdTurnsAdsOff(){
		Launch ();
		Func<string, int, ProductMessage> message = (package, quantity) => H.ToProductMessage (new Hashtable { { "msgType", "purchase" }, { "attachment", new Hashtable () },
			{ "packageId", package }, { "productPackageBundles", new ArrayList { new Hashtable { { "product", new Hashtable { { "productId", "p1" }, { "productType", "NonConsumable" } } }, { "quantity", quantity } } } } });
		EvsarixSetup es = EvsarixSetup.instance;
		Func<string> adsState = () => string.Join (" ", PlayerPrefs.GetInt ("RemoveAd"), EvsarixController.adView.state, string.Join (",", es.RemoveAdImage.Select (i => i.color.a)),
			string.Join (",", es.RemoveAdEvent.Select (e => e.enabled)), string.Concat (Enumerable.Range (0, 13).Select (n => PlayerPrefs.GetInt ("CharacterState" + n))));
		string before = adsState ();
		// A removead message with quantity 0, or one for another package, leaves every ad setting
		// unchanged.
		foreach (ProductMessage m in new[] { message ("removead", 0), message ("coins", 1) }) {
			EvsarixController.Instance.OnProductMessageReceive (m);
			Assert.Equal (before, adsState ());
		}
		EvsarixController.Instance.OnProductMessageReceive (message ("removead", 1));
		// The fields are joined in order: RemoveAd 1, banner removed, two images at alpha 0.5, two
		// disabled events, and 13 unlocked characters.
		Assert.Equal ("1 removed 0.5,0.5 False,False 1111111111111", adsState ());
	}

	[Theory]
	[InlineData ("takeOverPoss")]
	[InlineData ("videoRandomPoss")]
	[InlineData ("highScorePoss")]
	public void RemoteOddsAbsentOrUnparsableGiveMinusOne(string key){
		Launch ();
		EvsarixSetup es = EvsarixSetup.instance;
		Func<int> read = key == "takeOverPoss" ? es.returnNewPoss : key == "videoRandomPoss" ? (Func<int>)es.returnVideoPoss : es.returnHighScorePoss;
		Assert.Equal (-1, read ());
		// These values all read as -1: an absent key, a value that is not a table, a poss that is
		// not a number, and a table with no poss.
		foreach (object bad in new object[] { "x", Odds ("poss", "abc"), Odds ("other", 5) }) {
			Evsarix.Evsarix.GetCargo () [key] = bad;
			Assert.Equal (-1, read ());
		}
	}

	[Fact]
	public void J18_StoreMessages(){
		Hashtable product = new Hashtable { { "productId", "p1" }, { "name", "No ads" }, { "productType", "NonConsumable" }, { "image", "http://x/p.png" } };
		ArrayList bundles = new ArrayList { new Hashtable { { "product", product }, { "quantity", 1 } } };
		Hashtable package = new Hashtable { { "packageId", "removead" }, { "price", "0.99" }, { "duration", 30L }, { "visible", true }, { "order", 2 },
			{ "appStoreInfo", new Hashtable { { "objectId", "sku" } } }, { "productPackageBundles", bundles } };
		ProductPackage pp = H.ExtractProductPackage (Msg ("productPackage", package));
		// A value tuple's ToString prints its fields as "(a, b, ...)", so the whole package is
		// checked in one compare.
		Assert.Equal ("(removead, 0.99, 30, True, 2, sku)", (pp.PackageId, pp.Price, pp.Duration, pp.Visible, pp.Order, pp.AppStoreInfo.ObjectId).ToString ());
		ProductPackageBundle b = Assert.Single (pp.ProductPackageBundles);
		Assert.Equal ("(1, p1, No ads, NonConsumable, http://x/p.png)", (b.Quantity, b.Product.ProductId, b.Product.Name, b.Product.ProductType, b.Product.Image.OriginalString).ToString ());
		// ToTable writes the product id under the key "id".
		Assert.Equal ("p1", H.ToTable (b.Product) ["id"]);
		Assert.Equal (2, H.ExtractProductPackages (Msg ("productPackages", new ArrayList { package, package })).Count (p => p.PackageId == "removead"));

		ProductMessage m = H.ToProductMessage (new Hashtable { { "objectId", "o" }, { "msgType", "restore" }, { "msgId", "m1" }, { "createDate", 5L },
			{ "attachment", new Hashtable { { "url", "u" } } }, { "productPackageBundles", bundles }, { "packageId", "removead" } });
		// "restore" maps to Restore, and ExpireDate is 0 when the key is absent.
		Assert.Equal ("(o, Restore, m1, 5, 0, u, removead)", (m.ObjectId, m.MsgType, m.MsgId, m.CreateDate, m.ExpireDate, m.Attachment.Url, m.PackageId).ToString ());
		Assert.Equal ("p1", Assert.Single (m.ProductPackageBundles).Product.ProductId);
		// A message without an "exception" key gives null.
		Assert.Null (H.ExtractVirtualStoreException (Msg ("other", 1)));
	}

	[Theory]
	[InlineData ("AppStoreSkuNotAvailable", "AppStoreSKUNotAvailable", typeof (VirtualStoreAppStoreSkuNotAvailableException))]
	[InlineData ("BadReceipt", "BadReceipt", typeof (VirtualStoreBadReceiptException))]
	[InlineData ("ProductPackageNotFound", "ProductPackageNotFound", typeof (VirtualStoreProductPackageNotFoundException))]
	[InlineData ("PaymentNotAllow", "PaymentNotAllow", typeof (VirtualStorePaymentNotAllowedException))]
	[InlineData ("Restore", "Restore", typeof (VirtualStoreRestoreException))]
	[InlineData ("ProductNotFound", "ProductNotFound", typeof (VirtualStoreProductNotFoundException))]
	[InlineData ("PurchaseCancelled", "PurchaseCancelled", typeof (VirtualStorePurchaseCancelledException))]
	[InlineData ("", "", typeof (VirtualStoreException))]
	[InlineData ("Unknown", "Unknown", typeof (VirtualStoreException))]
	public void StoreExceptionNames(string name, string prefixed, Type type){
		// Both name forms map to the same type; the prefixed form spells SKU in capitals.
		// PaymentNotAllow maps to the PaymentNotAllowed type, while empty or unknown names give
		// the base type. The message comes from "reason".
		foreach (string n in new[] { "VirtualStore" + name + "Exception", "EvsarixVirtualStore" + prefixed + "Exception" }) {
			VirtualStoreException e = H.ExtractVirtualStoreException (Msg ("exception", new Hashtable { { "name", n }, { "reason", "why" } }));
			Assert.Equal (type, e.GetType ());
			Assert.Equal ("why", e.Message);
		}
	}

	[Fact]
	public void BadStoreEntries(){
		Hashtable product = new Hashtable { { "productId", "p" }, { "productType", "Consumable" }, { "image", "not a url" } };
		// bundles without a product or a quantity are dropped
		var bundles = H.ToProductPackageBundles (new ArrayList { new Hashtable { { "product", product }, { "quantity", 2 } }, new Hashtable { { "quantity", 2 } },
			new Hashtable { { "product", product } }, new Hashtable { { "product", new Hashtable { { "productType", "Nonsense" } } }, { "quantity", 2 } } });
		// An image that is not a valid URL becomes null, both on products and on packages.
		Assert.Null (Assert.Single (bundles).Product.Image);
		// A package that is not a table gives null.
		Assert.Null (H.ToProductPackage ("junk"));
		ProductPackage pp = H.ToProductPackage (new Hashtable { { "packageId", "x" }, { "image", "not a url" } });
		Assert.Equal ("x", pp.PackageId);
		Assert.Null (pp.Image);
	}
}
