/*
 * Runs Android in-app billing for the configured product IDs. PurchaseItem and RestorePurchase
 * never buy directly: both query owned inventory for all IDs first, and
 * queryInventorySucceededEvent then chooses to buy pID, consume leftover items, or grant what is
 * already owned. The isRestore and pID fields carry the request from the call to that asynchronous
 * callback. Every grant goes through purchaseSucceeded, which consumes consumable items, stores ad
 * removal in PlayerPrefs and closes the progress dialog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Prime31;


//Store
public class InAppManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it points at the most recently awakened instance.
    /// </summary>
    public static InAppManager INST = null;

    /// <summary>
    /// The whole array goes to each inventory query, and element 0 is read as RemoveAdsId.
    /// </summary>
    [SerializeField] string[] InAppIDs;
    /// <summary>
    /// Product requested by the last PurchaseItem, read when the inventory result arrives;
    /// RestorePurchase leaves it unchanged.
    /// </summary>
    string pID;
    /// <summary>
    /// Selects the restore or purchase branch in the inventory callbacks, and is cleared once a
    /// restore ends.
    /// </summary>
    bool isRestore;

    /// <summary>
    /// Comma-terminated list, tested by appending a comma to the product ID: "removeads.bank," is
    /// found, so it is kept, while "gold," is not found, so gold is consumed.
    /// </summary>
    string nonConsuableProducts = "removeads.bank,";

    /// <summary>
    /// Needs at least one entry in InAppIDs, or the index throws.
    /// </summary>
    public string RemoveAdsId { get { return InAppIDs[0]; } 
    }



    void Awake()
    {
        INST = this;
        isRestore = false;

        // Billing must be initialised here, before any inventory query or purchase is sent.
        GoogleIAB.init("YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY");
    }

    /// <summary>
    /// Set false by PurchaseItem; only purchaseSucceeded sets it back to true.
    /// </summary>
    public static bool IsPurchasSuccessful = true;

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps handlers from stacking when the
    /// component is re-enabled.
    /// </summary>
    void OnEnable()
    {
        // Listen to all events for illustration purposes
        GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;

        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;// for all purchase
        GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;

        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
    }

    void OnDisable()
    {
        // Remove all event handlers
        GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;

        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;// for all purchase
        GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;

        GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
    }

    /// <summary>
    /// The outcome arrives in the restore branches of queryInventorySucceededEvent or
    /// queryInventoryFailedEvent.
    /// </summary>
    public void RestorePurchase() {
        isRestore = true;
        GD.IsPurchaseInProgress = true;
        EtceteraAndroid.showProgressDialog("Please wait", "Purchase in progress");
        GoogleIAB.queryInventory(InAppIDs);
    }

    public void PurchaseItem(string productID)
    {
        Debug.Log("InAppManager::PurchaseItem: " + productID);
        GD.IsPurchaseInProgress = true;
        pID = productID;
        isRestore = false;
        IsPurchasSuccessful = false;
        EtceteraAndroid.showProgressDialog("Please wait", "Purchase in progress");

        Debug.Log("InAppManager::PurchaseItem:UNITY_ANDROID " + productID);
       
        GoogleIAB.queryInventory(InAppIDs);
    }


    /// <summary>
    /// Reached from purchaseSucceededEvent and from owned items found in inventory, so the success
    /// alert is skipped while restoring.
    /// </summary>
    void purchaseSucceeded(string data)
    {
        // Consuming unlisted items lets them be bought again.
        if (!nonConsuableProducts.Contains(data + ",")) {
            GoogleIAB.consumeProduct(data);
            Debug.Log("MainMenu - consumeProduct product: " + data);
        }
  
        switch (data)
        {
            case "removeads.bank":
                PlayerPrefs.SetInt("RemoveAds", 1);
                if (!isRestore)
                {
                EtceteraAndroid.showAlert("Purchase Successful", "Ads have been removed successfully", "OK");
                }
                
                break;
        }
        EtceteraAndroid.hideProgressDialog();
        IsPurchasSuccessful = true;
        GD.IsPurchaseInProgress = false;
    }



    #region Playmaker Event


    void billingSupportedEvent()
    {
        Debug.Log("billingSupportedEvent");
    }


    void billingNotSupportedEvent(string error)
    {
        Debug.Log("billingNotSupportedEvent: " + error);
    }

    void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        Debug.Log("Query Inventory Success" + purchases.Count + " : "+skus.Count);
       
        EtceteraAndroid.hideProgressDialog();

        Debug.Log(string.Format("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count));


        // Null lists mean Google returned no usable inventory, so nothing is bought or granted.
        if (purchases == null || skus == null){
            EtceteraAndroid.showAlert("Purchase Failed", "Not able to retrive purchse list from Google, please try after some time.", "Ok");
            return;
        }
        
        // Branches on whether anything is owned and whether this is a restore, for example buying
        // with nothing owned goes straight to purchaseProduct.
        if (purchases.Count <= 0 && !isRestore){
            GoogleIAB.purchaseProduct(pID);
        }else  if (purchases.Count > 0 && !isRestore){

            // Owned consumables are consumed; an owned listed item equal to pID is granted without
            // a new purchase; otherwise purchaseProduct(pID) runs after the loop.
            for (int i = 0; i < purchases.Count; i++)
            {

                if (!nonConsuableProducts.Contains(purchases[i].productId + ",")) {
                    GoogleIAB.consumeProduct(purchases[i].productId);
                }else {

                    if (pID == purchases[i].productId) {
                        purchaseSucceeded(purchases[i].productId);
                        return;
                    }
                }
            }

            GoogleIAB.purchaseProduct(pID);

        }else if (isRestore && purchases.Count > 0){

            // Each owned listed item is granted again through purchaseSucceeded, and each owned
            // consumable is consumed instead of granted.
            for (int i = 0; i < purchases.Count; i++)
            {

                if (!nonConsuableProducts.Contains(purchases[i].productId + ","))
                {
                    GoogleIAB.consumeProduct(purchases[i].productId);
                }
                else
                {
                    purchaseSucceeded(purchases[i].productId);

                }
            }

        EtceteraAndroid.showAlert("Congratulation!", "Restore Sucessfully.", "Ok");
        isRestore = false;
        }
        else if (purchases.Count <= 0 && isRestore)
        {
            Debug.Log("Nothing to Restore");
            EtceteraAndroid.showAlert("Sorry!", "There are nothing to Restore.", "Ok");
            GD.IsPurchaseInProgress = false;
            isRestore = false;
        }
    }

    /// <summary>
    /// During a purchase the buy is still attempted without inventory data; during a restore the
    /// failure is reported and state reset.
    /// </summary>
    void queryInventoryFailedEvent(string error)
    {
        if (!isRestore)
        {
            GoogleIAB.purchaseProduct(pID);
        }else {
            Debug.Log("InAppManager::PurchaseFailed => ERROR: " + error);
            EtceteraAndroid.hideProgressDialog();
            EtceteraAndroid.showAlert("Ops! Sorry", "Purchase failed\nPlease try again.", "OK");
            GD.IsPurchaseInProgress = false;
            isRestore = false;
        }
    }

    /// <summary>
    /// Only logs; granting waits for purchaseSucceededEvent.
    /// </summary>
    void purchaseCompleteAwaitingVerificationEvent(string purchaseData, string signature)
    {
        Debug.Log("purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
    }

    void purchaseSucceededEvent(GooglePurchase purchase)
    {
        purchaseSucceeded(purchase.productId);
    }


    /// <summary>
    /// Closes the dialog and clears the in-progress and restore flags so a new request can start.
    /// </summary>
    void purchaseFailedEvent(string error, int response)
    {
        Debug.Log("InAppManager::PurchaseFailed => ERROR: " + error);
        EtceteraAndroid.hideProgressDialog();
        EtceteraAndroid.showAlert("Ops! Sorry", "Purchase failed\nPlease try again.", "OK");
        GD.IsPurchaseInProgress = false;
        isRestore = false;
    }
    
    /// <summary>
    /// Only logs; consume results do not change any state here.
    /// </summary>
    void consumePurchaseSucceededEvent(GooglePurchase purchase)
    {
        Debug.Log("consumePurchaseSucceededEvent: " + purchase.productId);
    }


    void consumePurchaseFailedEvent(string error)
    {
        Debug.Log("consumePurchaseFailedEvent: " + error);
    }

    #endregion
}
