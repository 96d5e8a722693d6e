// Stand-in for the first-person controller package's PlayerWeapons: the player's weapons and the current one.
using UnityEngine;

public class PlayerWeapons : MonoBehaviour
{
    // Weapon number to start with
    public int firstWeapon;

    // Weapons in number order: 0 no weapon, 3 shotgun, 4 MP5, 5 AK-47, 6 M4, 7 sniper
    public GameObject[] weaponOrder;

    [HideInInspector]
    public WeaponBehavior CurrentWeaponBehaviorComponent;

    void Start()
    {
        CurrentWeaponBehaviorComponent = weaponOrder[firstWeapon].GetComponent<WeaponBehavior>();

        // Without that weapon the player starts with none
        if (!CurrentWeaponBehaviorComponent.haveWeapon)
        {
            CurrentWeaponBehaviorComponent = weaponOrder[0].GetComponent<WeaponBehavior>();
        }
    }
}
