/*
 * Runs the solo menu through a static Instance set in Awake. Start hides the premium and free-roam
 * notices and sets the mode and highscore labels. It then subscribes to the NGUI carousels'
 * onCenter events. When a vehicle is centred, its label text chooses a vehicle index and a preview
 * model; without a premium version, every vehicle but index 0 is replaced by index 0 and the
 * premium button is shown. When a map is centred, the static map selection is set. Only "Classic
 * Map" can keep challenge mode; the other maps force free-roam and disable the highscore.
 */
using UnityEngine;

public class MainMenuManager : MonoBehaviour
{

    public static MainMenuManager Instance;

    public GameObject FlatUI;
   
    public UICenterOnChild SoloVehicleCenter, SoloMapCenter;
    public UILabel SoloVehicleName, SoloMapName, HighscoreLabel;
    public GameObject SoloModeSelectButton, SoloModePremiumButton, VehicleSelectPremiumButton, SoloModeFreeRoamOnly;
    public UILabel SoloModeSelectLabel, HighscoreEnabledLabel;
    public GameObject GameOverScreen;

    public GameObject SoloVehicleSelectTarget;

    void Awake()
    {
        // Set in Awake so other scripts can reach the menu from their Start.
        Instance = this;
    }

    void Start()
    {
        SoloModePremiumButton.SetActive(false);
        // Applies the stored static flag to the labels before any carousel centres.
        ChallengeMode(ControlScript.challengeMode);
        GameOverScreen.transform.Find("IASBG").gameObject.SetActive(false);
        SoloModeFreeRoamOnly.SetActive(false);
        // Each callback runs whenever its carousel finishes centring on a child.
        SoloVehicleCenter.onCenter += onSoloVehicleCenter;
        SoloMapCenter.onCenter += onSoloMapCenter;
    }

    /// <summary>
    /// Changes only the labels; challengeMode itself is left to the callers.
    /// </summary>
    public void ChallengeMode(bool enabled)
    {
        if (!enabled)
        {
            SoloModeSelectLabel.text = "Free-roam Mode";
            HighscoreLabel.text = "Highscore Disabled";
        }
        else
        {
            SoloModeSelectLabel.text = "Challenge Mode";
            // PlayerPrefs returns 0 for a missing key, giving "Highscore: 0"; a stored 12345 shows
            // as "12,345" where the culture uses commas.
            HighscoreLabel.text = "Highscore: " + PlayerPrefs.GetInt("Highscore").ToString("n0");
        }
    }
    
    private void onSoloVehicleCenter(GameObject newTarget)
    {
        // The child "Label" text is the only key. A name that matches no branch leaves vehicle at
        // 0 and keeps the previous SoloVehicleSelectTarget.
        string name = newTarget.transform.Find("Label").GetComponent<UILabel>().text;
        int vehicle =0;
        
        
        SoloVehicleName.text = name;
    
        if (name == "RWD Car")
        {
            vehicle = 0;
            // Preview child names need not match the label; for example "3 Wheeler" finds "Endear"
            // and "Sports Car" finds "Lotus".
            SoloVehicleSelectTarget = newTarget.transform.Find("RWDCar").gameObject;
        }
        else if (name == "Bike")
        {
            vehicle = 1;
            SoloVehicleSelectTarget = newTarget.transform.Find("Bike").gameObject;
        }
        else if (name == "MonoBike")
        {
            vehicle = 2;
            SoloVehicleSelectTarget = newTarget.transform.Find("Monowheel").gameObject;
        }
        else if (name == "Limo")
        {
            vehicle = 3;
            SoloVehicleSelectTarget = newTarget.transform.Find("Limo").gameObject;
        }
        else if (name == "Mini")
        {
            vehicle = 4;
            SoloVehicleSelectTarget = newTarget.transform.Find("Mini").gameObject;
        }
        else if (name == "Monster Truck")
        {
            vehicle = 5;
            SoloVehicleSelectTarget = newTarget.transform.Find("Monster Truck").gameObject;
        }
        else if (name == "Tank")
        {
            vehicle = 6;
            SoloVehicleSelectTarget = newTarget.transform.Find("Tank").gameObject;
        }
        else if (name == "3 Wheeler")
        {
            vehicle = 7;
            SoloVehicleSelectTarget = newTarget.transform.Find("Endear").gameObject;
        }
        else if (name == "Racer")
        {
            vehicle = 8;
            SoloVehicleSelectTarget = newTarget.transform.Find("Racer").gameObject;
        }
        else if (name == "Muscle Car")
        {
            vehicle = 9;
            SoloVehicleSelectTarget = newTarget.transform.Find("MuscleCar").gameObject;
        }
        else if (name == "Sports Car")
        {
            vehicle = 10;
            SoloVehicleSelectTarget = newTarget.transform.Find("Lotus").gameObject;
        }
        else if (name == "LiteBike")
        {
            vehicle = 11;
            SoloVehicleSelectTarget = newTarget.transform.Find("LiteBike").gameObject;
        }
        else if (name == "Hotrod")
        {
            vehicle = 12;
            SoloVehicleSelectTarget = newTarget.transform.Find("Hotrod").gameObject;
        }
        else if (name == "Bus")
        {
            vehicle = 13;
            SoloVehicleSelectTarget = newTarget.transform.Find("Bus").gameObject;
        }
        else if (name == "Pumpkin Kart")
        {
            vehicle = 14;
            SoloVehicleSelectTarget = newTarget.transform.Find("PumpkinKart").gameObject;
        }
        

        // Without a premium version, centring "Tank" still shows its name and colours its model,
        // but passes index 0 to SetSoloVehicle and shows the premium button.
        if (!ControlScript.Instance.premiumVersion && !ControlScript.Instance.unlockedPremiumVersion)
        {
            if (vehicle != 0)
            {
                vehicle = 0;
                VehicleSelectPremiumButton.SetActive(true);
            }
            else
                VehicleSelectPremiumButton.SetActive(false);
        }
        ControlScript.Instance.SetSoloVehicle(vehicle);
        // Runs after the target is chosen, so the colour always goes on the model that matches the
        // centred item.
        ColourManager.Instance.ApplyColour(SoloVehicleSelectTarget, false, "Solo");
    }

    void RecenterSoloVehicle()
    {
    }
    
    private void onSoloMapCenter(GameObject newTarget)
    {
        string name = newTarget.transform.Find("Label").GetComponent<UILabel>().text;
        SoloMapName.text = name;
        // All three buttons are hidden first, so at most one is shown below; a name that matches
        // no branch leaves all three hidden and the map selection unchanged.
        SoloModeFreeRoamOnly.SetActive(false);
        SoloModePremiumButton.SetActive(false);
        SoloModeSelectButton.SetActive(false);

        if (name == "Classic Map")
        {
            ControlScript.mapSelection = ControlScript.MapSelection.FOGArena;

            if (!ControlScript.Instance.premiumVersion && !ControlScript.Instance.unlockedPremiumVersion)
                SoloModePremiumButton.SetActive(true);
            else
                SoloModeSelectButton.SetActive(true);

            // Challenge mode comes back from the label text, which the other maps never change. So
            // moving from "Block Map" back to "Classic Map" turns it on again if the label still
            // reads "Challenge Mode".
            if (SoloModeSelectLabel.text == "Challenge Mode")
            {
                ControlScript.challengeMode = true;
                HighscoreLabel.text = "Highscore: " + PlayerPrefs.GetInt("Highscore").ToString("n0");
            }
        }

        else if (name == "Block Map")
        {
            ControlScript.mapSelection = ControlScript.MapSelection.BlockFort;
            // These maps show only the free-roam notice; the select button stays hidden.
            SoloModeFreeRoamOnly.SetActive(true);
            HighscoreLabel.text = "Highscore Disabled";
            ControlScript.challengeMode = false;
        }
        else if (name == "Mall Map")
        {
            ControlScript.mapSelection = ControlScript.MapSelection.Mall;
            SoloModeFreeRoamOnly.SetActive(true);
            HighscoreLabel.text = "Highscore Disabled";
            ControlScript.challengeMode = false;
        }
        else if (name == "Coliseum Map")
        {
            ControlScript.mapSelection = ControlScript.MapSelection.Coliseum;
            SoloModeFreeRoamOnly.SetActive(true);
            HighscoreLabel.text = "Highscore Disabled";
            ControlScript.challengeMode = false;
        }
        else if (name == "Airport Map")
        {
            ControlScript.mapSelection = ControlScript.MapSelection.Airport;
            SoloModeFreeRoamOnly.SetActive(true);
            HighscoreLabel.text = "Highscore Disabled";
            ControlScript.challengeMode = false;
        }
    }
}
