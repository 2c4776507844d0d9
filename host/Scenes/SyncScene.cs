// Saving the player's data to the server and syncing it, described for the engine stand-in:
// PlayerDataSyncManager's merge popup (a new device finds the player's server data: the device's and the
// server's coins and candy, "KEEP DEVICE" calls OnRetrieveMergeDevice, "SYNC SERVER" OnRetrieveMergeServer),
// built under the manager in the SplashScreen scene so that it stays with it in the SlotGame scene; and the
// reward popup that a server command's rewards open (PopupPrefabs/RewardPopup: CollectBtn, whose target and
// quantity SlotGame sets, and the coin, candy or free spin image it turns on). The switched-user choices
// ("server score replaces local" / "erase previous score") use the scenes' GenericPopup.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>Called from BuildSplashScreen once the manager is made.</summary>
	static void DescribeSyncMergePopup(PlayerDataSyncManager sync)
	{
		GameObject popup = SlotGo("m_mergePopupGO", sync.gameObject, false);
		sync.m_mergePopupGO = popup;
		SlotText("Title", popup, "SYNC SCORES");
		GameObject device = SlotGo("DeviceScore", popup);
		SlotText("Label", device, "DEVICE");
		sync.m_mergePopupDeviceCoinsTextGO = SlotText("m_mergePopupDeviceCoinsTextGO", device).gameObject;
		sync.m_mergePopupDeviceCandyTextGO = SlotText("m_mergePopupDeviceCandyTextGO", device).gameObject;
		SlotBtn("DeviceBtn", device, "KEEP DEVICE", sync.gameObject, "OnRetrieveMergeDevice");
		GameObject server = SlotGo("ServerScore", popup);
		SlotText("Label", server, "SERVER");
		sync.m_mergePopupServerCoinsTextGO = SlotText("m_mergePopupServerCoinsTextGO", server).gameObject;
		sync.m_mergePopupServerCandyTextGO = SlotText("m_mergePopupServerCandyTextGO", server).gameObject;
		SlotBtn("ServerBtn", server, "SYNC SERVER", sync.gameObject, "OnRetrieveMergeServer");
	}

	static partial void RegisterSyncPrefabs()
	{
		StandIn.RegisterPrefab("PopupPrefabs/RewardPopup", SyncRewardPopup);
	}

	static GameObject SyncRewardPopup()
	{
		GameObject popup = SlotGo("RewardPopup", null);
		SlotText("Title", popup, "REWARD");
		GameObject info = SlotGo("Info", popup);
		GameObject img = SlotGo("RewardImg", info);
		SlotText("Coin", img, "COINS", false);
		SlotText("Candy", img, "CANDY", false);
		SlotText("FreeSpin", img, "FREE SPINS", false);
		SlotText("Quantity", info);
		SlotBtn("CollectBtn", popup, "COLLECT", null, "OnCollectSpecialReward");
		return popup;
	}
}
