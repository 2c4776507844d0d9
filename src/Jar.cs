using UnityEngine;

/// <summary>
/// One daily bonus jar. Taps reach DailyBonus through the jar's Button (OnJar1Clicked..3). The
/// tapped jar opens as the winner and shows its reward; the others open afterwards, dimmed, to
/// show what they held.
/// </summary>
public class Jar : MonoBehaviour
{
	// Shows the reward once the jar opens; inactive until then
	public GameObject m_rewardStringGO;
	// Glow around the winning jar
	public GameObject m_winGlowGO;
	// Colour of a jar that was not picked
	public Color m_notPickedColor = new Color(0.5f, 0.5f, 0.5f);

	private DailyBonus.Reward m_reward;
	private Vector3 m_defaultPos;

	public DailyBonus.Reward p_reward
	{
		get { return m_reward; }
		set { m_reward = value; }
	}

	/// <summary>
	/// The jar's place on screen, set by DailyBonus.PlaceJars.
	/// </summary>
	public Vector3 DefaultPos
	{
		get { return m_defaultPos; }
		set { m_defaultPos = value; }
	}

	public void SetWinningJar()
	{
		if (null != m_winGlowGO)
		{
			m_winGlowGO.SetActive(true);
		}
		ShowReward();
	}

	public void RevealReward()
	{
		SpriteRenderer jarRenderer = GetComponent<SpriteRenderer>();
		if (null != jarRenderer)
		{
			jarRenderer.color = m_notPickedColor;
		}
		ShowReward();
	}

	/// <summary>
	/// The shake tweens leave the jar turned; it is set back upright at its place before opening.
	/// </summary>
	void ShowReward()
	{
		transform.position = m_defaultPos;
		transform.rotation = Quaternion.identity;
		if (null == m_reward || null == m_rewardStringGO)
		{
			ObsatixLogger.LogError("Jar::ShowReward() reward or reward string not set on " + gameObject.name);
			return;
		}
		m_rewardStringGO.SetActive(true);
		m_rewardStringGO.GetComponent<RewardString>().SetReward(m_reward);
	}
}
