/*
 * Fills one or two text-and-sprite slots from a DailyBonus.Reward. Whether m_rewardString2 is
 * assigned decides between the two-slot and one-slot layout. Coin amounts are formatted through
 * GetFormattedCoins; the other amounts are plain integers. Null text or sprite values clear a
 * slot.
 */
using UnityEngine;

public class RewardString : MonoBehaviour {
	
	public TextMesh m_rewardString1;
	public TextMesh m_rewardString2;
	
	public SpriteRenderer m_rewardSpriteRenderer1;
	public SpriteRenderer m_rewardSpriteRenderer2;
	
	public Sprite m_CoinsSprite;
	public Sprite m_FreeSpinsSprite;
	public Sprite m_CandySprite;
	
	public void SetTextColor(Color color){
		if( null != m_rewardString1 ){
			m_rewardString1.gameObject.GetComponent<TextMesh>().color = color;
		}
		
		if( null != m_rewardString2 ){
			m_rewardString2.gameObject.GetComponent<TextMesh>().color = color;
		}
	}
	
	/// <summary>
	/// Two-slot layout: slot 1 prefers coins, then free spins. Slot 2 shows free spins unless slot
	/// 1 already shows that text, and otherwise shows candy. For example, Coins 0, FreeSpins 5,
	/// Candy 20 puts spins "5" in slot 1 and candy "20" in slot 2.
	/// </summary>
	public void SetReward(DailyBonus.Reward reward){
		if( null != m_rewardString2 ){

			
			string rString1 = null;
			Sprite s1 = null;
			
			//Set the Text and Sprite of Reward 1
			if( reward.Coins > 0 ){
				rString1 = GetFormattedCoins(reward.Coins);
				s1 = m_CoinsSprite;
			}
			else if( reward.FreeSpins > 0 ){
				rString1 = reward.FreeSpins.ToString();
				s1 = m_FreeSpinsSprite;
			}
			SetRewardString1(rString1);
			SetRewardSprite1(s1);
			
			//Set the Text and Sprite of Reward 2
			string rString2 = null;
			Sprite s2 = null;
			if( reward.FreeSpins > 0 && rString1 != reward.FreeSpins.ToString()){
				rString2 = reward.FreeSpins.ToString();
				s2 = m_FreeSpinsSprite;
			}else if( reward.Candy > 0 ){
				rString2 = reward.Candy.ToString();	
				s2 = m_CandySprite;
			}
			
			SetRewardString2(rString2);
			SetRewardSprite2(s2);
		}else{
			//Set the Text and Sprite of Reward 1
			string rString1 = null;
			Sprite s1 = null;
			// An all-zero reward shows "0" with the coin sprite, so the slot is never left empty.
			if( (reward.Coins == 0)&&(reward.FreeSpins == 0)&&(reward.Candy == 0)){
				rString1 = reward.Coins.ToString();
				s1 = m_CoinsSprite;
			}else if( reward.Coins > 0 ){
				rString1 = GetFormattedCoins(reward.Coins);
				s1 = m_CoinsSprite;
			}else if( reward.FreeSpins > 0 ){
				rString1 = reward.FreeSpins.ToString();
				s1 = m_FreeSpinsSprite;
			}else if( reward.Candy > 0 ){
				rString1 = reward.Candy.ToString();
				s1 = m_CandySprite;
			}
			SetRewardString1(rString1);
			SetRewardSprite1(s1);
		}
	}

	/// <summary>
	/// Compact form starts above 9999 here, lower than the default limit in
	/// GetCustomLongOrFormattedCurrency. 12000 gives "12K", while 9999 gives "9,999" under en-US
	/// grouping.
	/// </summary>
	private string GetFormattedCoins(int coins){
		string strVal = string.Empty;
		if( coins > 9999 ){
			strVal = CustomLong.GetLongValueString((long)coins);
		}else{
			strVal = D88Utils.GetFormattedCurrency((long)coins);
		}
		
		return strVal;
	}

	/// <summary>
	/// These setters do nothing for slots not assigned in the Inspector, which is what lets one
	/// component serve both layouts.
	/// </summary>
	public void SetRewardString1(string reward1){
		if( null != m_rewardString1 ){
			m_rewardString1.text = reward1;
		}
	}
	
	public void SetRewardString2(string reward2){
		if( null != m_rewardString2 ){
			m_rewardString2.text = reward2;
		}
	}
	
	public void SetRewardSprite1(Sprite sprite1){
		if( null != m_rewardSpriteRenderer1 ){
			m_rewardSpriteRenderer1.sprite = sprite1;
		}
	}
	
	public void SetRewardSprite2(Sprite sprite2){
		if( null != m_rewardSpriteRenderer2 ){
			m_rewardSpriteRenderer2.sprite = sprite2;
		}
	}
}
