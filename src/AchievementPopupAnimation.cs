/*
 * Plays one achievement popup as a phase machine stepped in FixedUpdate. The trophy fades in, the
 * slider bar stretches open, and an "unlocked" label fades in and back out. The title,
 * description, reward and coin then fade in, hold, and fade out; the bar retracts and the trophy
 * fades. Each phase first counts down timer, then steps an alpha or the slider value, then moves
 * to the next phase and sets that phase's delay. At Done it passes its title to
 * AchievementPopupManager and destroys itself.
 */
using UnityEngine;

public class AchievementPopupAnimation : MonoBehaviour {

	public UITexture Trophy;
	public UILabel AchievementUnlockedLabel, Title, Description;
	public UISlider MainSlider;
	public UITexture CoinTexture;
	public UILabel Reward;
	/// <summary>
	/// Seconds of delay left before the current phase starts animating.
	/// </summary>
	private float timer;

	private enum Phase {Trophy, Stretch, AchievementUnlocked, ShowDescription, StretchBack, FadeOut, Done};
	private Phase CurrentPhase;

	private Color tempColor = new Color ();

	private void Start () {
		CurrentPhase = Phase.Trophy;
	}

	/// <summary>
	/// Called by the manager right after instantiation. The title must equal the queue key, because
	/// PopupComplete removes the entry by Title.text.
	/// </summary>
	public void SetupPopupInfo (string title, string description, string reward) {
		Title.text = title;
		Description.text = description;
		Reward.text = reward + "\ncr";
	}

	/// <summary>
	/// Time.deltaTime inside FixedUpdate returns the fixed timestep. Fades at 1.5 per second take
	/// about 0.67 s, and slider moves at 4 per second take about 0.25 s.
	/// </summary>
	private void FixedUpdate () {
		switch (CurrentPhase) {
		case Phase.Trophy:
				if (Trophy.color.a < 1) {
					tempColor = Trophy.color;
					tempColor.a += 1.5f * Time.deltaTime;
					Trophy.color = tempColor;
				} else {
					CurrentPhase = Phase.Stretch;
					timer = 0.5f;
				}
			break;
		case Phase.Stretch:
				if (timer > 0f) {
					timer -= Time.deltaTime;
				} else if (MainSlider.value < 1) {
					MainSlider.value += 4f * Time.deltaTime;
				} else {
					CurrentPhase = Phase.AchievementUnlocked;
					timer = 0;
				}
			break;
		case Phase.AchievementUnlocked:
				if (timer > 0f) {
					timer -= Time.deltaTime;
				} else if (AchievementUnlockedLabel.alpha < 1f) {
					AchievementUnlockedLabel.alpha += 1.5f * Time.deltaTime;
				} else {
					CurrentPhase = Phase.ShowDescription;
					timer = 1.5f;
				}
			break;
		case Phase.ShowDescription:
				if (timer > 0f) {
					timer -= Time.deltaTime;
				} else if (AchievementUnlockedLabel.alpha > 0f) {
					AchievementUnlockedLabel.alpha -= 1.5f * Time.deltaTime;
				} else if (Title.alpha < 1f) {
					Title.alpha += 1.5f * Time.deltaTime;
					Description.alpha = Title.alpha;
					Reward.alpha = Title.alpha;
					tempColor = CoinTexture.color;
					tempColor.a = Title.alpha;
					CoinTexture.color = tempColor;
				} else {
					CurrentPhase = Phase.StretchBack;
					// The full text stays on screen for 4 seconds before fading.
					timer = 4f;
				}
			break;
		case Phase.StretchBack:
				if (timer > 0f) {
					timer -= Time.deltaTime;
				} else if (Title.alpha > 0) {
					Title.alpha -= 1.5f * Time.deltaTime;
					Description.alpha = Title.alpha;
					Reward.alpha = Title.alpha;
					tempColor = CoinTexture.color;
					tempColor.a = Title.alpha;
					CoinTexture.color = tempColor;
				} else if (MainSlider.value > 0) {
					MainSlider.value -= 4f * Time.deltaTime;
				} else {
					CurrentPhase = Phase.FadeOut;
					timer = 0.5f;
				}
			break;
		case Phase.FadeOut:
				if (timer > 0f) {
					timer -= Time.deltaTime;
				} else if (Trophy.color.a > 0) {
					tempColor = Trophy.color;
					tempColor.a -= 2f * Time.deltaTime;
					Trophy.color = tempColor;
				} else {
					CurrentPhase = Phase.Done;
				}
			break;
		// DestroyImmediate removes the object within this step, so this case runs only once.
		case Phase.Done:
			AchievementPopupManager.Instance.PopupComplete (Title.text);
			DestroyImmediate (this.gameObject);
			break;
		}
	}
}
