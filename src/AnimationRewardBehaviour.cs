/*
 * Flies a coin or candy reward sprite toward a tagged sign object and destroys it once it arrives.
 * UseImage sets the kind, sprite and target. Start looks up a target by kind only when none has
 * been assigned yet.
 */
using UnityEngine;

public class AnimationRewardBehaviour : MonoBehaviour
{
    public enum ItemType
    {
        Coin = 0,
        Candy = 1,
    };

    /// <summary>
    /// Stays Coin (value 0) until UseImage runs, so Start then looks for the coin sign.
    /// </summary>
    private ItemType type;
    public Sprite m_coinImage;
    public Sprite m_candyImage;
    /// <summary>
    /// False selects Slerp, true selects Lerp.
    /// </summary>
    public bool m_useLerp;
    public GameObject TargetObject;
    /// <summary>
    /// Each frame moves the sprite by speed times deltaTime of the remaining distance. For example,
    /// 10 at 60 fps gives about 0.167, so the motion slows as it nears the target.
    /// </summary>
    public float speed = 10;

    // Use this for initialization
    void Start()
    {
        if (TargetObject == null)
        {
            if (type == ItemType.Coin)
            {
                TargetObject = GameObject.FindGameObjectWithTag("CoinSign");
            }
            else
            {
                TargetObject = GameObject.FindGameObjectWithTag("CandySign");
            }  
        }
    }
    
    // Update is called once per frame
    void Update()
    {
        if (TargetObject != null)
        {
            // The fractional step never lands exactly on the target, so arrival means being within
            // 0.1 units.
            if (Vector3.Distance(gameObject.transform.position, TargetObject.transform.position) > 0.1f)
            {
                if (m_useLerp == false)
                {
                    gameObject.transform.position = Vector3.Slerp(gameObject.transform.position, TargetObject.transform.position, Time.deltaTime * speed);
                }
                else
                {
                    gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, TargetObject.transform.position, Time.deltaTime * speed);
                }
            }
            else
            {
                Destroy(gameObject);
            }
            
        }
    }

    /// <summary>
    /// Expects a SpriteRenderer on the same object.
    /// </summary>
    public void UseImage(ItemType pType)
    {
        type = pType;

        switch (pType)
        {
            case ItemType.Coin:
                {
                    GetComponent<SpriteRenderer>().sprite = m_coinImage;
                    TargetObject = GameObject.FindGameObjectWithTag("CoinSign");
                    break;
                }
            case ItemType.Candy:
                {
                    GetComponent<SpriteRenderer>().sprite = m_candyImage;
                    TargetObject = GameObject.FindGameObjectWithTag("CandySign");
                    break;
                }
        }
    }
}
