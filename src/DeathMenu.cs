using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The menu shown when the player dies, with the reason, an offer from the second death, and a
/// retry that respawns the player.
/// </summary>
public class DeathMenu : MonoBehaviour
{
    public Text deathReason;
    public GameObject offer;
    [SerializeField] private PlayerMovement player;
    [SerializeField] private LevelManager levelmanager;

    /// <summary>
    /// Shows the menu, with its offer for "offer" and without it for "nooffer".
    /// </summary>
    public void ShowMenu(string offerState)
    {
        gameObject.SetActive(true);
        offer.SetActive(offerState == "offer");
    }

    /// <summary>
    /// The retry button: hides the menu and puts the player back at the start, unpaused.
    /// </summary>
    public void Retry()
    {
        gameObject.SetActive(false);
        player.ResetPose();
        levelmanager.pause = false;
    }
}
