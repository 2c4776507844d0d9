// The first-launch welcome popup of the SlotGame scene: the starting balance, the "2X" note for a
// signed-in player, and the collect button that SlotGame hooks (m_collectBtn).
using UnityEngine;

public static partial class Scenes
{
	static partial void DescribeWelcome(SlotGame slot)
	{
		slot.m_welcomePopup = SlotGo("m_welcomePopup", slot.gameObject, false);
		SlotText("Title", slot.m_welcomePopup, "WELCOME!");
		slot.m_welcomeCoinsTxtGO = SlotText("m_welcomeCoinsTxtGO", slot.m_welcomePopup).gameObject;
		slot.m_welcome2XTxtGO = SlotText("m_welcome2XTxtGO", slot.m_welcomePopup, "2X for signing in!", false).gameObject;
		slot.m_collectBtn = SlotBtn("m_collectBtn", slot.m_welcomePopup, "COLLECT").gameObject;
	}
}
