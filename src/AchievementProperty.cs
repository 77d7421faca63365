/*
 * Stores a name, an initial value, an activation string and an activation value, all given to its
 * constructor, in private fields.
 */
using UnityEngine;

public class AchievementProperty : MonoBehaviour
{
	private string mName;
	private int mValue;

	private string mActivation;
	private int mActivationValue;

	private int mInitialValue;

	public AchievementProperty (string name, int initialValue, string activation, int activationValue) {
		mName = name;
		mActivation = activation;
		mActivationValue = activationValue;
		mInitialValue = initialValue;
	}
}
