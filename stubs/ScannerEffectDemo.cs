// Stands in for the scan image effect, which the renderer draws and which is not rebuilt: it only
// holds where the scan starts and how far it reaches.
using UnityEngine;

public class ScannerEffectDemo : MonoBehaviour
{
    public Transform ScannerOrigin;
    public float ScanRange = 55f;
}
