using UnityEngine;

/// <summary>
/// Shows and hides the robot selection panel.
/// </summary>
public class RobotChoose : MonoBehaviour
{
    public GameObject robotSelect;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void CloseChoser()
    {
        robotSelect.SetActive(false);
    }

    public void OpenChoser()
    {
        robotSelect.SetActive(true);
    }
}
