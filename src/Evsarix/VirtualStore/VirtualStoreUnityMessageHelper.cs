/*
 * Converts the loose Hashtable and ArrayList payloads of native store callbacks into typed store
 * objects: messages, packages, bundles, products, app-store info and exceptions. There is also one
 * reverse conversion from Product to Hashtable. Fields are read through Opt* helpers by key, some
 * calls with an explicit default. A package holds bundles, and each bundle wraps a product and a
 * quantity, so the converters call one another downward. Failures are handled per method: some
 * return null, some drop the entry, and the bundle list falls back to empty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Evsarix.VirtualStore {
/**
 * @class VirtualStoreUnityMessageHelper
 * @brief unity message helper
 */
public class VirtualStoreUnityMessageHelper {
  /**
   * convert hashtable to ProductMessage
   * @param p hashtable
   * @return product message if possible otherwise null
   * @see ProductMessage
   */
  public static ProductMessage ToProductMessage(Hashtable p)
  {
    if (p != null) {
      string objectId = p.OptString("objectId", null);
      string source = p.OptString("source", null);
      Hashtable cargo = p.OptTable("cargo", null);
      Hashtable attach = p.OptTable("attachment", null);
      Hashtable data = p.OptTable("data", null);
      // Missing dates end up as 0 in the message.
      long? createDate = p.OptLong("createDate");
      long? expireDate = p.OptLong("expireDate");
      string msgType = p.OptString("msgType", null);
      string msgId = p.OptString("msgId", null);
      //generate ProductMessage
      MessageType type = (MessageType)Enum.Parse(typeof(MessageType), msgType, true);
      // The plain indexer gives null for a missing key, and ToProductPackageBundles turns that
      // into an empty list.
      List<ProductPackageBundle> bundle = ToProductPackageBundles(p["productPackageBundles"]);
      // The attachment fields come from the "attachment" sub-table, which carries its own "cargo",
      // separate from the message's cargo.
      Attachment attachment = new Attachment(attach.OptString("url", null)
                                             ,attach.OptString("checksum", null)
                                             ,attach.OptString("fileName", null)
                                             ,attach.OptTable("cargo", null));
      string packageId = p.OptString("packageId", null);
      return new ProductMessage(objectId, source, cargo, attachment, data, createDate.HasValue ? createDate.Value : 0, expireDate.HasValue ? expireDate.Value : 0, type, msgId, bundle, packageId);
    }

    return null;
  }
  
  /**
   * extract ProductPackage from the message.
   * @return ProductPackage
   */
  public static ProductPackage ExtractProductPackage(EvsarixCallbackUnityMessage evsarixUnityMessage)
  {
    Debug.Log("start extract");
    Hashtable ht = evsarixUnityMessage.Params;
    // Reads the single "productPackage" entry; the result is null if it cannot be converted.
    object ppHashtable = ht["productPackage"];
    return VirtualStoreUnityMessageHelper.ToProductPackage(ppHashtable);
  }

  /*
  using productPackages 
  */
  public static List<ProductPackage> ExtractProductPackages(EvsarixCallbackUnityMessage evsarixUnityMessage)
  {
    List<ProductPackage> packages = new List<ProductPackage>(); 
    Hashtable ht = evsarixUnityMessage.Params;
    System.Collections.ArrayList ppArray = ht["productPackages"] as System.Collections.ArrayList;
    foreach (System.Object pp in ppArray)
    {
      try{
        // ToProductPackage returns null rather than throwing, so an entry that fails conversion
        // shows up as a null element, not as a skipped one.
        packages.Add(VirtualStoreUnityMessageHelper.ToProductPackage(pp));
      }catch(Exception e){
        Debug.LogError(e);
      }
    }
    return packages;
  }
  
  
  public static VirtualStoreException ExtractVirtualStoreException(EvsarixCallbackUnityMessage evsarixUnityMessage)
  {
    // Without an exception table the method returns null, so callers can tell success from
    // failure.
    Hashtable ht = evsarixUnityMessage.Params.OptTable("exception");
    if(ht != null)
    {
      // "as string" yields null for a missing or non-string name, and a null switch value falls to
      // the default case.
      string name = ht["name"] as string;
      string reason = ht["reason"] as string;

      // Each error is accepted under two names, with and without the Evsarix prefix, and both map
      // to the same exception type; an unknown name falls back to the base VirtualStoreException.
      switch (name)
      {
        case "VirtualStoreAppStoreSkuNotAvailableException":
        case "EvsarixVirtualStoreAppStoreSKUNotAvailableException":
          return new VirtualStoreAppStoreSkuNotAvailableException(reason);
        case "VirtualStoreBadReceiptException":
        case "EvsarixVirtualStoreBadReceiptException":
          return new VirtualStoreBadReceiptException(reason);
        case "VirtualStoreProductPackageNotFoundException":
        case "EvsarixVirtualStoreProductPackageNotFoundException":
          return new VirtualStoreProductPackageNotFoundException(reason);
        case "VirtualStorePaymentNotAllowException":
        case "EvsarixVirtualStorePaymentNotAllowException":
          return new VirtualStorePaymentNotAllowedException(reason);
        case "VirtualStoreRestoreException":
        case "EvsarixVirtualStoreRestoreException":
          return new VirtualStoreRestoreException(reason);
        case "VirtualStoreProductNotFoundException":
        case "EvsarixVirtualStoreProductNotFoundException":
          return new VirtualStoreProductNotFoundException(reason);
        case "VirtualStorePurchaseCancelledException":
        case "EvsarixVirtualStorePurchaseCancelledException":
          return new VirtualStorePurchaseCancelledException(reason);
        case "VirtualStoreException":
        case "EvsarixVirtualStoreException":
        default:
          return new VirtualStoreException(reason);
      }
    }
    return null;
  }
  
  /**
   * convert object that is an ArrayList of Hashtables to List of ProductPackageBundle;
   * @param object obj 
   * @return List<ProductPackageBundle> for success otherwise empty list
   */
  public static List<ProductPackageBundle> ToProductPackageBundles(System.Object obj)
  {
    List<ProductPackageBundle> productPackageBundles = new List<ProductPackageBundle>();
    try
    {
      // A null or non-ArrayList input makes foreach throw, which is caught and logged, so the
      // result is an empty list, never null.
      System.Collections.ArrayList array = obj as System.Collections.ArrayList;
      foreach (System.Object ppb in array)
      {
        ProductPackageBundle p = VirtualStoreUnityMessageHelper.ToProductPackageBundle(ppb);
        // Bundles that failed to convert come back as null and are left out.
        if (p != null)
        {
          productPackageBundles.Add(p);
        }
      }
    }
    catch(Exception e)
    {
      Debug.Log(e);
    }
    return productPackageBundles;
  }
    
  
  public static ProductPackage ToProductPackage(System.Object pp){
    try{
      Hashtable hashtable = pp as Hashtable;
      
      Uri image;
      // A missing or malformed URL makes the Uri constructor throw; this is caught, so the package
      // keeps a null image instead of failing.
      try{
        string url = hashtable.OptString("image");
        image = new Uri(url);
        
      }catch{
        image = null;
      }
      // Bundles and app-store info are converted by the sibling helpers; any exception here makes
      // the whole package null.
      ProductPackage productPackage = new ProductPackage(hashtable.OptLong("duration"),
                                                         hashtable.OptString("packageId"),
                                                         hashtable.OptString("name"),
                                                         hashtable.OptString("description"),
                                                         image,
                                                         hashtable.OptTable("cargo"), 
                                                         VirtualStoreUnityMessageHelper.ToProductPackageBundles(hashtable.OptArray("productPackageBundles")),
                                                         hashtable.OptString("price"),
                                                         VirtualStoreUnityMessageHelper.ToAppStoreInfo(hashtable.OptTable("appStoreInfo")),
                                                         hashtable.OptBool("visible"),
                                                         hashtable.OptTable("flags"),
                                                         hashtable.OptString("section"),
                                                         hashtable.OptInt("order"),
                                                         hashtable.OptString("objectId"),
                                                         hashtable.OptBool("virtualQuantity"));
      return productPackage;
    }
    catch{
      return null;
    }
  }
  /**
   * convert object that is a Hashtable to ProductPackageBundle.
   * if the arguments is null then it will catch it and return null.
   * @param obj hashtable
   * @return ProductPackageBundle is success other wise null
   */
  public static ProductPackageBundle ToProductPackageBundle(System.Object obj)
  {
    try
    {
      Hashtable ppb = obj as Hashtable;
      // A bundle whose product failed to convert has a null Product and is rejected below, so the
      // caller drops it.
      ProductPackageBundle productPackageBundle = new ProductPackageBundle(VirtualStoreUnityMessageHelper.ToProduct(ppb.OptTable("product")),ppb.OptInt("quantity"));
      if (productPackageBundle.Product != null && productPackageBundle.Quantity != null)
      {
        return productPackageBundle;
      }
    }
    catch(Exception e)
    {
      Debug.Log(e);
    }
    return null;
  }

  public static Product ToProduct(System.Object p)
  {
    try{
      Hashtable product = p as Hashtable;
      Uri image;
      try{
        string url = product.OptString("image");
        image = new Uri(url);
      }catch{
        image = null;
      }
      return new Product(image,
                         product.OptString("productId"), 
                         product.OptString("name"), 
                         product.OptString("description"),
                         product.OptTable("cargo"),
                         (ProductType)Enum.Parse(typeof(ProductType), product.OptString("productType")),
                         product.OptString("objectId")
                        );
    }
    catch(Exception e)
    {
      Debug.Log(e);
      return null;
    }
  }
  public static AppStoreInfo ToAppStoreInfo(Hashtable table){
    // A missing appStoreInfo table gives a null AppStoreInfo, not an empty one.
    if(table == null){
      return null;
    }
    return new AppStoreInfo(table.OptString("objectId"));
  }

  /// <summary>
  /// The key names differ from those ToProduct reads: "id" instead of "productId", and objectId is
  /// left out. Product.Image must be non-null, because OriginalString is read.
  /// </summary>
  public static Hashtable ToTable (Product product)
  {
    return new Hashtable ()
    {
      {"id", product.ProductId},
      {"productType", product.ProductType.ToString()},
      {"name", product.Name},
      {"description", product.Description},
      {"image", product.Image.OriginalString},
      {"cargo", product.Cargo}
    };
  }
}
}
