/*
 * Stores the chosen robot index in PlayerPrefs under robot, where PlayerMovement.Start reads it,
 * and swaps the player's model at once. SetRobotMain also hides the selection panel.
 */
using UnityEngine;

public class RobotManager : MonoBehaviour
{
    [SerializeField] private GameObject Robot1;
    public int activerobot;
    private Transform currenttransform;
    [SerializeField] private GameObject Robot2;
    public CameraMotor camera;
    public Spawner tiles;
    public GameObject robotSelect;
    [SerializeField] private PlayerMovement player;

    // Start is called before the first frame update
    void Start()
    {
        activerobot = 1;
    }

    // Update is called once per frame
    void Update()
    {

        
    }

    public void SetRobot(int n)
    {
        PlayerPrefs.SetInt("robot", n);
        player.SwitchRobot(n);
    }

    public void SetRobotMain(int n)
    {
        PlayerPrefs.SetInt("robot", n);
        player.SwitchRobot(n);
        robotSelect.SetActive(false);
    }
}
