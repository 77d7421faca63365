/*
 * Stores the player's level and experience in PlayerPrefs and builds a table of per-level
 * experience caps in Start. GiveEXP adds experience, levels up as many times as the total covers
 * and keeps the remainder, while RefreshMenu draws the labels and sliders from the same table.
 */
using UnityEngine;

public class PlayerLevel : MonoBehaviour {
	public static PlayerLevel Instance;

	public int playerLevel = 1;
	/// <summary>
	/// Also the length of levelEXPCap, so the index playerLevel - 1 stays in range for levels 1 to
	/// 200.
	/// </summary>
	private int maxLevel = 200;

	public int playerEXP;
	private int[] levelEXPCap;

	private int level1EXPCap = 10;

	public UILabel playerLevelLabel;
	public UILabel playerEXPLabel;
	public UISlider expSlider;
	
	public UILabel playerLevelLandingLabel;
	public UISlider expLandingSlider;

	// Use this for initialization
	void Start () {
		Instance = this;

		if (!PlayerPrefs.HasKey("PlayerLevel")) {
			PlayerPrefs.SetInt("PlayerLevel", 1);
		}
		if (!PlayerPrefs.HasKey("PlayerEXP")) {
			PlayerPrefs.SetInt("PlayerEXP", 0);
		}

		playerLevel = PlayerPrefs.GetInt("PlayerLevel");
		playerEXP = PlayerPrefs.GetInt("PlayerEXP");

		levelEXPCap = new int[maxLevel];

		// Level 1 needs 10, level 2 needs 15, and each later level needs 10 more than the last.
		// For example, level 3 needs 25 and level 200 needs 15 + 198 × 10 = 1995.
		for (int i = 0; i < maxLevel; i++) {
			if (i == 0) {
				levelEXPCap[i] = level1EXPCap;
			} else if (i == 1) {
				levelEXPCap[i] = 15;
			} else {
				levelEXPCap[i] = levelEXPCap[i-1] + 10;
			}
		}
	}

	public void RefreshMenu() {
		float expValue = playerEXP;
		// Converting to float lets the slider get a fraction. For example, 12 exp toward a cap of
		// 25 gives 0.48.
		float expCap = levelEXPCap[playerLevel - 1];
			
		playerLevelLabel.text = "Level: " + playerLevel;
		playerLevelLandingLabel.text = "Level: " + playerLevel;
		playerEXPLabel.text = "exp: " + playerEXP + "/" + levelEXPCap[playerLevel - 1];
		expSlider.value = expValue/expCap;
		expLandingSlider.value = expValue/expCap;
		
		// Level 200 = Max Level
		if (playerLevel == maxLevel) {
			playerEXPLabel.text = "exp: max";
			expSlider.value = 1.0f;
			expLandingSlider.value = 1.0f;
		}
	}

	public void GiveEXP(int exp) {
		if (playerLevel == maxLevel) {
			return;
		}

		playerEXP += exp;

		// One award can give several levels. For example, at level 1 with 0 exp, an award of 30
		// spends 10 to reach level 2 and 15 to reach level 3, leaving 5. The loop stops at level
		// 200, because LevelUp clears exp to 0 there.
		while (playerEXP >= levelEXPCap[playerLevel - 1]) {
			playerEXP -= levelEXPCap[playerLevel - 1];
			LevelUp ();
		}

		// Save
		PlayerPrefs.SetInt ("PlayerEXP", playerEXP);
		RefreshMenu();
	}

	void LevelUp () {
		playerLevel += 1;
		PlayerPrefs.SetInt("PlayerLevel", playerLevel);

		if (playerLevel == maxLevel) {
			playerEXP = 0;
		}

		AchievementTriggerManager.Instance.LevelUp();
	}
}
