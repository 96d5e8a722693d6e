// Stand-in for the first-person controller package's FPSPlayer: the player's state that the game sets and reads.
using UnityEngine;

public class FPSPlayer : MonoBehaviour
{
    public bool autoFire;
    public float hitPoints = 100f;
    public bool regenerateHealth = true;

    public GameObject painFadeObj;
    public GameObject crosshairUiObj;
    public GameObject hitmarkerUiObj;
}
