/*
 * Runs the donation screen. It builds one price button per store product, drives an in-app
 * purchase through the Google billing plugin's events, and switches spinners and status messages
 * to match. In the editor it skips the store and builds four fixed buttons. Start finds the scene
 * objects and calls InitStore. A supported-billing event then queries inventory, and each returned
 * SKU becomes a button whose Donate component raises StartPurchase. StartPurchase disables every
 * button, and each purchase outcome handler re-enables them. OnDestroy unhooks both the button and
 * store events.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A donation button that forwards its productID to whoever subscribed to StartPurchaseEvent when
/// it is selected.
/// </summary>
public class Donate : ClickableObject {
    public string productID;

    public event System.Action<string> StartPurchaseEvent;

	public override void OnDestroy()
    {
        base.OnDestroy();
    }

	public override bool Select()
    {
        base.Select();
        // MakeButton subscribes DonationsController.StartPurchase to this event.
        StartPurchaseEvent(productID);
        return true;
    }

    // Not Scrollable
    public override void Scroll(Vector2 fingerPos)
    {
    }
}

/// <summary>
/// Purchase state is spread across the callbacks: currentPurchases holds the owned items from the
/// last inventory query, and the buttons list is toggled as one group.
/// </summary>
public class DonationsController : MonoBehaviour
{
    [SerializeField]
    private GameObject buttonPrefab;
    [SerializeField]
    private GameObject heart;

    /// <summary>
    /// This list holds the web button, added in Start, plus every button MakeButton creates, so
    /// enabling or disabling buttons also covers the web button.
    /// </summary>
    private List<GameObject> buttons = new List<GameObject>();
    private GameObject donationText;
    private GameObject donationThanks;
    private GameObject donationFailed;
    private TextMesh errorText;

    private GameObject spinnerDonating;
    private GameObject spinnerStore;

    private static float BUTTON_SPACING = 13.0f;
    private static float HEART_SPACING = 0.1f;

    /// <summary>
    /// Owned, unconsumed purchases from the inventory query. StartPurchase and
    /// ConsumePurchaseSucceeded read it and remove items from it.
    /// </summary>
    private List<GooglePurchase> currentPurchases;

    private void OnDestroy() {
    	// The web button has no Donate component, so the check skips it.
    	foreach (GameObject button in buttons) {
    		Donate item = button.GetComponent<Donate>();
    		if (item) {
       		 	item.StartPurchaseEvent -= StartPurchase;
    		}
    	}

        CleanupStore();
    }

    private void Start() {
        donationText = GameObject.Find ("donation_text");
        donationThanks = GameObject.Find ("donation_thanks");
        donationFailed = GameObject.Find("donation_failed");

        errorText = GameObject.Find("error_text").GetComponent<TextMesh>();

        spinnerDonating = GameObject.Find("spinner_donating");
        spinnerStore = GameObject.Find("spinner_store");

        // Add web donations button
        buttons.Add (transform.Find ("button_web").gameObject);

        InitStore();
    }

    private void MakeButton(int numHearts, string priceString, string productID, int index) {
        GameObject button = (GameObject)Instantiate(buttonPrefab);
        button.transform.parent = this.transform;
        // Buttons are laid out 13 units apart by index, so index 0 (the largest product) sits at x
        // 0 and index 3 at x 39.
        button.transform.localPosition = new Vector3(index*BUTTON_SPACING, 0.0f, 0.0f);
        button.name = "button" + index;

        GameObject hearts = button.transform.Find("hearts").gameObject;
        AddHearts(hearts, numHearts);

        GameObject price = button.transform.Find("price").gameObject;
        TextMesh textMesh = price.GetComponent<TextMesh>();
        textMesh.text = priceString;

        Donate donateItem = button.GetComponent<Donate>();
        donateItem.productID = productID;
        donateItem.StartPurchaseEvent += StartPurchase;
        buttons.Add(button);
    }

    /// <summary>
    /// Adds a row of numHearts heart copies side by side, then shifts the container left so the row
    /// is centred on it.
    /// </summary>
    private void AddHearts(GameObject container, int numHearts) {
        for (int i = 0; i < numHearts; i++) { 
            GameObject currHeart = (GameObject)Instantiate(heart);

            // Pos before parenting
            Vector3 pos = currHeart.transform.localPosition;
            Vector3 scale = currHeart.transform.localScale;

            currHeart.transform.parent = container.transform;
            // Each heart is offset by its width (x scale times 10) plus 0.1 spacing, starting from
            // the position the prefab had before it was parented.
            currHeart.transform.localPosition = pos + new Vector3((scale.x*10.0f + DonationsController.HEART_SPACING)*i, 0.0f, 0.0f);
        }

        // This works out to (numHearts-1)/2 as a float. For 4 hearts, 3/2 gives 1 in integer
        // division and 3%2/2.0 gives 0.5, so the result is 1.5. For 3 hearts the result is 1.
        float diff = (numHearts-1)/2 + (numHearts-1)%2/2.0f;
        float heartOffset = (heart.transform.localScale.x*10.0f + DonationsController.HEART_SPACING)*diff;

        container.transform.localPosition = container.transform.localPosition - new Vector3(heartOffset, 0.0f, 0.0f);
    }

    private void EnableButtons() {
        Debug.Log("DonationsController.EnableButtons()");

        foreach (GameObject button in this.buttons) {
            button.collider.enabled = true;
        }
    }

    /// <summary>
    /// Buttons are disabled while a purchase is in progress, so a second purchase cannot start
    /// before a result handler re-enables them.
    /// </summary>
    private void DisableButtons() {
        Debug.Log("DonationsController.DisableButtons()");

        foreach (GameObject button in this.buttons) {
            button.collider.enabled = false;
        }
    }

    private IEnumerator PingDonationBar() {
        WWW www = new WWW("http://donations.example/blog/paymentnotify_android.php");
        yield return www;
        Debug.Log("http://donations.example/blog/paymentnotify_android.php returned " + www.error);
    }

    /* Store */
    private void InitStore() {

        // In the editor there is no billing plugin, so fixed buttons are built and no store events
        // are hooked.
        if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) {
            MakeDummyButtons();
            return;
        }

	    // Listen for all events (recommended)
	    GoogleIABManager.billingSupportedEvent += BillingSupported;

	    GoogleIABManager.billingNotSupportedEvent += BillingNotSupported;
	    GoogleIABManager.queryInventorySucceededEvent += QueryInventorySucceeded;
	    GoogleIABManager.queryInventoryFailedEvent += QueryInventoryFailed;
	    GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += PurchaseCompleteAwaitingVerification;
	    GoogleIABManager.purchaseSucceededEvent += PurchaseSucceeded;

	    GoogleIABManager.purchaseFailedEvent += PurchaseFailed;

	    // Consumables
	    GoogleIABManager.consumePurchaseSucceededEvent += ConsumePurchaseSucceeded;
	    GoogleIABManager.consumePurchaseFailedEvent += ConsumePurchaseFailed;

	    // Enable the automatic verification of in-app billing purchase signatures
	    GoogleIAB.setAutoVerifySignatures(true);

	    // The key from android developer console.
	    GoogleIAB.init(Game.STORE_KEY);
    }

    /// <summary>
    /// Removes every handler that InitStore added. Because the plugin's events are static, a
    /// destroyed controller would otherwise still receive them.
    /// </summary>
    private void CleanupStore() {
	    GoogleIABManager.billingSupportedEvent -= BillingSupported;
	    GoogleIABManager.billingNotSupportedEvent -= BillingNotSupported;
	    GoogleIABManager.queryInventorySucceededEvent -= QueryInventorySucceeded;
	    GoogleIABManager.queryInventoryFailedEvent -= QueryInventoryFailed;
	    GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= PurchaseCompleteAwaitingVerification;
	    GoogleIABManager.purchaseSucceededEvent -= PurchaseSucceeded;

	    GoogleIABManager.purchaseFailedEvent -= PurchaseFailed;

	    // Consumables
	    GoogleIABManager.consumePurchaseSucceededEvent -= ConsumePurchaseSucceeded;
	    GoogleIABManager.consumePurchaseFailedEvent -= ConsumePurchaseFailed;
    }

    /// <summary>
    /// Once billing is confirmed, the store spinner is shown and the four known product IDs are
    /// queried. QueryInventorySucceeded or QueryInventoryFailed then hides the spinner.
    /// </summary>
    private void BillingSupported() {
        Debug.Log("DonationsController.BillingSupported()");

        this.spinnerStore.renderer.enabled = true;

        string[] productIDs = new string[] {"tsa_e2_usd3", "tsa_e2_usd6", "tsa_e2_usd12", "tsa_e2_usd24"};
        GoogleIAB.queryInventory( productIDs );
    }

    private void BillingNotSupported(string error) {
        Debug.Log("DonationsController.BillingNotSupported()");
        Debug.Log("BillingNotSupported. Store returned: " + error);

        this.errorText.gameObject.renderer.enabled = true;
        this.errorText.text = "Store not available. Try web.";
    }

    /// <summary>
    /// The inventory result replaces currentPurchases, and each returned SKU becomes one button.
    /// </summary>
    private void QueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus) {
        this.spinnerStore.renderer.enabled = false;
        
        // Save the purchases for later
        this.currentPurchases = purchases;

        Debug.Log(" ----------------- PURCHASES ----------------- ");
        foreach (GooglePurchase purchase in this.currentPurchases) {
            Debug.Log(purchase.productId + " " + purchase.developerPayload + " " + purchase.signature + " " + purchase.originalJson);
        }

        foreach (GoogleSkuInfo sku in skus) {

            // Calculate the index for the button
            int index = 3;
            switch(sku.productId) {
                case "tsa_e2_usd3":  index = 3; break; // Bronze
                case "tsa_e2_usd6":  index = 2; break; // Silver
                case "tsa_e2_usd12": index = 1; break; // Gold
                case "tsa_e2_usd24": index = 0; break; // Diamond
            }
            // Hearts are counted as 4 - index, so the 24 product gets 4 hearts at x 0 and the 3
            // product gets 1 heart at x 39.
            this.MakeButton(4 - index, sku.price, sku.productId, index);
        }
    }

    private bool IsPurchased(string productID) {
        return this.GetPurchase(productID) != null;
    }

    /// <summary>
    /// Returns the first owned purchase with this product ID, or null if there is none.
    /// </summary>
    private GooglePurchase GetPurchase(string productID) {
        foreach (GooglePurchase purchase in this.currentPurchases) {
            if (purchase.productId == productID) return purchase;
        }
        return null;
    }

    /// <summary>
    /// When no purchase matches, Remove is given null, finds nothing and leaves the list unchanged.
    /// </summary>
    private void RemovePurchase(string productID) {
        this.currentPurchases.Remove(GetPurchase(productID));
    }

    private void QueryInventoryFailed(string error) {
        Debug.Log("DonationsController.QueryInventoryFailed(). Store returned: " + error);

        this.spinnerStore.renderer.enabled = false;
        this.errorText.gameObject.renderer.enabled = true;
        this.errorText.text = "Cannot connect to store. Try web.";
    }

    /// <summary>
    /// If the product is already owned, it is consumed first, and ConsumePurchaseSucceeded then
    /// starts the purchase. Otherwise it is purchased directly.
    /// </summary>
    public void StartPurchase(string productID) {
        Debug.Log("DonationsController.StartPurchase(" + productID + ")");

        this.DisableButtons();
        this.donationText.renderer.enabled = false;
        this.donationFailed.renderer.enabled = false;
        this.donationThanks.renderer.enabled = false;

        this.spinnerDonating.renderer.enabled = true;

        // Hack, test if purchase has been overlooked
        if (this.IsPurchased(productID)) {
            // Consume it so it's available again
            GoogleIAB.consumeProduct(productID);
        } else {
            // Purchace event
            GoogleIAB.purchaseProduct(productID);
        }
    }

    /// <summary>
    /// The consumed item is dropped from the local list so a later StartPurchase buys it instead of
    /// consuming it again, and then the purchase is started.
    /// </summary>
    private void ConsumePurchaseSucceeded(GooglePurchase purchase) {
        Debug.Log("DonationsController.ConsumePurchaseSucceeded(...)");
        RemovePurchase(purchase.productId);
        GoogleIAB.purchaseProduct(purchase.productId);
    }

    private void ConsumePurchaseFailed(string error) {
        Debug.Log("DonationsController.ConsumePurchaseFailed(" + error + ")");

        this.spinnerDonating.renderer.enabled = false;
        this.donationFailed.renderer.enabled = true;

        this.EnableButtons();
    }

    /// <summary>
    /// This only re-enables the buttons and leaves the spinner and messages as they were. The final
    /// outcome arrives through PurchaseSucceeded or PurchaseFailed.
    /// </summary>
    private void PurchaseCompleteAwaitingVerification(string purchaseData, string purchaseSignature) {
        Debug.Log("DonationsController.PurchaseCompleteAwaitingVerification(" + purchaseData + ", " + purchaseSignature + ")");
        this.EnableButtons();
    }

    private void PurchaseSucceeded(GooglePurchase purchase) {
        Debug.Log("DonationsController.PurchaseSucceeded(...)");
        
        this.spinnerDonating.renderer.enabled = false;
        this.donationThanks.renderer.enabled = true;

        this.EnableButtons();
        this.StartCoroutine(this.PingDonationBar());
    }

    private void PurchaseFailed(string error) {
        Debug.Log("DonationsController.PurchaseFailed(" + error + ")");

        this.spinnerDonating.renderer.enabled = false;
        this.donationFailed.renderer.enabled = true;

        this.EnableButtons();
    }

    /// <summary>
    /// These buttons mirror the store layout and use fixed price labels, so the editor screen looks
    /// like the device screen.
    /// </summary>
    private void MakeDummyButtons() {
        MakeButton(1, "DKK 19,00", "tsa_e2_usd3", 3);
        MakeButton(2, "DKK 39,00", "tsa_e2_usd6", 2);
        MakeButton(3, "DKK 79,00", "tsa_e2_usd12", 1);
        MakeButton(4, "DKK 159,00", "tsa_e2_usd24", 0);
    }
}
