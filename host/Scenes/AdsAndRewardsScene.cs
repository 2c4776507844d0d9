// Ads and free rewards in the SlotGame scene, described for the engine stand-in: the HUD's watch-video
// banner for free spins (m_fSRewardVideoGO) and the auto spin popup's one (m_aSRewardVideoGO), both sending
// OnRewardVideoClick with the reward they name; the free coins countdown of the out-of-coins popup; the share
// slider (m_shareRemainderGO, off until a share is offered) and the menu's share panel, whose button asks the
// persistent ShareGame to share. Prefabs: "PopupPrefabs/EarnCandyPopup" (its six ways to earn candy, each a
// UI button with its grey "BGOff" cover and texts) and "PopupPrefabs/ShareRewardPopup" (the referral reward).
using UnityEngine;

public static partial class Scenes
{
	static partial void DescribeAdsAndRewards(SlotGame slot)
	{
		GameObject go = slot.gameObject;

		// The HUD bonus bar's earn-candy button starts hidden (the first bonus is ready at once), so the HUD
		// disabling of the first popup passes it by and a collect shows it usable
		slot.m_bonusBarHUDGO.GetComponent<BonusManager>().m_candyEarButtonGO.SetActive(false);

		// Free spins for a video, offered on the HUD now and then while spinning
		slot.m_fSRewardVideoGO = SlotGo("m_fSRewardVideoGO", go, false);
		slot.m_fSRewardVideoAnim = slot.m_fSRewardVideoGO.AddComponent<Animation>();
		slot.m_fSRewardVideoAnim.AddClip(new AnimationClip(), "VideoAnim");
		slot.m_fSRVBtnGO = SlotBtn("m_fSRVBtnGO", slot.m_fSRewardVideoGO, "WATCH VIDEO FOR FREE SPINS", go, "OnRewardVideoClick", "Spins").gameObject;
		// The offer-wall badge that would hold the banner's place is off (nothing in the game turns it on)
		slot.m_bee7HUDBadgeGO = SlotGo("m_bee7HUDBadgeGO", go, false);
		SlotBtn("OfferBadge", slot.m_bee7HUDBadgeGO);
		// Auto spins for a video, inside the auto spin popup
		slot.m_aSRewardVideoGO = SlotBtn("m_aSRewardVideoGO", slot.m_autoSpinPopupGO, "WATCH VIDEO FOR AUTO SPINS", go, "OnRewardVideoClick", "AutoSpins").gameObject;

		// The free coins countdown beside the out-of-coins popup's free coins button
		slot.m_freeCoinsTimerStartTxtGO = SlotText("m_freeCoinsTimerStartTxtGO", slot.m_outOfCoinsPopupGO).gameObject;
		slot.m_freeCoinsTimerIcon = SlotGo("m_freeCoinsTimerIcon", slot.m_outOfCoinsPopupGO, false);
		slot.m_freeCoinsTimerValueTxtGO = SlotText("m_freeCoinsTimerValueTxtGO", slot.m_outOfCoinsPopupGO, "", false).gameObject;

		// The share slider: its text, the lock shown for achievements, share and hide
		slot.m_shareRemainderGO = SlotGo("m_shareRemainderGO", go, false);
		Animation slide = slot.m_shareRemainderGO.AddComponent<Animation>();
		slide.AddClip(new AnimationClip(), "ShareSlideIn");
		slide.AddClip(new AnimationClip(), "ShareSlideOut");
		slot.m_shareTxt = SlotText("m_shareTxt", slot.m_shareRemainderGO);
		slot.m_shareLockIconGO = SlotGo("m_shareLockIconGO", slot.m_shareRemainderGO, false);
		SlotBtn("ShareBtn", slot.m_shareRemainderGO, "SHARE", go, "OnShareGameClick");
		SlotBtn("HideBtn", slot.m_shareRemainderGO, "X", go, "OnShareHideClick");

		// The menu's share panel: the share button goes to the ShareGame kept from the splash
		slot.m_sharePopupGO = SlotGo("m_sharePopupGO", slot.m_menuPopupGO, false);
		ShareGame share = Object.FindObjectOfType<ShareGame>();
		SlotBtn("ShareViaBtn", slot.m_sharePopupGO, "SHARE WITH FRIENDS", share != null ? share.gameObject : null, "OnIntentShareClick");
	}

	static partial void RegisterAdsAndRewardsPrefabs()
	{
		StandIn.RegisterPrefab("PopupPrefabs/EarnCandyPopup", AdsEarnCandyPopup);
		StandIn.RegisterPrefab("PopupPrefabs/ShareRewardPopup", AdsShareRewardPopup);
	}

	static GameObject AdsEarnCandyPopup()
	{
		GameObject root = new GameObject("EarnCandyPopup");
		GameObject canvas = SlotGo("Canvas", root);
		SlotText("Title", canvas, "EARN FREE CANDY");
		SlotBtn("CloseButton", canvas, "X", null, "CloseEarnCandyPopup");
		GameObject list = SlotGo("ScrollContainer", SlotGo("ScrollArea", SlotGo("ContentPanel", canvas)));
		AdsEarnCandyItem(list, "OfferWall", "OFFER WALL", "Text");
		AdsEarnCandyItem(list, "RewardedVideo", "WATCH VIDEO", "Text");
		AdsEarnCandyItem(list, "InviteFriends", "INVITE FRIENDS", "TextL", "TextR");
		AdsEarnCandyItem(list, "RateUs", "RATE US", "TextL", "TextR");
		AdsEarnCandyItem(list, "Facebook", "LIKE US", "TextL", "TextR");
		AdsEarnCandyItem(list, "Twitter", "FOLLOW US", "TextL", "TextR");
		return root;
	}

	// A way to earn candy: a UI button with its title, its description texts and the grey cover
	static void AdsEarnCandyItem(GameObject list, string name, string title, params string[] texts)
	{
		GameObject item = SlotGo(name, list);
		item.AddComponent<UnityEngine.UI.Button>();
		SlotGo("Title", item).AddComponent<UnityEngine.UI.Text>().text = title;
		GameObject description = SlotGo("Discription", item);
		foreach (string text in texts)
		{
			SlotGo(text, description).AddComponent<UnityEngine.UI.Text>();
		}
		SlotGo("BGOff", item, false);
	}

	static GameObject AdsShareRewardPopup()
	{
		GameObject root = new GameObject("ShareRewardPopup");
		SlotText("Title", root, "FREE CANDY");
		SlotGo("MsgText", SlotGo("Panel", SlotGo("MsgCanvas", root))).AddComponent<UnityEngine.UI.Text>();
		GameObject info = SlotGo("Info", root);
		SlotGo("Candy", SlotGo("RewardImg", info), false).AddComponent<SpriteRenderer>();
		SlotText("Quantity", info);
		SlotBtn("CollectBtn", root, "COLLECT");
		return root;
	}
}
