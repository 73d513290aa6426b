// Stand-in for the Evsarix SDK (virtual store): the app store answers unpaid unless a test sets it paid; the product, package and message types, store exceptions.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Evsarix.VirtualStore
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum MessageType { Purchase, Restore, Gift }

	public interface IPurchaseStatusCallback
	{
		void OnProductPackagePurchase(ProductPackage productPackage, VirtualStoreException exception);
		void OnProductPackageRestore(List<ProductPackage> productPackages, VirtualStoreException exception);
		void OnProductPackageDefer(ProductPackage productPackage, VirtualStoreException exception);
	}

	public interface IProductMessageCallback
	{
		void OnProductMessageReceive(ProductMessage productMessage);
	}

	public static class VirtualStore
	{
		static bool paid;
		/// <summary>Host-readable: packages the player's store account owns (only while paid).</summary>
		public static readonly List<string> owned = new List<string>();

		static VirtualStore() { Engine.Resetting += () => { paid = false; owned.Clear(); }; }

		/// <summary>Tests only: paid makes the store take payments, and the account owns packageId (restorable).</summary>
		public static void SetPaidForTest(bool paid, string packageId = "removead")
		{
			VirtualStore.paid = paid;
			owned.Clear();
			if (paid && packageId != null) owned.Add(packageId);
		}

		static List<IPurchaseStatusCallback> Callbacks() { return global::Evsarix.Evsarix.Callbacks<IPurchaseStatusCallback>(); }

		static ProductPackage Package(string id)
		{
			return new ProductPackage(null, id, id, null, null, null, new List<ProductPackageBundle>(), null, null, true, null, null, null, null, false);
		}

		public static void Purchase(string packageId)
		{
			VirtualStoreException e = paid ? null : new VirtualStoreException("Payment not completed");
			if (paid && !owned.Contains(packageId)) owned.Add(packageId);
			Debug.Log("VirtualStore: purchase " + packageId + (paid ? ": paid" : ": " + e.Message));
			foreach (var cb in Callbacks()) cb.OnProductPackagePurchase(Package(packageId), e);
		}

		public static void Restore()
		{
			var ids = paid ? owned.ToList() : new List<string>();
			Debug.Log("VirtualStore: restore [" + string.Join(", ", ids) + "]");
			foreach (var cb in Callbacks()) cb.OnProductPackageRestore(ids.Select(Package).ToList(), null);
		}
	}

	public class Product
	{
		public Uri Image { get; private set; }
		public string ProductId { get; private set; }
		public string Name { get; private set; }
		public string Description { get; private set; }
		public Hashtable Cargo { get; private set; }
		public ProductType ProductType { get; private set; }
		public string ObjectId { get; private set; }

		public Product(Uri image, string productId, string name, string description, Hashtable cargo, ProductType productType, string objectId)
		{
			Image = image; ProductId = productId; Name = name; Description = description; Cargo = cargo; ProductType = productType; ObjectId = objectId;
		}
	}

	public class ProductPackageBundle
	{
		public Product Product { get; private set; }
		public int? Quantity { get; private set; }
		public ProductPackageBundle(Product product, int? quantity) { Product = product; Quantity = quantity; }
	}

	public class AppStoreInfo
	{
		public string ObjectId { get; private set; }
		public AppStoreInfo(string objectId) { ObjectId = objectId; }
	}

	public class ProductPackage
	{
		public long? Duration { get; private set; }
		public string PackageId { get; private set; }
		public string Name { get; private set; }
		public string Description { get; private set; }
		public Uri Image { get; private set; }
		public Hashtable Cargo { get; private set; }
		public List<ProductPackageBundle> ProductPackageBundles { get; private set; }
		public string Price { get; private set; }
		public AppStoreInfo AppStoreInfo { get; private set; }
		public bool? Visible { get; private set; }
		public Hashtable Flags { get; private set; }
		public string Section { get; private set; }
		public int? Order { get; private set; }
		public string ObjectId { get; private set; }
		public bool? VirtualQuantity { get; private set; }

		public ProductPackage(long? duration, string packageId, string name, string description, Uri image, Hashtable cargo,
			List<ProductPackageBundle> productPackageBundles, string price, AppStoreInfo appStoreInfo, bool? visible, Hashtable flags,
			string section, int? order, string objectId, bool? virtualQuantity)
		{
			Duration = duration; PackageId = packageId; Name = name; Description = description; Image = image; Cargo = cargo;
			ProductPackageBundles = productPackageBundles; Price = price; AppStoreInfo = appStoreInfo; Visible = visible; Flags = flags;
			Section = section; Order = order; ObjectId = objectId; VirtualQuantity = virtualQuantity;
		}
	}

	public class Attachment
	{
		public string Url { get; private set; }
		public string Checksum { get; private set; }
		public string FileName { get; private set; }
		public Hashtable Cargo { get; private set; }
		public Attachment(string url, string checksum, string fileName, Hashtable cargo) { Url = url; Checksum = checksum; FileName = fileName; Cargo = cargo; }
	}

	public class ProductMessage
	{
		public string ObjectId { get; private set; }
		public string Source { get; private set; }
		public Hashtable Cargo { get; private set; }
		public Attachment Attachment { get; private set; }
		public Hashtable Data { get; private set; }
		public long CreateDate { get; private set; }
		public long ExpireDate { get; private set; }
		public MessageType MsgType { get; private set; }
		public string MsgId { get; private set; }
		public List<ProductPackageBundle> ProductPackageBundles { get; private set; }
		public string PackageId { get; private set; }

		public ProductMessage(string objectId, string source, Hashtable cargo, Attachment attachment, Hashtable data, long createDate, long expireDate,
			MessageType msgType, string msgId, List<ProductPackageBundle> productPackageBundles, string packageId)
		{
			ObjectId = objectId; Source = source; Cargo = cargo; Attachment = attachment; Data = data; CreateDate = createDate; ExpireDate = expireDate;
			MsgType = msgType; MsgId = msgId; ProductPackageBundles = productPackageBundles; PackageId = packageId;
		}
	}

	/// <summary>A store failure; Message is the reason.</summary>
	public class VirtualStoreException : Exception { public VirtualStoreException(string reason) : base(reason) { } }
	public class VirtualStoreAppStoreSkuNotAvailableException : VirtualStoreException { public VirtualStoreAppStoreSkuNotAvailableException(string r) : base(r) { } }
	public class VirtualStoreBadReceiptException : VirtualStoreException { public VirtualStoreBadReceiptException(string r) : base(r) { } }
	public class VirtualStoreProductPackageNotFoundException : VirtualStoreException { public VirtualStoreProductPackageNotFoundException(string r) : base(r) { } }
	public class VirtualStorePaymentNotAllowedException : VirtualStoreException { public VirtualStorePaymentNotAllowedException(string r) : base(r) { } }
	public class VirtualStoreRestoreException : VirtualStoreException { public VirtualStoreRestoreException(string r) : base(r) { } }
	public class VirtualStoreProductNotFoundException : VirtualStoreException { public VirtualStoreProductNotFoundException(string r) : base(r) { } }
	public class VirtualStorePurchaseCancelledException : VirtualStoreException { public VirtualStorePurchaseCancelledException(string r) : base(r) { } }
}
