// Stands in for the wrapper of the ad service, which is not rebuilt: it shows no ad, and nothing
// calls it.
using UnityEngine;

public class UnityAdsScript : MonoBehaviour
{
}
