/*
 * Keeps one persistent instance holding a queue keyed by achievement name, with at most one popup
 * on screen. QueueNewAchievement adds an entry and tries to play. PopupComplete clears the playing
 * flag and removes the finished entry, which starts the next one.
 */
using UnityEngine;
using System.Collections.Generic;

//Shows a popup for each achievement unlocked, one at a time

public class AchievementPopupManager : MonoBehaviour{
	public static AchievementPopupManager Instance;
	public Object PopupAnimation;
	public GameObject UIParent;

	/// <summary>
	/// Keyed by name, so queueing a name that is already waiting makes Add throw.
	/// </summary>
	private Dictionary<string, Achievement> AchievementQueue = new Dictionary<string, Achievement>();
	private bool PopupPlaying;
	private float menuTop = 280f;
	private float inGameTop = 250f;

	/// <summary>
	/// A second copy destroys itself, so the first instance persists across scene loads. The queue
	/// is empty here, so PlayPopup returns immediately.
	/// </summary>
	private void Awake () {
		PopupPlaying = false;
		PlayPopup ();
		if (Instance) {
			DestroyImmediate (this.gameObject);
		} else {
			Instance = this;
			DontDestroyOnLoad (this.gameObject);
		}
	}

	public void PlayPopup () {
		if (PopupPlaying) return;
		if (AchievementQueue == null) return;
		if (AchievementQueue.Count == 0) return;
		// Without the premium version, popups wait while the results screen is shown. The queue is
		// kept until a later queue or completion calls PlayPopup again.
		if( !ControlScript.Instance.unlockedPremiumVersion && AchievementTriggerManager.Instance.ResultsScreen ) return;
		if (!UIParent) {
			ResetUIParent ();
		}
		// Only the first entry is used; the method returns after starting one popup.
		foreach( KeyValuePair<string, Achievement> ach in AchievementQueue ) {
			if (ach.Value.Name == null) {
				AchievementQueue.Remove (ach.Value.gameObject.name);
				return;
			}
			float top = 0f;
			GameObject go = (GameObject) Instantiate (PopupAnimation);
			AchievementPopupAnimation script = go.GetComponent<AchievementPopupAnimation>();
			script.SetupPopupInfo (ach.Value.Name, ach.Value.Description, ach.Value.Reward.ToString());
			go.transform.parent = UIParent.transform;
			go.transform.localScale = new Vector3 (1, 1, 1);
			// Vertical position is 280 while the main menu's FlatUI is active, otherwise 250
			// in-game.
			if (RandomMatchmaker.Instance.FlatUI.gameObject.activeSelf) {//if in main menu
				top = menuTop;
			} else {//if we are in-game
				top = inGameTop;
			}
			go.transform.localPosition = new Vector3(0, top, 0);
			PopupPlaying = true;
			return;
		}
	}
	
	public void QueueNewAchievement (Achievement achievement) {
		AchievementQueue.Add (achievement.Name, achievement);
		PlayPopup();
	}

	private void RemoveQueueAchievement (string achievementName) {
		AchievementQueue.Remove (achievementName);
		PlayPopup();
	}

	public void PopupComplete (string achievementName) {
		PopupPlaying = false;
		RemoveQueueAchievement (achievementName);
	}

	public void ResetUIParent () {
		UIParent = GameObject.FindGameObjectWithTag("AchievementUI");
	}
}
