// The daily bonus prefabs that SlotGame and DailyBonus load from Resources, described for the engine
// stand-in: "DailyBonusPrefabs/PrefabDailyBonusUI" (and its late-December twin "PrefabDailyBonusUIXMAS"):
// DailyBonus with the rewards of each day, its three jars, the bar slots, the reward area and the collect
// popup; "DailyBonusPrefabs/PrefabBlueBar" and "PrefabGrayBar": one day's BounusBar. Objects are named
// after the inspector field that holds them; art is left blank.
using UnityEngine;

public static partial class Scenes
{
	const int DailyBonusDays = 7, DailyBonusBarSlots = 7;

	static partial void RegisterDailyBonusPrefabs()
	{
		StandIn.RegisterPrefab("DailyBonusPrefabs/PrefabDailyBonusUI", () => BuildDailyBonusUI("PrefabDailyBonusUI"));
		StandIn.RegisterPrefab("DailyBonusPrefabs/PrefabDailyBonusUIXMAS", () => BuildDailyBonusUI("PrefabDailyBonusUIXMAS"));
		StandIn.RegisterPrefab("DailyBonusPrefabs/PrefabBlueBar", () => BuildDailyBonusBar("PrefabBlueBar", true));
		StandIn.RegisterPrefab("DailyBonusPrefabs/PrefabGrayBar", () => BuildDailyBonusBar("PrefabGrayBar", false));
	}

	// Day d's jar rewards; the first is the day's maximum (shown on its bar)
	static DailyBonus.DailyReward[] DailyBonusRewards()
	{
		var days = new DailyBonus.DailyReward[DailyBonusDays];
		for (int d = 1; d <= DailyBonusDays; d++)
		{
			days[d - 1] = new DailyBonus.DailyReward
			{
				rewards = new[]
				{
					new DailyBonus.Reward { Coins = 2000 * d, Candy = 2 * d },
					new DailyBonus.Reward { Coins = 1000 * d },
					new DailyBonus.Reward { FreeSpins = 5, Candy = d },
				}
			};
		}
		return days;
	}

	static GameObject BuildDailyBonusUI(string name)
	{
		GameObject root = new GameObject(name);
		DailyBonus db = root.AddComponent<DailyBonus>();
		db.m_dayRewards = DailyBonusRewards();
		SlotText("Title", root, "DAILY BONUS");
		db.US_flag = SlotGo("US_flag", root, false);
		db.cake = SlotGo("cake", root, false);
		db.m_skipBtn = SlotBtn("m_skipBtn", root, "SKIP", root, "onSkipClicked").gameObject;

		// The jars, each at its place holder once DailyBonus shuffles them
		db.m_jars = new GameObject[db.m_numJars];
		db.m_jarPlaceHolders = new GameObject[db.m_numJars];
		for (int i = 0; i < db.m_numJars; i++)
		{
			db.m_jarPlaceHolders[i] = SlotGo("m_jarPlaceHolders" + i, root);
			db.m_jarPlaceHolders[i].transform.position = new Vector3(3f * (i - 1), 1f, 0f);
			GameObject jarGO = SlotBtn("Jar" + (i + 1), root, "", root, "OnJar" + (i + 1) + "Clicked").gameObject;
			Jar jar = jarGO.AddComponent<Jar>();
			jar.m_winGlowGO = SlotGo("m_winGlowGO", jarGO, false);
			jar.m_rewardStringGO = DailyBonusRewardString("m_rewardStringGO", jarGO, false);
			jarGO.SetActive(false);
			db.m_jars[i] = jarGO;
		}

		// The bar slots, one a day of the window
		db.m_bonusBars = SlotGo("m_bonusBars", root);
		db.m_bonusBarPositions = new Transform[DailyBonusBarSlots];
		for (int i = 0; i < DailyBonusBarSlots; i++)
		{
			db.m_bonusBarPositions[i] = SlotGo("m_bonusBarPositions" + i, root).transform;
			db.m_bonusBarPositions[i].position = new Vector3(0f, 3f - i, 0f);
		}

		// The reward area: a tapped bar's reward, with one or two amounts
		db.m_rewardAreaTitleGO = SlotText("m_rewardAreaTitleGO", root).gameObject;
		GameObject single = db.m_rewardAreaSingleRewardGO = SlotGo("m_rewardAreaSingleRewardGO", root);
		db.m_rewardAreaSingleRewarAmountGO = SlotText("m_rewardAreaSingleRewarAmountGO", single).gameObject;
		db.m_rewardAreaSingleRewardCoinImgGo = SlotGo("m_rewardAreaSingleRewardCoinImgGo", single, false);
		db.m_rewardAreaSingleRewardCandyImgGo = SlotGo("m_rewardAreaSingleRewardCandyImgGo", single, false);
		db.m_rewardAreaSingleRewardFSImgGo = SlotGo("m_rewardAreaSingleRewardFSImgGo", single, false);
		GameObject dbl = db.m_rewardAreaDoubleRewardGO = SlotGo("m_rewardAreaDoubleRewardGO", root, false);
		db.m_rewardAreaDoubleRewardAmount1GO = SlotText("m_rewardAreaDoubleRewardAmount1GO", dbl).gameObject;
		db.m_rewardAreaDoubleRewardAmount2GO = SlotText("m_rewardAreaDoubleRewardAmount2GO", dbl).gameObject;
		db.m_rewardAreaDoubleRewardAmountImgPos1GO = SlotGo("m_rewardAreaDoubleRewardAmountImgPos1GO", dbl);
		db.m_rewardAreaDoubleRewardAmountImgPos2GO = SlotGo("m_rewardAreaDoubleRewardAmountImgPos2GO", dbl);
		db.m_rewardAreaDoubleRewardCoinImgGo = SlotGo("m_rewardAreaDoubleRewardCoinImgGo", dbl, false);
		db.m_rewardAreaDoubleRewardCandyImgGo = SlotGo("m_rewardAreaDoubleRewardCandyImgGo", dbl, false);
		db.m_rewardAreaDoubleRewardFSImgGo = SlotGo("m_rewardAreaDoubleRewardFSImgGo", dbl, false);
		db.m_rewardAreaVIPBtnGo = SlotBtn("m_rewardAreaVIPBtnGo", root, "GO VIP", root, "OnVIPBtnClick", "RewardArea").gameObject;
		db.m_rewardAreaVIPFootNoteGo = SlotText("m_rewardAreaVIPFootNoteGo", root, "VIP BONUS INCLUDED", false).gameObject;

		// The collect popup: day, VIP and sign-in bonus, the total and the collect button
		GameObject popup = db.m_collectPopupGO = SlotGo("m_collectPopupGO", root, false);
		db.m_collectPopupHeaderDaytextGO = SlotText("m_collectPopupHeaderDaytextGO", popup).gameObject;
		db.m_collectPopupDayAreaGO = DailyBonusArea("m_collectPopupDayAreaGO", popup, "DAY BONUS");
		db.m_collectPopupDayBonusDaytextGO = SlotText("m_collectPopupDayBonusDaytextGO", db.m_collectPopupDayAreaGO).gameObject;
		db.m_collectPopupVIPAreaGO = DailyBonusArea("m_collectPopupVIPAreaGO", popup, "VIP BONUS");
		SlotBtn("VIPBtn", db.m_collectPopupVIPAreaGO, "GO VIP", root, "OnVIPBtnClick", "CollectPopup");
		db.m_collectPopupSignInAreaGO = SlotGo("m_collectPopupSignInAreaGO", popup, false);
		SlotText("Label", db.m_collectPopupSignInAreaGO, "SIGN-IN BONUS");
		db.m_collectPopupSignInAmountGO = SlotText("m_collectPopupSignInAmountGO", db.m_collectPopupSignInAreaGO).gameObject;
		SlotText("FootNote", db.m_collectPopupSignInAreaGO, "Sign in to get a bonus every day");
		db.m_collectPopupTotalAreaGO = DailyBonusArea("m_collectPopupTotalAreaGO", popup, "TOTAL");
		db.m_collectPopupTotalAreaGO.SetActive(true);
		GameObject collect = db.m_collectButton = SlotBtn("m_collectButton", popup, "COLLECT", root, "OnCollect").gameObject;
		Animation anim = collect.AddComponent<Animation>();
		anim.AddClip(new AnimationClip { name = db.m_collectButtonPopAnim }, db.m_collectButtonPopAnim);
		anim.AddClip(new AnimationClip { name = db.m_collectButtonWobbleAnim }, db.m_collectButtonWobbleAnim);
		collect.SetActive(false);
		return root;
	}

	// A popup area as DailyBonus.SetRewardValue reads it: AmountArea/{SingleReward,DoubleReward}
	static GameObject DailyBonusArea(string name, GameObject parent, string label)
	{
		GameObject area = SlotGo(name, parent, false);
		SlotText("Label", area, label);
		GameObject amount = SlotGo("AmountArea", area);
		foreach (string layout in new[] { "SingleReward", "DoubleReward" })
		{
			GameObject r = SlotGo(layout, amount, false);
			SlotText("RewardCoinText", r);
			if (layout == "DoubleReward") SlotText("RewardFSText", r);
			SlotGo("CoinImg", r, false);
			SlotGo("CandyImg", r, false);
			SlotGo("FSImg", r, false);
		}
		return area;
	}

	// A RewardString with its two amounts
	static GameObject DailyBonusRewardString(string name, GameObject parent, bool active)
	{
		GameObject go = SlotGo(name, parent, active);
		RewardString rs = go.AddComponent<RewardString>();
		rs.m_rewardString1 = SlotText("m_rewardString1", go);
		rs.m_rewardString2 = SlotText("m_rewardString2", go);
		rs.m_rewardSpriteRenderer1 = SlotGo("m_rewardSpriteRenderer1", go).AddComponent<SpriteRenderer>();
		rs.m_rewardSpriteRenderer2 = SlotGo("m_rewardSpriteRenderer2", go).AddComponent<SpriteRenderer>();
		rs.m_CoinsSprite = SlotSprite("coins");
		rs.m_FreeSpinsSprite = SlotSprite("free_spins");
		rs.m_CandySprite = SlotSprite("candy");
		return go;
	}

	// One day's bar: its day number, selection glow and the tap that shows its reward
	static GameObject BuildDailyBonusBar(string name, bool blue)
	{
		GameObject root = SlotBtn(name, null, "", null, "OnBarClick").gameObject;
		root.GetComponent<Button>().m_onClickGO = root;
		BounusBar bar = root.AddComponent<BounusBar>();
		bar.m_IsBlueBar = blue;
		bar.m_blueBarColor = Color.white;
		bar.m_dayText = SlotText("m_dayText", root);
		bar.m_selectedGlowGO = SlotGo("m_selectedGlowGO", root, false);
		Animation anim = root.AddComponent<Animation>();
		anim.enabled = false;
		return root;
	}
}
