/*
 * Runs a seasonal coin jackpot that is live from December 7 until January 7 00:00. While that
 * window is open and the prize has not been collected, a HUD ball shows a countdown and collects
 * coins from win, session, invite and level-up events raised through
 * ThemeSpecificHandler.OnAddBonusCoins. The running total is saved raw in PlayerPrefs, next to the
 * unlocked and paid-out flags, and VIP multipliers are applied only when it is shown or credited.
 * Unlocking costs candy and takes two taps in the main popup. Once unlocked, a jackpot hit between
 * January 1 and January 7 00:00 opens a payout screen whose collect button credits the coins once
 * and then destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Scene component reached through the static Instance; all of its state beyond the fields below
/// lives in three PlayerPrefs keys.
/// </summary>
public class NewYearJackpotLogic : MonoBehaviour 
{
	// Const Variables
	private const float JACKPOT_WON_AMOUNT_SHARE = 0.05f;
	private const float MEGAWIN_WON_AMOUNT_SHARE = 0.05f;
	private const float BIGWIN_WON_AMOUNT_SHARE = 0.02f;
	/// <summary>
	/// Fixed amounts added per new session, successful invite and level-up, shown unchanged on the
	/// rules popup.
	/// </summary>
	private const int SESSION_COIN_REWARD = 1000;
	private const int INVITE_COIN_REWARD = 5000;
	private const int LEVEL_COIN_REWARD = 5000;
	/// <summary>
	/// Candy cost, checked in OnUnlockFeatureBtnTap and deducted in OnPurchaseFeatureBtnTap.
	/// </summary>
	private const int UNLOCK_PRICE = 200;
	
	// Public Properties
	public bool IsFeatureUnlocked
	{
		// Stored in PlayerPrefs as 1 or 0. A missing key reads as 0, so a fresh or wiped season
		// starts locked.
		get
		{
			if ( PlayerPrefs.GetInt( NYJKPT_UNLOCKED ) == 1 )
				return true;
			return false;
		}
		
		set
		{
			PlayerPrefs.SetInt( NYJKPT_UNLOCKED, ( value == true ) ? 1 : 0 );
		}
	}
	
	/// <summary>
	/// Set by OnFinalPayoutCollectTap before crediting. While it is true, CheckAndInitiate destroys
	/// this object even inside the window, and a second collect returns early.
	/// </summary>
	public bool IsFeaturePaidOut
	{
		get
		{
			if ( PlayerPrefs.GetInt( NYJKPT_PAIDOUT ) == 1 )
				return true;
			return false;
		}
		
		set
		{
			PlayerPrefs.SetInt( NYJKPT_PAIDOUT, ( value == true ) ? 1 : 0 );
		}
	}
	
	/// <summary>
	/// Assigned in Start, so it stays null until this component's first Start runs.
	/// </summary>
	public static NewYearJackpotLogic Instance
	{
		get{ return _instance; }
	}

	// Private Static variables
	private static NewYearJackpotLogic _instance = null;
	
	// Private Non-Static Variables
	private int m_totalCollectedCoinsAmount = 0;
	/// <summary>
	/// PlayerPrefs keys shared by the two flag properties, the cleanup in CheckAndInitiate and the
	/// saved running total.
	/// </summary>
	private readonly string NYJKPT_UNLOCKED = "NYJkpt_Unlocked";
	private readonly string NYJKPT_PAIDOUT = "NYJkpt_PaidOut";
	private readonly string NYJKPT_AMOUNT_COLLECTED = "NYJkpt_Collected_Amount";
	/// <summary>
	/// Midnight on December 7 and on January 7 of the year current at construction. The end comes
	/// before the start within that year, so the checks below treat the season as two ranges:
	/// January 1 to January 7 00:00, and December 7 through December 31.
	/// </summary>
	private DateTime m_featureStartTime = new DateTime( DateTime.Now.Year, 12, 7 );
	private DateTime m_featureEndTime = new DateTime( DateTime.Now.Year, 1, 7 );
	private TimeSpan m_featureTimeRemaining = new TimeSpan();
	/// <summary>
	/// The {0} slot takes the tier's coin multiplier; the rules text takes a share times 100.
	/// </summary>
	private string VIP_UNLOCKED_TEXT = "{0}x Bonus Active";
	private string RULES_WIN_PERCENT_TEXT = "{0}% Of Win";
	
	// HUD Ball Objects
	public GameObject m_ballGO = null;
	public GameObject m_ballGlowGO = null;
	public GameObject m_ballTwinkeGO = null;
	public GameObject m_ballCoinRewardTextGO = null;
	public GameObject m_ballCoinRewardCoinPrefab = null;
	public GameObject m_ballLockSignGO = null;
	public GameObject m_ballTimerTextGO = null;
	
	// Main Popup Objects
	public GameObject m_popupGO = null;
	public GameObject m_mainPopupGO = null;
	public GameObject m_mainPopupVIPLockedGO = null;
	public GameObject m_mainPopupVIPLockedRotatorGO = null;
	public GameObject m_mainPopupVIPUnlockedGO = null;
	public GameObject m_mainPopupCounterTextGO = null;
	public GameObject m_mainPopupTimerTextGO = null;
	public GameObject m_mainPopupLockGO = null;
	public GameObject m_mainPopupLockStoreBtnGO = null;
	public GameObject m_mainPopupUnlockBtnGO = null;
	public GameObject m_mainPopupUnlockConfirmBtnGO = null;
	public GameObject m_mainPopupParticleGO = null;
	
	// Rules Popup Objects
	public GameObject m_rulesPopupGO = null;
	public GameObject m_rulesPopupJackpotValueGO = null;
	public GameObject m_rulesPopupMegawinValueGO = null;
	public GameObject m_rulesPopupBigwinValueGO = null;
	public GameObject m_rulesPopupSessionValueGO = null;
	public GameObject m_rulesPopupInviteValueGO = null;
	public GameObject m_rulesPopupLevelUpValueGO = null;
	public GameObject m_rulesPopupVIPValueGO = null;
	
	// Final Payout Screen
	public GameObject m_finalPayoutScreenGO = null;
	public GameObject m_finalPayoutScreenWinnningValueGO = null;
	public GameObject m_finalPayoutScreenVIPBonusValueGO = null;
	public GameObject m_finalPayoutScreenFinalWinningValueGO = null;
	public GameObject m_rewardCoinGO = null;



	// Method Start
	private void Start( ) 
	{
		_instance = this;
		// Subscribes before CheckAndInitiate, which may destroy the object at once; the OnDisable
		// that follows Destroy removes the handler again.
		ThemeSpecificHandler.Instance.OnAddBonusCoins += OnAddBonusCoins;
		CheckAndInitiate( );
	}
	
	// Method OnDisable
	void OnDisable( )
	{
		// Destroy runs OnDisable, so a ball removed by CheckAndInitiate stops receiving coin
		// events.
		ThemeSpecificHandler.Instance.OnAddBonusCoins -= OnAddBonusCoins;
	}
	
	// Method CheckAndInitiate
	private void CheckAndInitiate( )
	{
		// Because && binds tighter than ||, this tests the January range or the December range.
		// January 6 at 23:59 passes and January 7 at noon fails, since the end is 00:00. December
		// 31 passes for the whole day because only its Date is compared.
		if( DateTime.Now <= this.m_featureEndTime && DateTime.Now >= new DateTime( this.m_featureEndTime.Year, 1, 1 ) ||
		    ( DateTime.Now >= this.m_featureStartTime && DateTime.Now.Date <= new DateTime( this.m_featureStartTime.Year, 12, 31 ) ) )
		{
			if( false == IsFeaturePaidOut )
			{
				m_ballGO.SetActive( true );
				// x is the world point at one sixth of the screen width. y is the world y of a
				// point Screen.height/9.64 above the bottom edge, negated, which mirrors that
				// offset across world y = 0. z is kept.
				m_ballGO.transform.position = new Vector3( Camera.main.ScreenToWorldPoint( Vector3.right * Screen.width / 6f ).x,
				                                           (-Camera.main.ScreenToWorldPoint( Vector3.zero + Vector3.up * Screen.height / 9.64f ).y),
				                                           m_ballGO.transform.position.z );
				if( IsFeatureUnlocked )
				{
					m_ballLockSignGO.SetActive( false );
				}
				// The countdown runs every second until the current time leaves the season range.
				StartCoroutine( RunTimer( ) );
				// Restores the raw total saved by AddBonusCoinsToNYJackpot; a missing key gives 0.
				m_totalCollectedCoinsAmount = PlayerPrefs.GetInt( NYJKPT_AMOUNT_COLLECTED );
			}
			else
			{
				m_ballGO.SetActive( false );
				// Reached when already paid out inside the window; the ball stays hidden for the
				// rest of the season.
				Destroy( this.gameObject );
			}
		}
		else
		{
			// Outside the window, the unlocked and paid-out flags are cleared so the next season
			// starts locked. The collected amount key is cleared as well.
			if( PlayerPrefs.HasKey( NYJKPT_UNLOCKED ) )
			{
				PlayerPrefs.DeleteKey( NYJKPT_UNLOCKED );
				PlayerPrefs.DeleteKey( NYJKPT_PAIDOUT );
			}
			PlayerPrefs.DeleteKey( NYJKPT_AMOUNT_COLLECTED );
			m_ballGO.SetActive( false );
			Destroy( this.gameObject );
		}
	}
	
	// Coroutine RunTimer
	private IEnumerator RunTimer( )
	{
		DateTime endTime = this.m_featureEndTime;
		DateTime startTime = this.m_featureStartTime;
		
		// In December the countdown target moves to next year's January 7. For example, on
		// December 20 it counts down about 18 days to January 7 00:00.
		if( DateTime.Now >= m_featureStartTime && DateTime.Now.Date <= new DateTime( m_featureStartTime.Year, 12, 31 ) )
		{
			endTime = new DateTime( m_featureEndTime.Year + 1, m_featureEndTime.Month, m_featureEndTime.Day );
		}
		else if( DateTime.Now <= this.m_featureEndTime && DateTime.Now >= new DateTime( this.m_featureEndTime.Year, 1, 1 ) )
		{
			// In January the range start moves back to last December 7, so the loop condition
			// holds until January 7 00:00.
			startTime = new DateTime( m_featureStartTime.Year - 1, m_featureStartTime.Month, m_featureStartTime.Day );
		}

		// Once the range is left the loop ends, and both timer texts keep their last value.
		while( DateTime.Now <= endTime && DateTime.Now >= startTime )
		{
			this.m_featureTimeRemaining = endTime - DateTime.Now;
			m_ballTimerTextGO.GetComponent<TextMesh>( ).text = D88Utils.GetTimeDurationShortAsString( this.m_featureTimeRemaining );
			m_mainPopupTimerTextGO.GetComponent<Text>( ).text = D88Utils.GetTimeDurationAsString( this.m_featureTimeRemaining );
			
			yield return new WaitForSeconds( 1 );
		}
	}

	private void AddBonusCoinsToNYJackpot( int coins, GameEventType eventType )
	{
		// The saved total is always the un-multiplied sum; VIP multipliers are applied only when
		// it is displayed or collected.
		this.m_totalCollectedCoinsAmount += coins;
		PlayerPrefs.SetInt( NYJKPT_AMOUNT_COLLECTED, this.m_totalCollectedCoinsAmount );

		m_ballGlowGO.GetComponent<Animation>( ).Play( );
		m_ballTwinkeGO.GetComponent<Animation>( ).Play( );
		
		// Number of flying coins: 15 for a jackpot, 8 for a mega win, and 4 for every other event.
		int newAmmount = 4;
		
		switch( eventType )
		{
			case GameEventType.Jackpot:		newAmmount = 15;	break;
			case GameEventType.MegaWin:		newAmmount = 8;		break;
			case GameEventType.BigWin:		newAmmount = 4;		break;
		}

		// The VIP multiplier scales only the floating "+N" text, matching what
		// ShowNewYearJackpotPopup displays for the total.
		int vipMultiplier = ( LevelManager.Instance.CurrentTier == PlayerLevelTier.TierVIP ) ? LevelManager.Instance.GetCoinsRewardMultiplierByTier( ) : 1;
		StartCoroutine( AnimateAndShowCoins( coins * vipMultiplier, newAmmount ) );
	}
	
	// Coroutine AnimateAndShowCoins
	private IEnumerator AnimateAndShowCoins( int coinAmount, int coinSteps )
	{
		// Animate
		while( coinSteps > 0 )
		{
			coinSteps --;

			// Each coin spawns 3 world units left of the ball and flies toward the ball's
			// position, one every 0.15 s, so 15 coins take about 2.25 s.
			GameObject tempCoin = Instantiate( m_ballCoinRewardCoinPrefab, m_ballGO.transform.position - Vector3.right * 3, Quaternion.identity ) as GameObject;
			tempCoin.GetComponent<BonusCoinsAnim>( ).destinationPos = m_ballGO.transform.position;
			tempCoin.GetComponent<BonusCoinsAnim>( ).speed = 2.75f;
			tempCoin.GetComponent<SpriteRenderer>( ).sortingOrder = 10;
			yield return new WaitForSeconds( 0.15f );
		}
		
		// The text is placed back on the ball and made fully opaque, because the previous
		// animation left it moved upward and transparent.
		m_ballCoinRewardTextGO.transform.localPosition = Vector3.zero;
		m_ballCoinRewardTextGO.transform.parent.gameObject.SetActive( true );
		m_ballCoinRewardTextGO.GetComponent<Text>( ).text = "+" + coinAmount.ToString( );
		
		// Store the Color
		Color tempColor = m_ballCoinRewardTextGO.GetComponent<Text>( ).color;
		m_ballCoinRewardTextGO.GetComponent<Text>( ).color = new Color( tempColor.r, tempColor.g, tempColor.b, 1.0f );
		
		yield return new WaitForSeconds( 0.65f );
		
		// The text rises 0.05 and loses 0.05 alpha per frame, so it fades out in about 20 frames
		// after the 0.65 s hold.
		while( m_ballCoinRewardTextGO.GetComponent<Text>( ).color.a > 0.0f )
		{
			m_ballCoinRewardTextGO.transform.position += Vector3.up * 0.05f;
			
			
			m_ballCoinRewardTextGO.GetComponent<Text>( ).color = m_ballCoinRewardTextGO.GetComponent<Text>( ).color - new Color( 0.0f, 0.0f, 0.0f, 0.05f );
			yield return null;
		}
		m_ballCoinRewardTextGO.transform.parent.gameObject.SetActive( false );
	}
	
	// Method OnAddBonusCoins
	private void OnAddBonusCoins( GameEventWithData eventData )
	{
		switch( eventData.eventType )
		{
		case GameEventType.Jackpot:
			// A 200,000 jackpot adds 10,000 raw coins before the promo or payout checks below.
			AddBonusCoinsToNYJackpot( (int)(eventData.winAmount * JACKPOT_WON_AMOUNT_SHARE), eventData.eventType );
			if( false == IsFeatureUnlocked )
			{
				// show the bonus unlock popup at the appropriate time
				if( GameController.Instance.CanShowNYJackpotPromo( ) )
				{
					LogAnalyticsEvent( "PromoDisplay", "Jackpot" );
					// Invoke looks the method up by its name, so renaming ShowNewYearJackpotPopup
					// breaks the delayed promo.
					Invoke( "ShowNewYearJackpotPopup", 2f );
				}
			}
			else if( false == IsFeaturePaidOut )
			{
				// The payout window runs from January 1 00:00 to January 7 00:00 of the current
				// year. A December jackpot only adds coins.
				DateTime tempStart = new DateTime( DateTime.Now.Year, 1, 1 );
				DateTime tempEnd = new DateTime( DateTime.Now.Year, 1, 7 );
				// show when he won a jackpot the first time after the unlock
				if( tempStart <= DateTime.Now && DateTime.Now <= tempEnd )
				{
					LogAnalyticsEvent( "JackpotHit", string.Empty );
					// Fires on every jackpot in the window until the collect tap sets
					// IsFeaturePaidOut.
					StartCoroutine( ShowFinalPayoutScreen( 2f ) );
				}
			}
			break;
			
		case GameEventType.MegaWin:
			AddBonusCoinsToNYJackpot( (int)(eventData.winAmount * MEGAWIN_WON_AMOUNT_SHARE), eventData.eventType );
			if( false == IsFeatureUnlocked )
			{
				// show the bonus unlock popup at the appropriate time
				if( GameController.Instance.CanShowNYJackpotPromo( ) )
				{
					LogAnalyticsEvent( "PromoDisplay", "MegaWin" );
					Invoke( "ShowNewYearJackpotPopup", 2f );
				}
			}
			break;
			
		case GameEventType.BigWin:
			AddBonusCoinsToNYJackpot( (int)(eventData.winAmount * BIGWIN_WON_AMOUNT_SHARE), eventData.eventType );
			break;
			
		// Session, invite and level-up events add their fixed amounts whatever the win amount.
		// Event types not listed are ignored.
		case GameEventType.NewSession:
			AddBonusCoinsToNYJackpot( SESSION_COIN_REWARD, eventData.eventType );
			break;
		case GameEventType.InviteSuccess:
			AddBonusCoinsToNYJackpot( INVITE_COIN_REWARD, eventData.eventType );
			break;
		case GameEventType.LevelUp:
			AddBonusCoinsToNYJackpot( LEVEL_COIN_REWARD, eventData.eventType );
			break;
		}
	}
	
	#region Ball Callbacks

	// Method OnHUDBallTap
	private void OnHUDBallTap( )
	{
		// Opens the main popup and records the tap.
		ShowNewYearJackpotPopup( );
		LogAnalyticsEvent( "HUDBallTap", "Tap" );
	}
	
	
#region Ball Utils

	// Method DisableNYBallBtn
	public void DisableNYBallBtn( bool disable )
	{
		// The ball is messaged only while it is active in the hierarchy.
		if( m_ballGO.activeInHierarchy && m_ballGO.activeSelf )
		{
			m_ballGO.SendMessage( "DisableButton", disable );
		}
	}
	
#endregion

	#endregion


	#region Main Popup Callbacks

	// Method ShowNewYearJackpotPopup
	private void ShowNewYearJackpotPopup( )
	{
		// Lets SlotGame react before the popup is shown; CloseNewYearJackpotPopup makes the
		// matching close call.
		GameController.Instance.GameRefObject.GetComponent<SlotGame>( ).OnShowNewYearJackpotPopup( );
		
		// common to all cases
		m_mainPopupUnlockBtnGO.SetActive( true );
		// Resets the two-step unlock, so reopening the popup shows the unlock button again rather
		// than a leftover confirm button.
		m_mainPopupUnlockConfirmBtnGO.SetActive( false );
		m_popupGO.SetActive( true );
		m_mainPopupGO.SetActive( true );
		m_rulesPopupGO.SetActive( false );

		// The locked VIP panel is the default, and it is swapped for the unlocked one only for VIP
		// tier players.
		m_mainPopupVIPLockedGO.SetActive( true );
		m_mainPopupVIPUnlockedGO.SetActive( false );
		if( LevelManager.Instance.CurrentTier == PlayerLevelTier.TierVIP )
		{
			m_mainPopupVIPLockedGO.SetActive( false );
			m_mainPopupVIPUnlockedGO.SetActive( true );
			m_mainPopupVIPUnlockedGO.transform.FindChild( "Text" ).GetComponent<Text>( ).text = string.Format( VIP_UNLOCKED_TEXT, LevelManager.Instance.GetCoinsRewardMultiplierByTier( ) );
		}

		// Particles and the lock overlay mirror the saved unlocked flag each time the popup opens.
		m_mainPopupParticleGO.SetActive( IsFeatureUnlocked );

		m_mainPopupLockGO.SetActive( !IsFeatureUnlocked );
		m_mainPopupLockStoreBtnGO.SetActive( false );
		
		// set counter text
		int multiplier = ( LevelManager.Instance.CurrentTier == PlayerLevelTier.TierVIP ) ? LevelManager.Instance.GetCoinsRewardMultiplierByTier( ) : 1;
		// A raw 5,000 with a multiplier of 3 shows 15,000. The saved total stays 5,000.
		m_mainPopupCounterTextGO.GetComponent<Text>( ).text = D88Utils.GetFormattedCurrency( (long)(m_totalCollectedCoinsAmount * multiplier) );
	}
	
	// Method ShowRules
	private void ShowRules( )
	{
		m_mainPopupGO.SetActive( false );
		m_rulesPopupGO.SetActive( true );
		
		// Shares are shown as percents: 0.05 becomes "5% Of Win".
		m_rulesPopupJackpotValueGO.GetComponent<Text>( ).text = string.Format( RULES_WIN_PERCENT_TEXT, JACKPOT_WON_AMOUNT_SHARE * 100 );
		m_rulesPopupMegawinValueGO.GetComponent<Text>( ).text = string.Format( RULES_WIN_PERCENT_TEXT, MEGAWIN_WON_AMOUNT_SHARE * 100 );
		m_rulesPopupBigwinValueGO.GetComponent<Text>( ).text = string.Format( RULES_WIN_PERCENT_TEXT, BIGWIN_WON_AMOUNT_SHARE * 100 );
		m_rulesPopupSessionValueGO.GetComponent<Text>( ).text = SESSION_COIN_REWARD.ToString( );
		m_rulesPopupInviteValueGO.GetComponent<Text>( ).text = INVITE_COIN_REWARD.ToString( );
		m_rulesPopupLevelUpValueGO.GetComponent<Text>( ).text = LEVEL_COIN_REWARD.ToString( );
		// The VIP line uses GetVIPTierMultiplier rather than the tier-based multiplier used for
		// the counters.
		m_rulesPopupVIPValueGO.GetComponent<Text>( ).text = "x" + LevelManager.Instance.GetVIPTierMultiplier( );
	}
	
	
	// Final Payout Popup Callbacks
	
	// Coroutine ShowFinalPayoutScreen
	private IEnumerator ShowFinalPayoutScreen( float delay )
	{
		// Called with delay 2, it waits 2.5 s, so the win popup from the jackpot can come first.
		yield return new WaitForSeconds( 0.5f + delay );
		
		AudioManager.Instance.PlaySfx( AudioManager.SfxFile.Applause_WithPopup, false );
		AudioManager.Instance.PlaySfx( AudioManager.SfxFile.Fireworks1, true );
		
		GameController.Instance.GameRefObject.GetComponent<SlotGame>( ).OnShowNewYearJackpotPopup( );
		
		Text finalPayOutText = m_finalPayoutScreenFinalWinningValueGO.GetComponent<Text>( );
		// The final value starts at "0" and is filled in only after the staggered reveals below.
		finalPayOutText.text = "0";
		
		m_popupGO.SetActive( true );
		
		// common to all cases
		m_mainPopupGO.SetActive( false );
		m_rulesPopupGO.SetActive( false );
		
		m_finalPayoutScreenGO.SetActive( true );
		
		yield return new WaitForSeconds( 0.3f );
		
		// The first line shows the raw total collected.
		m_finalPayoutScreenWinnningValueGO.GetComponent<Text>( ).text = D88Utils.GetFormattedCurrency( (long)m_totalCollectedCoinsAmount );
		m_finalPayoutScreenWinnningValueGO.transform.parent.gameObject.GetComponent<Animation>( ).Play( );

		yield return new WaitForSeconds( 0.3f );

		// For a raw 5,000 this shows 45,000 for VIP and 0 otherwise.
		m_finalPayoutScreenVIPBonusValueGO.GetComponent<Text>( ).text = D88Utils.GetFormattedCurrency( (long)(m_totalCollectedCoinsAmount * ( ( LevelManager.Instance.CurrentTier == PlayerLevelTier.TierVIP ) ? 9 : 0 )) );// Since we already add 1x coins, therefore the remaining have to be added seperatedly
		m_finalPayoutScreenVIPBonusValueGO.transform.parent.gameObject.GetComponent<Animation>( ).Play( );

		yield return new WaitForSeconds( 0.3f );

		m_finalPayoutScreenFinalWinningValueGO.transform.parent.gameObject.GetComponent<Animation>( ).Play( );

		yield return new WaitForSeconds( 0.3f );

		// Update final payout counter
		m_finalPayoutScreenWinnningValueGO.transform.parent.localScale = Vector3.one;
		m_finalPayoutScreenVIPBonusValueGO.transform.parent.localScale = Vector3.one;
		m_finalPayoutScreenFinalWinningValueGO.transform.parent.localScale = Vector3.one;


		
		// The final text is stepped up every 0.1 s, more steps for VIP, and the exact figure is
		// written after the loop.
		int maxSteps = ( LevelManager.Instance.CurrentTier == PlayerLevelTier.TierVIP ) ? 10 : 1;
		int steps = 0;
		float stepCoinAmount = m_totalCollectedCoinsAmount / ( LevelManager.Instance.CurrentTier == PlayerLevelTier.TierVIP ? 10 : 1 ) / maxSteps;
		while( steps <= maxSteps )
		{
			steps ++;
			finalPayOutText.text = D88Utils.GetFormattedCurrency( stepCoinAmount * steps );
			yield return new WaitForSeconds( 0.1f );
		}

		// VIP shows the raw total times 10, and others see the raw total.
		finalPayOutText.text = D88Utils.GetFormattedCurrency( (long)(m_totalCollectedCoinsAmount * ( LevelManager.Instance.CurrentTier == PlayerLevelTier.TierVIP ? 10 : 1 ) ) );
	}

	// Method OnFinalPayoutCollectTap
	private void OnFinalPayoutCollectTap( )
	{
		// Guards against a double credit when collect is tapped more than once.
		if( IsFeaturePaidOut )
			return;
		// The flag is saved before the coins are credited, so the payout cannot be granted twice.
		IsFeaturePaidOut = true;

		// Multiplies only the in-memory total; the PlayerPrefs key still holds the raw sum.
		m_totalCollectedCoinsAmount = m_totalCollectedCoinsAmount * ( LevelManager.Instance.CurrentTier == PlayerLevelTier.TierVIP ? LevelManager.Instance.GetCoinsRewardMultiplierByTier( ) : 1 );

		GameSaveManager.Instance.TotalCoins += (int)m_totalCollectedCoinsAmount;
		GameController.Instance.GameRefObject.SendMessage( "UpdateTotalCoinsTextWithAnimation", m_totalCollectedCoinsAmount );
		
		if( null != GPServicesManager.Instance )
		{
			// The credited amount is reported to Play Games as an unsigned count.
			GPServicesManager.Instance.IncrementEvent( GPServicesManager.GPGSEvent.FreeCoinsEarned, (uint)m_totalCollectedCoinsAmount );
		}

		// Ten reward coins at 0.1 s apart, then the popup closes.
		StartCoroutine( ShowRewardPointsAndClose( 10 ) );
		LogAnalyticsEvent( "JackpotCollected", string.Empty );
	}
	
	// Coroutine ShowRewardPointsAndClose
	private IEnumerator ShowRewardPointsAndClose( int steps )
	{
		int tempStep = steps;
		while( tempStep > 0 )
		{
			tempStep --;
			// Each reward coin spawns at the payout screen's position and is set to the coin
			// image.
			GameObject tempRewardGO = Instantiate( m_rewardCoinGO, m_finalPayoutScreenGO.transform.position, Quaternion.identity ) as GameObject;
			tempRewardGO.GetComponent<AnimationRewardBehaviour>( ).UseImage( AnimationRewardBehaviour.ItemType.Coin );
			yield return new WaitForSeconds( 0.1f );
		}
		CloseNewYearJackpotPopup( );
		// With IsFeaturePaidOut now set, either branch of CheckAndInitiate hides the ball and
		// destroys this object.
		CheckAndInitiate( );
	}

	// Method OnFinalScreenShareBtnTap
	private void OnFinalScreenShareBtnTap( )
	{
		// The coroutine is started by its name, so the name-based StopCoroutine can stop it;
		// repeated taps restart one share instead of stacking several.
		StopCoroutine( "TakeScreenshotAndInitiateShare" );
		StartCoroutine( "TakeScreenshotAndInitiateShare" );
	}

	// Coroutine TakeScreenshotAndInitiateShare
	private IEnumerator TakeScreenshotAndInitiateShare( )
	{
		// The capture finishes later, so the file is polled for below before it is shared.
		GameController.Instance.GameRefObject.GetComponent<SlotGame>( ).CaptureScreenShot( 0f );

		string path = D88Utils.GetScreenshotPersistentDataPath( );
		// Checks every 0.1 s for as long as the screenshot file is missing at the persistent path.
		while( false == File.Exists( path ) )
		{
			yield return new WaitForSeconds( 0.1f );
		}

		ObsatixLogger.Log( "CaptureScreenShot :: " + path );

		if( null != BranchManager.Instance )
		{
			// Branch sharing is skipped when its manager is absent; the analytics below are still
			// logged.
			BranchManager.Instance.ShareLink( "Share-NYJackpot", false, false,
			                                 "Checkout My New Year Jackpot Ball!",
			                                 "Like & Share my New Year Jackpot Ball in Carnival Slots! Download too for a chance to win $5M Coins!",
			                                 path );
		}

		// This logs under its own Flurry event name rather than going through LogAnalyticsEvent.
		string flurryEventName = "Share Btn Click";
		Dictionary<string, string> flurryEventParams = new Dictionary<string, string>();
		flurryEventParams.Add( "Placement", "NYJackpot" );
		Flurry.logEvent( flurryEventName, flurryEventParams );

		if( null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics )
		{
			GAManager.Instance.m_googleAnalytics.LogEvent( new EventHitBuilder( )
			                                              .SetEventCategory( "Share" )
			                                              .SetEventAction( "Share Btn Click" )
			                                              .SetEventLabel( "NYJackpotShare" ) );
		}
	}

	
	#endregion
	
	
	#region Rules Popup Callbacks
	
	// Method OnRulesBackBtnTap
	private void OnRulesBackBtnTap( )
	{
		// Returns from the rules view to the main popup without rebuilding the main popup's
		// contents.
		m_mainPopupGO.SetActive( true );
		m_rulesPopupGO.SetActive( false );
	}
	
	#endregion


	#region Close Popup Callbacks

	// Method OnCloseNewYearJackpotPopupBtn
	private void OnCloseNewYearJackpotPopupBtn( )
	{
		CloseNewYearJackpotPopup( );
		// Only a dismissal while still locked is reported to GameController.NYJackpotPromoLater.
		if( false == IsFeatureUnlocked )
		{
			GameController.Instance.NYJackpotPromoLater( );
		}
	}
	
	// Method CloseNewYearJackpotPopup
	public void CloseNewYearJackpotPopup( )
	{
		// Hides the whole popup container and tells SlotGame; used by the close button, store
		// button and payout flow.
		m_popupGO.SetActive( false );
		GameController.Instance.GameRefObject.GetComponent<SlotGame>( ).OnCloseNewYearJackpotPopup( );
	}
	
	#endregion

	#region Unlock Callbacks

	// Method OnUnlockFeatureBtnTap
	private void OnUnlockFeatureBtnTap( )
	{
		// ask for price to unlock
		if( GameSaveManager.Instance.TotalCandy >= UNLOCK_PRICE )
		{
			// purchase feature
			m_mainPopupUnlockBtnGO.SetActive( false );
			// With 200 or more candy, the unlock button is swapped for a confirm button, and no
			// candy is taken yet. With 199 the store branch runs.
			m_mainPopupUnlockConfirmBtnGO.SetActive( true );
			LogAnalyticsEvent( "UnlockBtnPressed", "SufficientBalance" );
		}
		else
		{
			// show store with blinking store symbol
			m_mainPopupLockStoreBtnGO.SetActive( true );
			// A name-based stop and start, so repeated taps give one blink sequence.
			StopCoroutine( "ShowAndBlinkStoreBtn" );
			StartCoroutine( "ShowAndBlinkStoreBtn" );
			Toast.GetInstance.ShowToast( "Not Enough Candy! Visit Store...", 1.0f, 2.0f, 2.0f );
			LogAnalyticsEvent( "UnlockBtnPressed", "OOC" );
		}
	}
	
	// Method OnPurchaseFeatureBtnTap
	private void OnPurchaseFeatureBtnTap( )
	{
		// The candy is deducted first, then the HUD candy counter is updated with the price.
		GameSaveManager.Instance.TotalCandy -= UNLOCK_PRICE;
		GameController.Instance.GameRefObject.SendMessage( "UpdateTotalCandyTextWithAnimation", UNLOCK_PRICE );
		
		if( null != GPServicesManager.Instance )
		{
			GPServicesManager.Instance.IncrementEvent( GPServicesManager.GPGSEvent.CandySpent, (uint)UNLOCK_PRICE );
		}

		m_mainPopupLockGO.SetActive( false );
				
		// The unlocked flag is saved; the lock sign on the ball and the popup lock overlay are
		// hidden to match.
		IsFeatureUnlocked = true;
		m_ballLockSignGO.SetActive( false );
		
		m_mainPopupParticleGO.SetActive( true );
		AudioManager.Instance.PlaySfx( AudioManager.SfxFile.Applause_WithPopup, true );
		LogAnalyticsEvent( "FeaturePurchased", "FeaturePurchased" );
	}

	#endregion
	
	#region VIP Callbacks
	
	// Method OnBecomeVIPButtonTap
	private void OnBecomeVIPButtonTap( )
	{
		// The rotator stays visible until OnVIPTierPurchased reports a result.
		m_mainPopupVIPLockedRotatorGO.SetActive( true );
		if (ConfigManager.Instance.IsVIPSaleOn ())
			StoreManager.Instance.Purchase(ConfigManager.Instance.GetVIPSaleInfoBanner().iapItemId);
		else
			StoreManager.Instance.Purchase(IAPItems.VIPTier );
		// Subscribed after the purchase call; the handler removes itself when the result arrives.
		StoreManager.Instance.OnVIPTierPurchased += OnVIPTierPurchased;
		LogAnalyticsEvent( "VIPBtnPress", "VIPBtnPress" );
	}

	// Method OnVIPTierPurchased
	public void OnVIPTierPurchased( bool success )
	{
		// Unsubscribes first, so each button tap receives one result.
		StoreManager.Instance.OnVIPTierPurchased -= OnVIPTierPurchased;
		if( success == true )
		{
			m_mainPopupVIPLockedGO.SetActive( false );
			m_mainPopupVIPUnlockedGO.SetActive( true );
		}
		m_mainPopupVIPLockedRotatorGO.SetActive( false );
		LogAnalyticsEvent( "VIPPurchased", success.ToString() );
	}
	
	#endregion
	
	#region Store Callbacks

	// Method ShowAndBlinkStoreBtn
	private IEnumerator ShowAndBlinkStoreBtn( )
	{
		// Three rounds of three blinks, each blink 0.2 s hidden and 0.2 s shown, followed by a 1 s
		// pause: about 6.6 s, ending visible.
		int steps = 3;
		while( steps > 0 )
		{
			steps --;
			
			int steps2 = 3;
			while( steps2 > 0 )
			{
				steps2 --;
				m_mainPopupLockStoreBtnGO.GetComponent<SpriteRenderer>( ).enabled = false;
				yield return new WaitForSeconds( 0.2f );
				m_mainPopupLockStoreBtnGO.GetComponent<SpriteRenderer>( ).enabled = true;
				yield return new WaitForSeconds( 0.2f );
			}
				
			yield return new WaitForSeconds( 1.0f );
		}
		yield return null;
	}

	// Method OnStoreBtnClick
	private void OnStoreBtnClick( )
	{
		// Stops the blinking before the popup closes and the candy store opens.
		StopCoroutine( "ShowAndBlinkStoreBtn" );
		CloseNewYearJackpotPopup( );
		GameController.Instance.GameRefObject.GetComponent<SlotGame>( ).SwitchToCandyStore( );
		LogAnalyticsEvent( "StoreBtnPressed", "StoreBtnPressed" );
	}
	#endregion
	
	
#region Utils
	// Method LogAnalyticsEvent
	private void LogAnalyticsEvent( string strEventParamName, string strEventParamValue )
	{
		// Flurry receives one parameter, name to value, under the shared event "JackpotBall-NY".
		Dictionary<string, string> tempFlurryDictionary = new Dictionary<string, string>();
		tempFlurryDictionary.Add( strEventParamName, strEventParamValue );
		
		Flurry.logEvent( "JackpotBall-NY", tempFlurryDictionary );
		if( null != GAManager.Instance && null != GAManager.Instance.m_googleAnalytics )
		{
			// The Google Analytics action joins both strings: ("PromoDisplay", "Jackpot") becomes
			// "PromoDisplay - Jackpot".
			GAManager.Instance.m_googleAnalytics.LogEvent( new EventHitBuilder( )
			                                              .SetEventCategory( "Jackpot-Ball-Events" )
			                                              .SetEventAction( string.Format( "{0} - {1}", strEventParamName, strEventParamValue ) ) );
		}
	}
#endregion
}
