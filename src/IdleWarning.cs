/*
 * Runs a 10-second idle countdown each time its object is enabled. Enabling it also closes the
 * quit and garage prompts. Any key press hides the warning and sets the UI camera depth to 3. If
 * the timer drops below zero the player is kicked through PhotonController.
 */
using UnityEngine;

public class IdleWarning : MonoBehaviour
{
    public UILabel countdownLabel;
    private float countdownTimer = 10;
    
    void OnEnable()
    {
        // Reset here, not in Start, so every time the warning is shown again it starts from a full
        // 10 seconds.
        countdownTimer = 10;
        PhotonController.Instance.CloseQuitPrompt();
        PhotonController.Instance.CloseGaragePrompt();
    }
    
	void Update ()
    {
        countdownTimer -= Time.deltaTime;
        // "n0" rounds to a whole number, so 9.6 seconds left is shown as "10".
        countdownLabel.text = countdownTimer.ToString("n0");

        if (countdownTimer < 0)
            KickPlayer();

        if (Input.anyKeyDown)
            CancelCountdown();
	}

    public void CancelCountdown()
    {
        gameObject.SetActive(false);
        ResultsManager.Instance.UICamera.depth = 3;
    }

    public void KickPlayer()
    {
        CancelCountdown();
        PhotonController.Instance.KickPlayer();
    }
}
