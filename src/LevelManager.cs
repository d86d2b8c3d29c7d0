using UnityEngine;

/// <summary>
/// Holds the level's state: pause, exit and the tutorial steps; shows the stats and the level info
/// and saves the progress that PlayerMovement loads.
/// </summary>
public class LevelManager : MonoBehaviour
{
    public bool pause;
    public bool exited;
    public int currentLevel;
    public bool tutorialsecondStep;
    public bool tutorialsthirdStep;
    public GameObject ScanButtonTime;
    public GameObject levelInfo;
    public PlayerMovement player;
    public SoundManager soundManager;

    // Start is called before the first frame update
    void Start()
    {
        // Only the tutorial level greets the player; the greeting shows the scan button.
        if (currentLevel == 0)
        {
            StartCoroutine(soundManager.HiAnna(soundManager.anna_hi));
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Once the greeting has shown the scan button, the second step frees the movement.
        if (currentLevel == 0 && !tutorialsecondStep && ScanButtonTime.activeSelf)
        {
            tutorialsecondStep = true;
            StartCoroutine(soundManager.PlayTutorial(soundManager.anna_move));
        }
    }

    /// <summary>
    /// Shows each stat as the share of its maximum and saves the points and the stats.
    /// </summary>
    public void SetFills()
    {
        player.shrinkPowerImage.fillAmount = player.shrink_power / player.max_shrink_power;
        player.shrinkTimeImage.fillAmount = player.shrink_time / player.max_shrink_time;
        player.scanTimeImage.fillAmount = player.scan_time / player.max_scan_time;
        PlayerPrefs.SetInt("points", player.points);
        PlayerPrefs.SetFloat("shrink_pw", player.shrink_power);
        PlayerPrefs.SetFloat("shrink_tm", player.shrink_time);
        PlayerPrefs.SetFloat("scan_tm", player.scan_time);
    }

    /// <summary>
    /// Shows the level info and saves the points and the highest level reached.
    /// </summary>
    public void ShowInfo()
    {
        levelInfo.SetActive(true);
        int nextlevel = currentLevel + 1;
        if (PlayerPrefs.GetInt("level") < nextlevel || !PlayerPrefs.HasKey("level"))
        {
            PlayerPrefs.SetInt("level", nextlevel);
        }
        PlayerPrefs.SetInt("points", player.points);
    }
}
