/*
 * Holds inspector references to one theme tile's texts, sprites and objects (payout, bet, candy
 * price, lock, new badge, unlock balance and free-time info) so other code can fill them in; its
 * Start and Update are empty.
 */
using UnityEngine;

public class ThemeDisplayInfo : MonoBehaviour {
	public TextMesh m_payoutInfo;
	public TextMesh m_betInfo;
	public TextMesh m_priceInCandy;
	
	public SpriteRenderer m_bg;
	public SpriteRenderer m_logo;
	
	public SpriteRenderer m_lockBg;
	public SpriteRenderer m_lockIcon;
	public SpriteRenderer m_newBadge;
	
	public GameObject m_unlockInfoGO;
	public TextMesh m_unlockBalInfo;
	
	public GameObject m_themeBtn;
	
	public SpriteRenderer m_freeInfoBg;
	public TextMesh m_freeInfoTimerText;
	public TextMesh m_freeInfoText;
	
	public GameObject m_freeTimeInfoGO;


	void Start () {
	
	}
	
	void Update () {
	
	}
}
