// Level 1's achievement parts: the list and popup roots, the popup prefab, and the level triggers on the maps.
using System;
using UnityEngine;

public static partial class Levels
{
	/// <summary>
	/// Gives parent a BoxCollider child marked as a trigger and places it at a world position, not
	/// a local one. It then adds each extra component type in the order given; with no types it
	/// stays a bare trigger volume.
	/// </summary>
	static GameObject Trigger(GameObject parent, string name, Vector3 at, params Type[] components)
	{
		GameObject go = Child(parent, name, typeof(BoxCollider));
		go.GetComponent<BoxCollider>().isTrigger = true;
		go.transform.position = at;
		foreach (Type t in components) go.AddComponent(t);
		return go;
	}

	/// <summary>
	/// Works on objects built elsewhere: the AchievementManager and AchievementPopupManager roots,
	/// the PopupAnimation prefab from Managers, and control's panels and maps. So control, ngui and
	/// those roots must already exist when it is called.
	/// </summary>
	static partial void AchievementsScene()
	{
		// The achievements page lists its rows under the object tagged AchievementList, in the panel.
		AchievementManager achievements = SceneRoot("AchievementManager").GetComponent<AchievementManager>();
		GameObject list = achievements.ListObject;
		list.name = "AchievementList";
		list.tag = "AchievementList";
		list.transform.SetParent(control.AchievementsPanel.transform);
		achievements.GoldTrophy.name = "GoldTrophy";

		// Popups play under the object tagged AchievementUI in the NGUI root.
		AchievementPopupManager popups = SceneRoot("AchievementPopupManager").GetComponent<AchievementPopupManager>();
		GameObject ui = popups.UIParent;
		ui.name = "AchievementUI";
		ui.tag = "AchievementUI";
		ui.transform.SetParent(ngui.transform);

		// The popup: trophy, a bar that stretches, "Achievement Unlocked", then title, description and reward; all faded out.
		GameObject popup = Prefabs["PopupAnimation"];
		// The prefab under this name is the one Managers built with Prefab("PopupAnimation"). Here
		// it gains its animation script, and each field takes the component of a named child. The
		// labels and coin hang under the slider's object rather than the popup's.
		AchievementPopupAnimation anim = popup.AddComponent<AchievementPopupAnimation>();
		anim.Trophy = Child(popup, "Trophy", typeof(UITexture)).GetComponent<UITexture>();
		anim.MainSlider = Child(popup, "MainSlider", typeof(UISlider)).GetComponent<UISlider>();
		anim.AchievementUnlockedLabel = Child(anim.MainSlider.gameObject, "AchievementUnlocked", typeof(UILabel)).GetComponent<UILabel>();
		anim.AchievementUnlockedLabel.text = "Achievement Unlocked";
		anim.Title = Child(anim.MainSlider.gameObject, "Title", typeof(UILabel)).GetComponent<UILabel>();
		anim.Description = Child(anim.MainSlider.gameObject, "Description", typeof(UILabel)).GetComponent<UILabel>();
		anim.Reward = Child(anim.MainSlider.gameObject, "Reward", typeof(UILabel)).GetComponent<UILabel>();
		anim.CoinTexture = Child(anim.MainSlider.gameObject, "Coin", typeof(UITexture)).GetComponent<UITexture>();
		foreach (UIWidget w in new UIWidget[] { anim.Trophy, anim.AchievementUnlockedLabel, anim.Title, anim.Description, anim.Reward, anim.CoinTexture }) w.alpha = 0f;
		// With the slider at 0 the bar starts unstretched, so the animation has the full range to
		// fill.
		anim.MainSlider.value = 0f;

		// Classic map: the slow-motion jump camera, the football and its goal, the prize slots, the LiteBike tunnel.
		GameObject classic = control.ClassicMap;
		// The trigger sits at (40, 5, 60). Its CamTarget child is placed in world space at (55,
		// 20, 80), 15 up and 20 further along z, turned 20 degrees down and 200 around. slowMo
		// keeps both the main camera and that transform.
		SlowMoTrigger slowMo = Trigger(classic, "SlowMoTrigger", new Vector3(40, 5, 60), typeof(SlowMoTrigger)).GetComponent<SlowMoTrigger>();
		slowMo.mainCam = control.mainCam;
		GameObject camTarget = Child(slowMo.gameObject, "CamTarget");
		camTarget.transform.position = new Vector3(55, 20, 80);
		camTarget.transform.rotation = Quaternion.Euler(20, 200, 0);
		slowMo.camTarget = camTarget.transform;

		// The ball starts at z = -200 and the goal trigger at z = -236.75, 36.75 units beyond it
		// along -z, both at x = 0.
		GameObject football = Child(classic, "Football", typeof(SphereCollider), typeof(Rigidbody), typeof(EvtenoBall));
		football.transform.position = new Vector3(0, 1, -200);
		GameObject goal = Trigger(classic, "Goal", new Vector3(0, 2, -236.75f), typeof(EvtenoGoal));
		goal.tag = "GoalReward";

		Trigger(classic, "PrizeSlots", new Vector3(-60, 0, 30), typeof(AchievementTrigger)).GetComponent<AchievementTrigger>().AchievementName = "Getting Dizzy Now";
		Trigger(classic, "SecretRoom", new Vector3(120, -10, 150), typeof(AchievementTrigger)).GetComponent<AchievementTrigger>().AchievementName = "Who Left This Here?";
		// This trigger hangs on the Airport map, not the Classic one; like the two above, only its
		// AchievementName tells it apart.
		Trigger(control.AirportMap, "SeaJump", new Vector3(0, -5, 900), typeof(AchievementTrigger)).GetComponent<AchievementTrigger>().AchievementName = "Thanks For All The Fish";

		GameObject tunnel = Child(classic, "LiteBikeTunnel");
		LiteBikeAchievementTrigger.Locations[] spots = { LiteBikeAchievementTrigger.Locations.Start, LiteBikeAchievementTrigger.Locations.Mid, LiteBikeAchievementTrigger.Locations.Finish };
		// Makes three triggers at x = 80 with z = -40 + 40·i: Start at -40, Mid at 0, Finish at
		// 40. Each is named from its enum value, e.g. TunnelMid, and told its location.
		for (int i = 0; i < 3; i++)
			Trigger(tunnel, "Tunnel" + spots[i], new Vector3(80, 0, -40 + 40 * i), typeof(LiteBikeAchievementTrigger)).GetComponent<LiteBikeAchievementTrigger>().TriggerLocation = spots[i];
		// The obstacle is a plain BoxCollider, not a trigger, at z = -20, halfway between the
		// Start and Mid triggers.
		GameObject obstacle = Child(tunnel, "Obstacle", typeof(BoxCollider));
		obstacle.tag = "LiteBikeTunnel";
		obstacle.transform.position = new Vector3(80, 0, -20);
	}
}
