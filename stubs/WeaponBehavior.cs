// Stand-in for the first-person controller package's WeaponBehavior: one gun (or the grenade), its
// carried ammo and its magazine.
using UnityEngine;

public class WeaponBehavior : MonoBehaviour
{
    public bool haveWeapon;

    // Rounds carried (for the grenade, the grenades)
    public int ammo;

    // Rounds in the magazine
    public int bulletsLeft;
    public int bulletsPerClip;

    // Fills the magazine from the carried ammo, as far as that goes
    public void WeaponReload()
    {
        int rounds = System.Math.Max(0, System.Math.Min(bulletsPerClip - bulletsLeft, ammo));
        bulletsLeft += rounds;
        ammo -= rounds;
    }
}
