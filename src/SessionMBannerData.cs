/*
 * Holds two public GameObject references for the banner's text objects.
 */
using UnityEngine;

public class SessionMBannerData : MonoBehaviour
{
	public GameObject m_achNameTextGO;
	public GameObject m_achRewardValueTextGO;
}
