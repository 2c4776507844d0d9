// What the SlotGame scene holds for a notification that opens the game, described for the engine stand-in:
// the loyalty reward popup is the game's message popup (m_genericPopupGO) showing the reward's amount in
// its value display, with one icon per RewardType (art left blank). NotificationManager and its
// "NotifyHandlersContainer" sit in the SplashScreen scene's Managers.
using UnityEngine;

public static partial class Scenes
{
	static partial void DescribeNotifications(SlotGame slot)
	{
		GenericPopup popup = slot.m_genericPopupGO.GetComponent<GenericPopup>();
		popup.m_valueGO = SlotGo("m_valueGO", popup.gameObject);
		SlotText("m_valueTxt", popup.m_valueGO);
		string[] types = System.Enum.GetNames(typeof(RewardType));
		popup.m_valueIcons = new GameObject[types.Length - 1];
		for (int i = 0; i < popup.m_valueIcons.Length; i++)
			popup.m_valueIcons[i] = SlotGo(types[i] + "Icon", popup.m_valueGO, false);
	}
}
