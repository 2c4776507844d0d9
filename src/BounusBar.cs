/*
 * Shows one row of a daily-bonus list. It holds the day number, the player's reward and the
 * maximum reward, and writes the day into a TextMesh when Start runs. SetYourBonusReward builds
 * the reward display from a prefab chosen by how many reward kinds are positive, then tints it.
 * Taps are passed on to a DailyBonus component together with both rewards. pCurrentDay is read
 * only once, in Start, so it must be set before then.
 */
using UnityEngine;
using System;

public class BounusBar : MonoBehaviour {
	/// <summary>
	/// When true, Initialize calls SetChecked(true) during Start.
	/// </summary>
	public bool _IsCheckedAtStart;
	
	/// <summary>
	/// Day shown by m_dayText; copied into the text only by SetDayText, which runs once from
	/// Initialize.
	/// </summary>
	private int mCurrentDay;
	
	public TextMesh m_dayText;
	
	/// <summary>
	/// Prefabs for the max-reward display; CheckDoubleReward picks the Double one when two or more
	/// reward kinds are positive.
	/// </summary>
	public GameObject m_RewardStrTemplateSingle;
	public GameObject m_RewardStrTemplateDouble;
	
	/// <summary>
	/// Prefabs for the player's own reward display, picked the same way in SetYourBonusReward.
	/// </summary>
	public GameObject m_SingleRewardTemplate;
	public GameObject m_DoubleRewardTemplate;
	
	public GameObject m_selectedGlowGO;
	
	/// <summary>
	/// Display instances; each stays null until its setter builds it, so SetTextColor skips null
	/// ones.
	/// </summary>
	private RewardString m_MaxBonusRewardString;
	private RewardString m_YourBonusRewardString;
	/// <summary>
	/// When true, Initialize tints the reward text with m_blueBarColor.
	/// </summary>
	public bool m_IsBlueBar;
	public Color m_blueBarColor;
	
	public GameObject m_dailyBonusGO;
	
	private DailyBonus.Reward m_MaxReward;
	private DailyBonus.Reward m_YourReward;
	public DailyBonus.Reward p_MaxReward {
		get {
			return m_MaxReward;
		}
		set {
			m_MaxReward = value;
		}
	}
	public DailyBonus.Reward p_YourReward {
		get {
			return m_YourReward;
		}
		set {
			m_YourReward = value;
		}
	}
	public int pCurrentDay{
		get{
			return mCurrentDay;
		}
		set{
			mCurrentDay = value;
		}
	}

	void Start () {
		Initialize();
	}

	/// <summary>
	/// Color is applied here only if a display was already built before Start; otherwise
	/// SetYourBonusReward applies it later.
	/// </summary>
	void Initialize () {
		if( _IsCheckedAtStart ){
			SetChecked(true);
		}
		SetDayText();
		
		if( m_IsBlueBar ){
			SetTextColor(m_blueBarColor);
		}
	}
	
	public void SetTextColor(Color color){
		if( null != m_YourBonusRewardString ){
			m_YourBonusRewardString.SetTextColor(color);
		}
		
		if( null != m_MaxBonusRewardString ){
			m_MaxBonusRewardString.SetTextColor(color);
		}
	}
	
	/// <summary>
	/// Returns early while no reward has been assigned. Each call makes a new prefab instance at
	/// the origin with unit scale and replaces the stored reference. It then tints with
	/// m_blueBarColor whether or not m_IsBlueBar is set.
	/// </summary>
	public void SetYourBonusReward(){
		if( null == m_YourReward ){
			return;
		}
		if( CheckDoubleReward(m_YourReward)){
			//Set Double Reward(Both sprite and text)
			GameObject rewardTemplate = (GameObject)Instantiate(m_DoubleRewardTemplate);
			rewardTemplate.transform.localPosition = Vector3.zero;
			rewardTemplate.transform.localScale = new Vector3(1,1,1);
			m_YourBonusRewardString = rewardTemplate.GetComponent<RewardString>();
			
			m_YourBonusRewardString.SetReward(m_YourReward);
		}
		else
		{
			//Set Single Reward(Both sprite and text)
			GameObject rewardTemplate = (GameObject)Instantiate(m_SingleRewardTemplate);
			rewardTemplate.transform.localScale = new Vector3(1,1,1);
			rewardTemplate.transform.localPosition = Vector3.zero;
			m_YourBonusRewardString = rewardTemplate.GetComponent<RewardString>();
			
			m_YourBonusRewardString.SetReward(m_YourReward);
		}
		
		//Set the text/sprite color
		SetTextColor(m_blueBarColor);
	}
	
	/// <summary>
	/// Shows or hides the glow object; m_selectedGlowGO must be assigned in the Inspector.
	/// </summary>
	public void SetSelected(bool enabled){
		m_selectedGlowGO.SetActive(enabled);
	}
	
	private void SetMaxBonusReward(){
		if( CheckDoubleReward(m_MaxReward)){
			//Set Double Reward(Both sprite and text)
			GameObject rewardTemplate = (GameObject)Instantiate(m_RewardStrTemplateDouble);
			rewardTemplate.transform.localPosition = Vector3.zero;
			rewardTemplate.transform.localScale = new Vector3(1,1,1);
			m_MaxBonusRewardString = rewardTemplate.GetComponent<RewardString>();
			
			m_MaxBonusRewardString.SetReward(m_MaxReward);
		}
		else
		{
			//Set Single Reward(Both sprite and text)
			GameObject rewardTemplate = (GameObject)Instantiate(m_RewardStrTemplateSingle);
			rewardTemplate.transform.localPosition = Vector3.zero;
			rewardTemplate.transform.localScale = new Vector3(1,1,1);
			m_MaxBonusRewardString = rewardTemplate.GetComponent<RewardString>();
			
			m_MaxBonusRewardString.SetReward(m_MaxReward);
		}
	}
	
	/// <summary>
	/// Counts positive Candy, Coins and FreeSpins. For example, Coins 500 and Candy 10 give 2, so
	/// true; Coins 500 alone gives 1, so false, and an all-zero reward also gives false. A null
	/// reward throws on the first field access.
	/// </summary>
	bool CheckDoubleReward(DailyBonus.Reward reward){
		int rewardsCount = 0;
		if( reward.Candy > 0 ){
			++rewardsCount;	
		}
		if( reward.Coins > 0 ){
			++rewardsCount;	
		}
		if( reward.FreeSpins > 0 ){
			++rewardsCount;	
		}	
		
		if( rewardsCount > 1 ){
			return true;
		}else{
			return false;
		}
	}
	
	void SetDayText(){
		m_dayText.text = mCurrentDay.ToString();
	}

	public void SetChecked(bool check){
		
	}
	
	/// <summary>
	/// DailyBonus is looked up on every tap; either reward may still be null if it was never
	/// assigned.
	/// </summary>
	public void OnBarClick(){
		m_dailyBonusGO.GetComponent<DailyBonus>().OnBonusBarTap(this.gameObject, m_YourReward, m_MaxReward);
	}	
}
