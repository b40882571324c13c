/*
 * Drives OpenIAB billing for one premium product and keeps its unlock state in saved preferences.
 * Awake publishes the instance through a static field, and OnEnable and OnDisable attach and
 * detach the billing handlers. Start maps the product to store SKUs and initializes billing,
 * except in paid, Amazon or Samsung builds. When billing is reported as supported, the manager
 * marks itself initialized and queries inventory, and the result sets the price, the loaded flag
 * and the saved unlock. A successful purchase or restore saves the unlock and reloads scene 1.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using OnePF;


public class UnifiedInAppManager : MonoBehaviour {

    /// <summary>
    /// Set in Awake, so it is null until an instance has awakened, and a later instance replaces an
    /// earlier one.
    /// </summary>
    protected static UnifiedInAppManager _singleton;

    protected string goPremiumProductId;
    protected string fullVersionPrice;
    /// <summary>
    /// False until an inventory query returns details for the premium product; fullVersionPrice is
    /// only meaningful once this is true.
    /// </summary>
    protected bool fullVersionProductLoaded;

    /// <summary>
    /// Only the billing-supported handler sets this to true; until then queryInventory just logs.
    /// </summary>
    private bool _isInitialized=false;
    private OnePF.Inventory _inventory;

    public UnifiedInAppManager () {
    }

    void Awake () {
        Debug.Log("UnifiedInAppManager::Awake");
        UnifiedInAppManager._singleton = this;
    }

    /// <summary>
    /// Unity runs OnEnable before Start, so the handlers are already attached when Start calls
    /// init. OnDisable removes each one again.
    /// </summary>
    void OnEnable() {
        OpenIABEventManager.billingSupportedEvent += billingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent += billingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent += purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent += purchaseFailedEvent;
        OpenIABEventManager.restoreSucceededEvent += restoreSucceededEvent;
        OpenIABEventManager.restoreFailedEvent += restoreFailedEvent;
    }

    void OnDisable () {
        OpenIABEventManager.billingSupportedEvent -= billingSupportedEvent;
        OpenIABEventManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        OpenIABEventManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        OpenIABEventManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        OpenIABEventManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        OpenIABEventManager.purchaseFailedEvent -= purchaseFailedEvent;
        OpenIABEventManager.restoreSucceededEvent -= restoreSucceededEvent;
        OpenIABEventManager.restoreFailedEvent -= restoreFailedEvent;
    }

    // Use this for initialization
    void Start () {
		// Assigned before the early return so buyPremium and queryInventory still have an id in
		// builds that skip store setup.
		goPremiumProductId = "full_version";

	    // These builds never call init, so no billing events arrive and _isInitialized stays
	    // false.
	    if (TGConfig.isPaid() || TGConfig.isAmazon || TGConfig.isSamsung) {
	        Debug.Log("skipping store setup because we're paid product");
	        return;
	    }

		// Every additional store should have its own name and mapping
		OpenIAB.mapSku(goPremiumProductId, OpenIAB_iOS.STORE, "com.example.turbogrannies_lite.full_version");
        // One shared id maps to a per-store SKU, and the inventory and purchase calls here pass
        // the shared id.
        OpenIAB.mapSku(goPremiumProductId, OpenIAB_Android.STORE_GOOGLE, "full_version");

		// Android public key
	    string publicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

	    Options options = new Options();
	    // Timeouts are in milliseconds: 20 seconds for the inventory check and 10 seconds for
	    // store discovery.
	    options.checkInventoryTimeoutMs = 20000;
	    options.discoveryTimeoutMs = 10000;
	    // With this off, the inventory is fetched by the explicit query in the billing-supported
	    // handler.
	    options.checkInventory = false;
	    options.verifyMode = OptionsVerifyMode.VERIFY_ONLY_KNOWN;
	    options.storeKeys = new Dictionary<string, string> {{ OpenIAB_Android.STORE_GOOGLE, publicKey}};
	    options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;

        OpenIAB.init(options);
	}

    public void queryInventory () {
        Debug.Log("UnifiedInAppManager::queryInventory");
        if(_isInitialized) {
            OpenIAB.queryInventory(new String[] { goPremiumProductId } );
        } else {
            Debug.Log("OpenIAB is not initialized");
        }
    }

    public static UnifiedInAppManager getSingleton () {
        return _singleton;
    }

    public void restorePurchases () {
        Debug.Log("UnifiedInAppManager::restorePurchases");
        OpenIAB.restoreTransactions();
    }

    public void buyPremium () {
        // The result comes later through purchaseSucceededEvent or purchaseFailedEvent. The
        // analytics event is logged as soon as the request is made.
        OpenIAB.purchaseProduct(goPremiumProductId, String.Empty);
        FlurryIntegration.logEvent("TGNEW_buyTapped");
    }

    static void unlockPremium () {
        Debug.Log("unlockPremium");
        PlayerPrefsManager.saveFullVersionUnlocked(true);
        Application.LoadLevel(1);
    }

    public bool fullVersionProductIsLoaded () {
        return fullVersionProductLoaded;
    }

    public string getFullVersionPrice () {
        return fullVersionPrice;
    }


    /// <summary>
    /// Fired after init succeeds; the inventory is queried right away.
    /// </summary>
    void billingSupportedEvent () {
        _isInitialized = true;
		Debug.Log ("billingSupportedEvent");
        queryInventory();
	}

	void billingNotSupportedEvent (string error) {
		Debug.Log ("billingNotSupportedEvent: " + error);
	}
	
	void queryInventorySucceededEvent (Inventory inventory) {
		Debug.Log ("queryInventorySucceededEvent: " + inventory);
        // A null inventory is ignored, so the price, the loaded flag and the saved unlock stay as
        // they were.
        if(inventory != null) {
            this._inventory = inventory;
            Debug.Log("Our inventory is " + inventory.ToString());
            var product = inventory.GetSkuDetails(goPremiumProductId);
            if(product != null) {
                Debug.Log("We've the product. Its price is " + product.Price);
                this.fullVersionPrice = product.Price;
                this.fullVersionProductLoaded = true;
            } else {
                Debug.Log("Product is null. This is strange...");
            }
            if(inventory.HasPurchase(goPremiumProductId)) {
                Debug.Log("We already have the item purchased");

                // Reading the flag before and after the save means the GUI is rebuilt only when it
                // changes from locked to unlocked. A user who was already unlocked gets no
                // rebuild.
                bool unlockedBefore = PlayerPrefsManager.fullVersionIsUnlocked();
                PlayerPrefsManager.saveFullVersionUnlocked(true);
                if (!unlockedBefore && PlayerPrefsManager.fullVersionIsUnlocked()) {
                    UIManager.getSingleton().setupVersionDependentGUI();
                }
            } else {
                // The store's answer takes precedence: with no recorded purchase, the saved unlock
                // is cleared even if it was set earlier.
                PlayerPrefsManager.saveFullVersionUnlocked(false);
            }
        }
	}

	void queryInventoryFailedEvent (string error) {
		Debug.Log ("queryInventoryFailedEvent: " + error);
        FlurryIntegration.logEvent("TGNEW_queryinventory_failed");
	}
	
	/// <summary>
	/// Only one product is mapped, so the purchase is not inspected before unlocking.
	/// </summary>
	void purchaseSucceededEvent (Purchase purchase) {
		Debug.Log ("purchaseSucceededEvent: " + purchase);
        unlockPremium();
        FlurryIntegration.logEvent("TGNEW_purchase_success");
	}

	/// <summary>
	/// Shows the store's message in a popup and logs an analytics event; nothing is unlocked.
	/// </summary>
	void purchaseFailedEvent (int errorCode, string errorMessage) {
		Debug.Log ("purchaseFailedEvent: " + errorMessage);
		AN_PoupsProxy.showMessage("Error making purchase", errorMessage);
        FlurryIntegration.logEvent("TGNEW_purchase_failed");
	}

	/// <summary>
	/// Unlocks and reloads the scene in the same way as a purchase.
	/// </summary>
	void restoreSucceededEvent () {
		Debug.Log ("restoreSucceededEvent");
        unlockPremium();
        FlurryIntegration.logEvent("TGNEW_restore_purchase_success");
	}

	void restoreFailedEvent (string errorMessage) {
		Debug.Log ("restoreFailedEvent: " + errorMessage);
		AN_PoupsProxy.showMessage("Error making purchase", errorMessage);
        FlurryIntegration.logEvent("TGNEW_restore_purchase_failed");
	}
	
}
