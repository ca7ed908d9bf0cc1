// Stand-in for Unibill (asset-store billing plugin): a plain stand-in of the store; the inventory comes from Resources "unibillInventory.json", every purchase the game starts answers unpaid (onPurchaseFailed).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public enum UnibillState { SUCCESS }

public class PurchasableItem
{
	public string Id { get; private set; }
	public string name { get; private set; }

	public PurchasableItem(string id, string name)
	{
		Id = id;
		this.name = name;
	}
}

public class PurchaseEvent
{
	public PurchasableItem PurchasedItem { get; private set; }
	public string Receipt { get; private set; }

	public PurchaseEvent(PurchasableItem item, string receipt)
	{
		PurchasedItem = item;
		Receipt = receipt;
	}
}

public static class Unibiller
{
#pragma warning disable 67	// subscribed by the game; this store never restores, cancels, defers or downloads
	public static event Action<UnibillState> onBillerReady;
	public static event Action<bool> onTransactionsRestored;
	public static event Action<PurchasableItem> onPurchaseCancelled;
	public static event Action<PurchasableItem> onPurchaseFailed;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static event Action<PurchasableItem> onPurchaseDeferred;
	public static event Action<PurchasableItem, int> onDownloadProgressedEvent;
	public static event Action<PurchasableItem, string> onDownloadFailedEvent;
	public static event Action<PurchasableItem, string> onDownloadCompletedEventString;
#pragma warning restore 67

	static readonly Dictionary<string, int> purchaseCounts = new Dictionary<string, int>();

	public static PurchasableItem[] AllPurchasableItems { get; private set; }

	// runtimeProducts: the game passes null; the inventory file is the whole list.
	public static void Initialise(object runtimeProducts)
	{
		var inventory = (List<object>)MiniJSON.Json.Deserialize(Resources.Load<TextAsset>("unibillInventory.json").text);
		AllPurchasableItems = inventory.Cast<Dictionary<string, object>>()
			.Select(i => new PurchasableItem((string)i["id"], (string)i["name"])).ToArray();
		Raise(onBillerReady, UnibillState.SUCCESS);
	}

	// Nobody pays the stand-in: every purchase fails.
	public static void initiatePurchase(string id, string developerPayload)
	{
		Raise(onPurchaseFailed, AllPurchasableItems.FirstOrDefault(i => i.Id == id));
	}

	// Stand-in only, for tests: completes a purchase as the store would after payment. Nothing in the game or the player calls it.
	public static void CompletePurchaseForTest(PurchasableItem item)
	{
		int count;
		purchaseCounts.TryGetValue(item.Id, out count);
		purchaseCounts[item.Id] = count + 1;
		Raise(onPurchaseCompleteEvent, new PurchaseEvent(item, string.Empty));
	}

	public static int GetPurchaseCount(PurchasableItem item)
	{
		int count;
		purchaseCounts.TryGetValue(item.Id, out count);
		return count;
	}

	// Handlers of behaviours destroyed since they subscribed (an earlier session of the engine stand-in) are skipped.
	static void Raise<T>(Action<T> handlers, T arg)
	{
		if (handlers == null)
			return;
		foreach (Action<T> handler in handlers.GetInvocationList())
		{
			var target = handler.Target as UnityEngine.Object;
			if (handler.Target is UnityEngine.Object && target == null)
				continue;
			handler(arg);
		}
	}
}

namespace Unibill.Impl
{
	public static class Util
	{
		public static string ReadAllText(string path)
		{
			return File.ReadAllText(path);
		}
	}
}
