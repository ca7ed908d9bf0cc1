/*
 * Wraps Unity Ads and Unibill in-app purchases behind a scene singleton. Start initialises ads
 * where the platform supports them, then Unibill, subscribing to its purchase and download events.
 * Pay maps a product key such as "product1" to a store id and starts a purchase. Unibill's
 * completion event maps that id back to the key, and OnPaySuccess grants coins, runs the
 * first-recharge check and shows an alert. ShowVideo plays an ad and grants coins only when the ad
 * is watched to the end.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using System.IO;
using Unibill.Impl;

using UnityEngine.UI;
using System.Collections.Generic;

public class SdkManager : MonoBehaviour 
{
	private	static	SdkManager	instance;
	public	static	SdkManager	Instance
	{
		get { return instance; }
	}

	PurchasableItem[] items;

	private	static	System.Action<PurchasableItem, int>		onDownloadProgress;
	private	static	System.Action<PurchasableItem, string>	onDownloadFailed;
	private	static	System.Action<PurchasableItem, string>	onDownloadCompleted;
		
	private	static	Dictionary<string, int>	downloadProgress = new Dictionary<string, int>();
	
	private	static	System.Action<ShowResult> showResultCallBack;

	private	static	Dictionary<string, int>	freebieDownloadCount = new Dictionary<string, int>();
	
	private	static	Dictionary<string, int>	purchaseCountsPreSession = new Dictionary<string, int>();

	private void Awake()
	{
		instance = this;
	}

	private void Start()
	{
		// init ad
		if (Advertisement.isSupported)
		{
			Advertisement.allowPrecache = false;
			Debug.Log("ready to init ad");
			// The second argument is test mode, set to false here.
			Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
		}
		else
		{
			Debug.Log("Platform not supported"); 
		}

		// Unibill is initialised whether or not ads are supported.
		InitUnibill();
	}

    private void InitUnibill()
    {
        // Without the inventory resource this GameObject is deactivated and no purchase events are
        // subscribed.
        if (Resources.Load("unibillInventory.json") == null)
        {
            Debug.LogError("You must define your purchasable inventory within the inventory editor!");
            gameObject.SetActive(false);
            return;
        }

        // Handlers are attached before Unibiller.Initialise so the events raised during
        // initialisation reach them.
        Unibiller.onBillerReady += onBillerReady;
		Unibiller.onTransactionsRestored += onTransactionsRestored;
		Unibiller.onPurchaseCancelled += onCancelled;
		Unibiller.onPurchaseFailed += onFailed;
		Unibiller.onPurchaseCompleteEvent += onPurchased;
		Unibiller.onPurchaseDeferred += onDeferred;

		Unibiller.onDownloadProgressedEvent += (PurchasableItem item, int progress) => {
			Debug.Log(item.name + " " + progress);
		};
		Unibiller.onDownloadFailedEvent += (item, error) => {
			Debug.LogError(error);
		};
		// On a completed download, each file name in the target directory is logged. The contents
		// of files ending in "txt" and under 10000 bytes are logged too.
		Unibiller.onDownloadCompletedEventString += (PurchasableItem obj, string dir) => {
			Debug.Log("Completed download: " + obj.name);
			DirectoryInfo d  = new DirectoryInfo(dir);
			foreach (FileInfo info in d.GetFiles()) {
				Debug.Log (info.Name);
				if (info.Name.EndsWith("txt") && info.Length < 10000) {
					Debug.Log(Util.ReadAllText (info.FullName));
				}
			}
		};

        Unibiller.Initialise(null);
        items = Unibiller.AllPurchasableItems;
	}

	private void onBillerReady(UnibillState state)
    {
		Debug.Log("onBillerReady:" + state);
	}

	private void onTransactionsRestored(bool success)
    {
		Debug.Log("Transactions restored.");
	}

	private void onPurchased(PurchaseEvent e)
    {
		Debug.Log("Purchase OK: " + e.PurchasedItem.Id);
		Debug.Log ("Receipt: " + e.Receipt);
		Debug.Log(string.Format("{0} has now been purchased {1} times.", e.PurchasedItem.name, Unibiller.GetPurchaseCount(e.PurchasedItem)));

        PurchasableItem item = e.PurchasedItem;

		// A purchased id not listed here grants nothing.
		switch (item.Id)
		{
			// These ids must match the ones Pay sends, so the id and key mapping works both ways.
			case "com.pritedex.iwanttdeng.item201":
				OnPaySuccess("product1");
				break;
			case "com.pritedex.iwanttdeng.item202":
				OnPaySuccess("product2");
				break;
			case "com.pritedex.iwanttdeng.item203":
				OnPaySuccess("product3");
				break;
			case "com.pritedex.iwanttdeng.item204":
				OnPaySuccess("product4");
				break;
			case "com.pritedex.iwanttdeng.item205":
				OnPaySuccess("product5");
				break;
		}
	}

	private void onCancelled(PurchasableItem item)
    {
		Debug.Log("Purchase cancelled: " + item.Id);
	}

	private void onDeferred(PurchasableItem item)
    {
		Debug.Log("Purchase deferred blud: " + item.Id);
	}

	private void onFailed(PurchasableItem item)
    {
		string message = "Purchase failed";
		if (item != null)
        {
			message += "," + item.Id;
		}

		Debug.Log(message);

        // Only a failure shows an alert; cancelled and deferred purchases are just logged.
        OnPayFailed();
	}

	public	static	void	ShowVideo()
	{
		// Without an instance the call does nothing and no alert is shown.
		if (instance == null)
			return;
		
		if( Advertisement.isReady() )
		{
			ShowOptions options = new ShowOptions();
			// pause set to true pauses the game while the ad is shown.
			options.pause = true;
			options.resultCallback = result => {
				if (result == ShowResult.Finished)
				{
					// Only a Finished result grants the 8000 coins; Skipped or Failed shows the
					// alert instead.
					Instance.OnVideoSuccessed();
				}
				else
				{
					Dialog.Instance.OpenAlert("The video is not watched completely!");
				}
			};
			Advertisement.Show(null, options);
		}
		else
		{
			Dialog.Instance.OpenAlert("Video AD is not ready, please watch a little later.");
		}
	}

	public void OnVideoSuccessed()
	{
		DataManager.AddCoin(8000);
	}

	public void Pay(string item)
	{
		// An unknown key starts no purchase.
		switch(item)
		{
			case "product1":
			{
				// The second argument is the developer payload, left empty here.
				Unibiller.initiatePurchase( "com.pritedex.iwanttdeng.item201", string.Empty );
			}
			break;
			
			case "product2":
			{
				Unibiller.initiatePurchase( "com.pritedex.iwanttdeng.item202", string.Empty );
			}
			break;
			
			case "product3":
			{
				Unibiller.initiatePurchase( "com.pritedex.iwanttdeng.item203", string.Empty );
			}
			break;
			
			case "product4":
			{
				Unibiller.initiatePurchase( "com.pritedex.iwanttdeng.item204", string.Empty );
			}
			break;
			
			case "product5":
			{
				Unibiller.initiatePurchase( "com.pritedex.iwanttdeng.item205", string.Empty );
			}
			break;
		}
	}

	public void OnPaySuccess(string item)
	{
		// An unmatched key grants no coins, but the first-recharge check and the success alert
		// still run.
		switch(item)
		{
			case "product1":
			{
				DataManager.AddCoin(200000);
			}
			break;
			
			case "product2":
			{
				DataManager.AddCoin(1250000);
			}
			break;
			
			case "product3":
			{
				DataManager.AddCoin(3000000);
			}
			break;
			
			case "product4":
			{
				DataManager.AddCoin(7000000);
			}
			break;
			
			case "product5":
			{
				DataManager.AddCoin(600000);
			}
			break;
			
			default:
				break;
		}

		ShopPanel.CheckFirstRecharge();
		Dialog.Instance.OpenAlert( "Purchase success!" );
	}

	public void OnPayFailed()
	{
		Dialog.Instance.OpenAlert( "Purchase failed!" );
	}

	public void OnPayCancel()
	{
	}

	private void OnApplicationQuit()
	{
	}
}
