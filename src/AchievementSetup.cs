/*
 * Fills static lookup arrays of achievement titles and matching descriptions when the component
 * starts, so other code can read them through the static fields without holding a reference. The
 * arrays stay null until Start has run on an instance in the scene.
 */
using UnityEngine;

public class AchievementSetup : MonoBehaviour
{
    /// <summary>
    /// Set in Start to whichever instance started last; a later instance replaces it.
    /// </summary>
    public static AchievementSetup Instance;
    public static string[] GeneralAchievementTitle;
    public static string[] GeneralAchievementDescription;
    public static string[] GeneralAchievementProgress;
    public static string[] GeneralAchievementReward;

    private void Start()
    {
        Instance = this;
        // Titles and descriptions are parallel arrays of 24 entries each, and the description at
        // index i belongs to the title at index i. Adding, removing or reordering entries in one
        // array needs the same change in the other; for example, index 10 pairs "Special Delivery"
        // with "Collect your first Cargo Drop".
        GeneralAchievementTitle = new string[] { "Level 10", "Level 20", "Level 30", "Level 40", "Level 50", "Level 60", "Level 70", "Level 80", "Level 90", "Max Level", "Special Delivery", "Priority Mail", "Welcome To Stunt Car Arena", "Getting Dizzy Now", "Look Ma', No Hands!", "Two Games For The Price Of One", "This Isn't A Football Game?", "The Power Of 64-bit", "Getting A Bit Cliché Now", "Gladiator", "Ground Control", "On Home Turf", "Thanks For All The Fish", "Who Left This Here?" };
        GeneralAchievementDescription = new string[] { "Reach Level 10", "Reach Level 20", "Reach Level 30", "Reach Level 40", "Reach Level 50", "Reach Level 60", "Reach Level 70", "Reach Level 80", "Reach Level 90", "Reach Level 100", "Collect your first Cargo Drop", "Collect 250 Cargo Drops", "Won a game on Classic Map", "On Classic Map, fall through the prize slots of the car drop machine", "Trigger the slow-mo jump camera on Classic Map", "Drive through the LiteBike tunnel on Classic Map without hitting an obstacle", "Get the football into the back of the net on Classic Map", "Won a Coin game on Block Fort", "Won an Infected game on Shopping Mall", "Won a game on the Coliseum", "Won a game on Airport", "Collect a Cargo Drop on Airport", "Jump into the sea using the runway ramp on Airport", "???" };
    }
}
