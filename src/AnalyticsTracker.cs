/*
 * Captures the first logged exception and reports its stack trace to analytics from Update, also
 * running the save-data check and resetting the saved multiplayer vehicle. Each of the other
 * methods sends one analytics event for shop visits, purchases, achievements, save checks or games
 * played.
 */
using UnityEngine;

public class AnalyticsTracker : MonoBehaviour
{
    public static AnalyticsTracker Instance = null;
    public GameObject ErrorPanel;

    private string exceptionMsg = "null";

    private bool errorFired;
    
    public static int GamesPlayedThisSession;

    public UILabel ErrorLabel;

    private void Start()
    {
        Instance = this;

        Application.RegisterLogCallback(HandleException);
    }

    private void Update()
    {
        // Fires once per component instance. Later exceptions still overwrite exceptionMsg but are
        // never sent, because errorFired stays true; in the Windows editor nothing is sent, yet
        // the flag is still set.
        if (exceptionMsg != "null" && !errorFired)
        {
            if (Application.platform != RuntimePlatform.WindowsEditor)
            {
                Analytics.gua.sendExceptionHit(exceptionMsg, true);
                ErrorHandler.Instance.TestSaveData();
                PlayerPrefs.SetInt("MultiPlayerVehicle", 0);
            }

            errorFired = true;
        }
    }

    private void HandleException(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception)
        {
            // Keeps only the stack trace, not the condition text, and only for LogType.Exception;
            // errors and asserts are ignored.
            exceptionMsg = stackTrace;
        }
    }

    public void SaveFileCheckResult(string errorReport)
    {
        Analytics.gua.sendEventHit("Save File Checked", "Report: " + errorReport, "Complete", -1);
    }

    public void GameModeEnded()
    {
        // The counter is static, so it counts across all instances for the app session; the
        // running total goes out as the event value, for example 3 after the third match.
        GamesPlayedThisSession ++;

        Analytics.gua.sendEventHit("Games Played", "Total This Session", string.Empty, GamesPlayedThisSession);
    }

    public void OpenedIAPScreen()
    {
        Analytics.gua.sendEventHit("IAP Shop", "Main Shop", "Sent From: Main Menu", -1);
    }

    public void OpenedPremiumGarageScreen()
    {
        Analytics.gua.sendEventHit("IAP Shop", "Premium Garage", "Sent From: Main Menu", -1);
    }

    public void FromGarageToShop()
    {
        Analytics.gua.sendEventHit("IAP Shop", "Main Shop", "Sent From: Garage", -1);
    }

    public void NeedMoreCredits()
    {
        Analytics.gua.sendEventHit("IAP Shop", "Main Shop", "Sent From: More Credits Button", -1);
    }

    public void FromSoloToShop()
    {
        Analytics.gua.sendEventHit("IAP Shop", "Main Shop", "Sent From: Solo Mode Premium Button", -1);
    }

    public void BoughtIAP(string purchaseName, int price)
    {
        Analytics.gua.sendEventHit("IAP", "Purchased: " + purchaseName, "Complete", price);
    }

    public void UnlockedAchievement(string achievementName)
    {
        Analytics.gua.sendEventHit("Achievement", "Unlocked", achievementName, -1);
    }
}
