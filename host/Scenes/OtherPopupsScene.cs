// The slot game's remaining popups, described for the engine stand-in. Rate us, quit, the new version
// (upgrade) prompt and the clock check's "SCORE/DATE ERROR!" are the game's message popup
// (m_genericPopupGO, built with the scene), so they need nothing more here. What's New is the prefab
// "PopupPrefabs/WhatsNew": its two new machines and the new bonus game, each button sending
// OnWhatsNewButtonAction with its action to SlotGame (which points them at itself), and a close button.
using UnityEngine;

public static partial class Scenes
{
	static partial void RegisterOtherPopupPrefabs()
	{
		StandIn.RegisterPrefab("PopupPrefabs/WhatsNew", OtherPopupsWhatsNew);
	}

	static GameObject OtherPopupsWhatsNew()
	{
		GameObject root = new GameObject("WhatsNew");
		SlotText("Title", root, "WHAT'S NEW");
		SlotBtn("CloseBtn", root, "X", null, "OnCloseWhatsNewClick");
		OtherPopupsWhatsNewItem(root, "NewMachine1", "UnlockBtn", "Easter Magic slots", "Unlock", "lobby_bunnies_eggs");
		OtherPopupsWhatsNewItem(root, "NewMachine2", "UnlockBtn", "Oriental Temple slots", "Unlock", "lobby_oriental_temple");
		OtherPopupsWhatsNewItem(root, "NewBonusGame", "TryBtn", "Match 2 Temple bonus game", "Try", "MiniGame");
		return root;
	}

	// An item: its text and the button holder (Title and Button, and the animation that the code stops)
	static void OtherPopupsWhatsNewItem(GameObject root, string name, string holderName, string text, string title, string action)
	{
		GameObject item = SlotGo(name, root);
		SlotText("Text", item, text);
		GameObject holder = SlotGo(holderName, item);
		holder.AddComponent<Animation>();
		SlotText("Title", holder, title);
		SlotBtn("Button", holder, "", null, "OnWhatsNewButtonAction", action);
	}
}
