/*
 * Game-wide constants: the enums shared by the game's scripts, string keys for ExLocalization,
 * log tags, AI nick names, Elo grade limits, effect loading and the game speed.
 */
using UnityEngine;

public class Const {

	private static Const m_inst = null;
	public static Const Inst {
		get {
			if (m_inst == null) m_inst = new Const();
			return m_inst;
		}
	}

	// Skill kinds; the CSV column skillType holds these values.
	public enum SkillType {
		None, MultiShot, GuardBlock, Shrink, DoubleBall, CreateItemLineUD, CreateItemLineLR,
		ClaymoreBall, IronBall, Blade, MineSoldier, Berserker, DestroyLineUD, RPG, EnhancePower, DestroyLineLR, UFO,
		TimeTraveller, Wave, JumpBall, TapBlock, Aligner, PoisonFog, Electric, BlackOut, Mirror, SkillLock, PlusBall,
		ComboBomb, ComboSideAttack, CopySkill, DemolitionMan, Vortex, Drill, GrenadeLaunch, Beyond, Angry,
		CreateItemPowerBooster, Gravity, Grinder
	}

	public enum EffectType { SkillIronBallBomb, SkillBeyondFlash, SkillBladeAttack }
	public enum SoundType { SkillIronBallBomb, SkillIronBallShot, SkillBeyond, SkillBladeCut, SkillUfo, MainFrameSlide }

	// GamePlay01 must stay 0: PagePVP tests (int)tutorialStep == 0 for the first tutorial game.
	public enum TutorialStep {
		GamePlay01 = 0, LobbyRewardWait01, LobbyRewardOk_NoticeMoveSkill, LobbyRewardOk_MoveSkill,
		LobbySkillLevelUp, LobbySkillLevelUpOk_MoveTutorial, GamePlay02, LobbyRewardWait02, Complete
	}

	public enum InvenSkillStatus { NoPurchased, LevelMaxAndEquip, LevelUpAndEquip, LevelMaxAndUnequip, LevelUpAndUnequip }
	public enum StageInfoStatus { Locked, Open, Clear }

	// Logged as action code 50 + value (coin) and 80 + value (cash); tags are indexed by value.
	public enum LogCoin { GetShowAd, GetReward, GetAttend, GetQuest, UseSkillPack, UseSkillLevelUp, UseNickName }
	public enum LogCash { GetPurchase, GetReward, GetAttend, GetQuest, UseSkillPack, UseSkillLevelUp, UseNickName }
	public static string[] LogCoinTag = { "coin_showad", "coin_reward", "coin_attend", "coin_quest", "coin_skillpack", "coin_skilllevelup", "coin_nickname" };
	public static string[] LogCashTag = { "cash_purchase", "cash_reward", "cash_attend", "cash_quest", "cash_skillpack", "cash_skilllevelup", "cash_nickname" };

	public enum AchievementType { Coin }
	public enum EloGrade { Bronze, Silver, Gold, Diamond, Platinum, Master }
	public enum QuestType { ShowAd, SkillCardGet }
	// Item categories as the server sends them in the item's "category" attribute.
	public enum ItemCategory { Cash = 0, Coin = 1, Skill = 2, PremiumPack = 3, Package = 4, CardPack = 5 }
	public enum SkillPackType { Normal, Premium }

	// Highest Elo number of each grade, by EloGrade value.
	private static int[] EloGradeMax = { 1300, 1500, 1700, 1900, 2100, 3000 };

	// Debug start of the tutorial at a given step (UserData.Load).
	public bool testTutorial = false;
	public TutorialStep tutorialStartStep = TutorialStep.GamePlay01;

	// Game speed applied to Time.timeScale when a shot starts.
	public float gameSpeed = 1f;

	public static string StringKey(int n) {
		return "Str" + n;
	}

	// Tutorial AI names are strings 1000 and 1001, the PVPAI seat names 1002 to 1004.
	public string GetTutorialAINickName(int idx) {
		return ExLocalization.Instance.GetString(StringKey(1000 + idx));
	}

	public string GetAINickName(int idx) {
		return ExLocalization.Instance.GetString(StringKey(1002 + idx));
	}

	public int GetEloGradeMax(EloGrade grade) {
		return EloGradeMax[(int)grade];
	}

	public void UpdateTimeScale() {
		Time.timeScale = gameSpeed;
	}

	/// <summary>
	/// Creates the effect under parent, switched off, with its render queue set in front of depth.
	/// </summary>
	public void LoadEffect(EffectType type, GameObject parent, GameObject depth, out EffectParticle effect) {
		GameObject go = new GameObject("Effect_" + type);
		go.SetActive(false);
		go.transform.SetParent(parent.transform);
		effect = go.AddComponent<EffectParticle>();
		RenderQueueModifier renderQ = go.AddComponent<RenderQueueModifier>();
		renderQ.target = depth;
		renderQ.type = RenderQueueModifier.renderType.front;
	}
}
