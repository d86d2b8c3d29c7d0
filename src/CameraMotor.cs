using UnityEngine;

/// <summary>
/// Follows lookAt, keeping the offset the camera had from it when it first got it.
/// </summary>
public class CameraMotor : MonoBehaviour
{
    public Transform lookAt;
    private Vector3 startOffset;
    private bool following;

    // Update is called once per frame
    void Update()
    {
        if (lookAt == null)
        {
            return;
        }

        if (!following)
        {
            startOffset = transform.position - lookAt.position;
            following = true;
        }
        transform.position = lookAt.position + startOffset;
    }
}
