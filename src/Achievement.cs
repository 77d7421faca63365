/*
 * Tracks one achievement's target, progress, reward and unlocked state, and saves them in
 * PlayerPrefs under "Ach: " and "AchProg: " keys built from the achievement's name. The
 * constructor creates these keys or loads from them. CheckProgress copies a counter into the
 * progress of a locked statistic achievement. When progress reaches the target, UnlockAchievement
 * pays the reward, queues a popup and reports to analytics.
 */
using UnityEngine;


public class Achievement : MonoBehaviour
{
	public enum UnlockType {Trigger, Statistic};
	public enum UnlockCriteria {PlayerLevel, CargoDrops, ZombieTags, CoinWins, FlagWins, CoinBest, FlagBest, ZombieWins, SurvivorWins, NA};

	private string mName;
	private string mDescription;
	private int mTarget;
	private int mProgress;
	private int mReward;
	private bool mUnlocked;

	public UnlockType mUnlockType;
	public UnlockCriteria mUnlockCriteria;

	/// <summary>
	/// The name must be unique because it builds the save keys. Saved state overrides the defaults,
	/// so changing a target later keeps the stored progress. Example: on first run for "Level 10",
	/// "Ach: Level 10" is missing, so it is written as "false" and progress starts at 0.
	/// </summary>
	public Achievement (string name, string description, int target, int reward, UnlockType unlockType, UnlockCriteria unlockCriteria = UnlockCriteria.NA)
	{
		mName = name;
		mDescription = description;
		mTarget = target;
		mReward = reward;
		mUnlockType = unlockType;
		mUnlockCriteria = unlockCriteria;

		if (!PlayerPrefs.HasKey ("Ach: " + mName)) {
			PlayerPrefs.SetString ("Ach: " + mName, "false");
			PlayerPrefs.SetInt ("AchProg: " + mName, 0);
			mProgress = 0;
			mUnlocked = false;
		} else {//load values
			mProgress = PlayerPrefs.GetInt ("AchProg: " + mName);
			
			// Any stored value other than "false" counts as unlocked.
			if (PlayerPrefs.GetString ("Ach: " + mName) == "false") {
				mUnlocked = false;
			} else {
				mUnlocked = true;
			}
		}
	}
	
	public string Name{get {return mName;}}
	public string Description{get {return mDescription;}}
	public int Target{get {return mTarget;}}
	public int Progress{get {return mProgress;}}
	public int Reward{get {return mReward;}}
	public bool Unlocked{get {return mUnlocked;}}
	
	/// <summary>
	/// Trigger and already-unlocked achievements return at once, and NA criteria keeps the loaded
	/// progress. Example: target 250 with BonusDropsCollected at 260 unlocks the achievement, and
	/// the shown progress becomes 250.
	/// </summary>
	public void CheckProgress () {
		if (mUnlocked) {return;}
		if (mUnlockType == UnlockType.Trigger) {return;}

		if (mUnlockCriteria == UnlockCriteria.PlayerLevel) {
			mProgress = PlayerLevel.Instance.playerLevel;
		} else if (mUnlockCriteria == UnlockCriteria.CargoDrops) {
			mProgress = PlayerPrefs.GetInt("BonusDropsCollected");
		} else if (mUnlockCriteria == UnlockCriteria.ZombieTags) {
			mProgress = PlayerPrefs.GetInt ("InfectionZombieTags");
		} else if (mUnlockCriteria == UnlockCriteria.CoinWins) {
			mProgress = PlayerPrefs.GetInt("CoinWins");
		} else if (mUnlockCriteria == UnlockCriteria.FlagWins) {
			mProgress = PlayerPrefs.GetInt("FlagWins");
		} else if (mUnlockCriteria == UnlockCriteria.CoinBest) {
			mProgress = PlayerPrefs.GetInt ("CoinBest");
		} else if (mUnlockCriteria == UnlockCriteria.FlagBest) {
			mProgress = PlayerPrefs.GetInt ("FlagBest");
		} else if (mUnlockCriteria == UnlockCriteria.ZombieWins) {
			mProgress = PlayerPrefs.GetInt ("InfectionZombieWins");
		} else if (mUnlockCriteria == UnlockCriteria.SurvivorWins) {
			mProgress = PlayerPrefs.GetInt ("InfectionSurvivorWins");
		}

		if (mProgress >= mTarget) {
			UnlockAchievement ();
			return;
		}

		// Progress is saved here only while it is below the target.
		PlayerPrefs.SetInt ("AchProg: " + mName, mProgress);
	}

	/// <summary>
	/// Has no guard against running twice, so callers check Unlocked first, or the reward would be
	/// deposited again.
	/// </summary>
	public void UnlockAchievement () {
		PlayerPrefs.SetString ("Ach: " + mName, "true");
		PlayerPrefs.SetInt ("AchProg: " + mName, mTarget);
		CurrencyManager.Instance.Deposit (mReward);
		mProgress = mTarget;
		mUnlocked = true;
		AchievementPopupManager.Instance.QueueNewAchievement (this);
		AnalyticsTracker.Instance.UnlockedAchievement (mName);
	}
}
