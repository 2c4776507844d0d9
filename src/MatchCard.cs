/*
 * Holds references to one match card's GameObjects, serializable so they can be assigned in the
 * inspector.
 */
using UnityEngine;

[System.Serializable]
public class MatchCard
{
    public GameObject m_cardGO;
    public GameObject m_cardFrontGO;
    public GameObject m_cardBackGO;
    public GameObject m_cardSymbolGO;

    public GameObject m_cardCorrectSignGO;
    public GameObject m_cardWrongSignGO;
    public GameObject m_cardGlowGO;
}
