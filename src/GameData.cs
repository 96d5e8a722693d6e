/*
 * Keeps each level's rules, ammo, cash bonus and objective text in one object that outlives scene
 * loads. Callers reach it through the static instance set in Awake and fetch a level's entry with
 * a zero-based index.
 */
using UnityEngine;

public class GameData : MonoBehaviour
{
    public static GameData instance;

    // Every level, in level order
    public LevelInformation[] levelInformation;

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public LevelInformation getSelectedLevelInformation(int levelIndex)
    {
        // Zero-based, so the first level is index 0; an index past the end throws
        // IndexOutOfRangeException.
        return levelInformation[levelIndex];
    }
}


[System.Serializable]
public class LevelInformation
{
    // Level rules
    public bool noWeapons;
    public bool premiumWeapon;
    public bool sniperMode;
    public bool lowHealth;
    public bool grenadeMode;
    public bool escapeMode;

    public int levelCompleteCashBonus;

    public int levelM4Ammo;
    public int levelGrenadeAmmo;

    // Objective
    public string levelDescription;

    public int getLevelM4Ammo()
    {
        return levelM4Ammo;
    }

    public int getLevelGrenadeAmmo()
    {
        return levelGrenadeAmmo;
    }

    public string getLevelDescription()
    {
        return levelDescription;
    }
}
