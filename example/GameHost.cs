// The start: a console host that does Unity's part. It builds what the menu scene leaves behind and the
// Game scene in code (engine scenes are not written), loads Game, runs frames and presses GameManager's
// buttons by name, printing what a player would see after each step.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays a scripted session: Main builds both scenes through Start, then hands each command-line
/// step to Step and prints the state with Report after every step that ran.
/// </summary>
public static class GameHost
{
    /// <summary>
    /// Seconds per simulated frame; RunSeconds turns a wait into whole frames of this length, so
    /// wait:1 runs 50 frames.
    /// </summary>
    public const float frameTime = 0.02f;

    // GameManager of the Game scene built last
    public static GameManager game;

    // Spawn points of each level, in the groups that GameManager looks up
    static readonly string[] groups = { "Enemies", "MaleSoldierNPC_Walk", "PickUp/Health", "PickUp/Gun", "PickUp/Ammo", "PickUp/Grenade", "Objects/Mine", "Objects/ExplosiveBarrel" };
    /// <summary>
    /// One row per level and one count per entry of groups at the same index: row 0 gives level 1
    /// four Enemies points, two MaleSoldierNPC_Walk points and so on. The number of rows sets how
    /// many levels BuildGame makes.
    /// </summary>
    static readonly int[][] points = { new[] { 4, 2, 2, 1, 2, 1, 2, 2 }, new[] { 3, 0, 1, 0, 1, 0, 1, 1 }, new[] { 2, 1, 1, 0, 0, 2, 3, 0 } };

    public static void Main(string[] args)
    {
        Start();
        Report("load");
        foreach (string step in args)
        {
            // Step returns false for a skipped step, so only steps that ran get a report.
            if (Step(step)) Report(step);
        }
    }

    // The menu's leftovers, then the Game scene loaded and one frame run
    public static void Start()
    {
        // Both builders go in before any load, since LoadScene looks the name up in sceneBuilders.
        // Loading Menu later builds nothing and leaves only the objects kept with
        // DontDestroyOnLoad.
        SceneManager.sceneBuilders["Menu"] = () => { };
        SceneManager.sceneBuilders["Game"] = BuildGame;
        // The menu objects must be built, and their Awake run, before the Game load: their Awake
        // calls DontDestroyOnLoad, and LoadScene destroys every root object not so kept.
        Engine.Build(BuildMenu);
        SceneManager.LoadScene("Game");
        // This frame runs the first Start and Update of what the Game scene made, so the load
        // report shows what they set.
        Engine.RunFrame(frameTime);
    }

    public static void RunSeconds(float seconds)
    {
        // Rounds to the nearest frame count, with halves going to the even number: wait:0.01 gives
        // exactly 0.5, which rounds to 0, so no frame runs.
        for (int i = 0; i < Math.Round(seconds / frameTime); i++) Engine.RunFrame(frameTime);
    }

    // wait:S runs S seconds of frames; the name of one of GameManager's buttons presses it
    static bool Step(string step)
    {
        // Parsed with the invariant culture, so wait:1.5 means one and a half seconds under any
        // locale. A wait: step whose number fails to parse falls through and is reported as an
        // unknown step.
        if (step.StartsWith("wait:") && float.TryParse(step.Substring(5), NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
        {
            RunSeconds(seconds);
            return true;
        }
        // DeclaredOnly keeps to methods written on GameManager itself, so inherited ones such as
        // StartCoroutine are not buttons; names are matched case-sensitively.
        MethodInfo button = typeof(GameManager).GetMethod(step, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
        // A method that takes arguments cannot be pressed, and game stays null until BuildGame has
        // run.
        if (button == null || button.GetParameters().Length > 0 || game == null)
        {
            Console.WriteLine(game == null ? $"no Game scene: {step} skipped" : $"unknown step {step}: skipped");
            return false;
        }
        // pressed during a frame, as in the game
        button.Invoke(game, null);
        // The frame lets Start, Update and waiting coroutines react to the press before the
        // report.
        Engine.RunFrame(frameTime);
        return true;
    }

    /// <summary>
    /// Reads GameManager's private levelResources list by reflection; Report calls it only while
    /// game is not null.
    /// </summary>
    public static List<GameObject> LevelResources() =>
        (List<GameObject>)typeof(GameManager).GetField("levelResources", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);

    static void Report(string step)
    {
        Console.WriteLine($"-- {step}: scene {SceneManager.GetActiveScene().name}, time scale {Time.timeScale}");
        if (game != null)
        {
            Transform levels = game.allLevels.transform;
            // The level number is the position of the first active child of allLevels, plus one;
            // First throws InvalidOperationException when none is active.
            int level = Enumerable.Range(0, levels.childCount).First(i => levels.GetChild(i).gameObject.activeSelf) + 1;
            var screens = new Dictionary<string, GameObject>
            {
                ["game UI"] = game.gameUi, ["objective"] = game.levelObjective, ["pause"] = game.pauseScreen, ["complete"] = game.levelCompleteScreen,
                ["failed"] = game.levelFaildScreen, ["loading"] = game.loadingScreen, ["switch gun"] = game.gunSwitchButton,
                ["health pack"] = game.healthPackButton, ["right fire"] = game.fireButtonRight,
            };
            // Uses activeInHierarchy, so a screen under a hidden parent counts as hidden too;
            // names appear in the dictionary's order.
            Console.WriteLine($"   level {level:00}; shows: {string.Join(", ", screens.Where(s => s.Value.activeInHierarchy).Select(s => s.Key))}");
            Console.WriteLine($"   HUD: enemies {game.levelEnemyCountText.text}, ammo {game.bulletsAmmoCountText.text}, bullets left {game.bulletsLeftCountText.text}, grenades {game.grenadeText.text}, " +
                $"bonus {game.levelBonus.text}, objective \"{game.levelDescriptionText.text}\", loading {game.progressText.text}");
            PlayerWeapons weapons = game.player.transform.Find("FPS Weapons").GetComponent<PlayerWeapons>();
            FPSPlayer fpsPlayer = game.player.transform.Find("FPS Player").GetComponent<FPSPlayer>();
            // Skip(1) leaves out No Weapon in slot 0, and the null test drops the empty slots 1
            // and 2 and any destroyed weapon, which compares equal to null.
            IEnumerable<string> guns = weapons.weaponOrder.Skip(1).Where(w => w != null && w.GetComponent<WeaponBehavior>().haveWeapon).Select(w => w.name);
            Console.WriteLine($"   player: weapon {weapons.CurrentWeaponBehaviorComponent?.name}, has {string.Join(", ", guns)}, hit points {fpsPlayer.hitPoints}, auto fire {fpsPlayer.autoFire}");
            List<GameObject> spawned = LevelResources();
            // Entries destroyed since spawning compare equal to null, so the second count drops
            // them while the first still counts their slots.
            Console.WriteLine($"   level objects: {spawned.Count} spawned, {spawned.Count(o => o != null)} standing");
        }
        // Printed even with no GameManager, since both are reached through static instances that
        // do not depend on the Game scene.
        Console.WriteLine($"   ads asked: {string.Join(", ", AdvertisementManager.instance.asked)}; music {(AudioClipFiles.instance.musicSource.isPlaying ? "playing" : "paused")}");
        // The second argument of each read is what gets printed when nothing is saved under that
        // key; for example, AutoFire shows 1 before any save.
        Console.WriteLine($"   saved: LevelToPlay {PlayerPrefs.GetString(StaticKey.LevelToPlay, "none")}, LevelCompleteByUser {PlayerPrefs.GetInt(StaticKey.LevelCompleteByUser, 0)}, " +
            $"AutoFire {PlayerPrefs.GetInt(StaticKey.AutoFire, 1)}, cash {PlayerPrefs.GetInt(StaticKey.Cash, 0)}");
    }

    // What the menu scene leaves behind: the level data, the cash and the sounds
    public static void BuildMenu()
    {
        // Three entries, matching the three rows of points, in level order.
        Obj("GameData").AddComponent<GameData>().levelInformation = new[]
        {
            new LevelInformation { levelCompleteCashBonus = 500, levelM4Ammo = 120, levelGrenadeAmmo = 3, levelDescription = "Clear the village of enemy soldiers." },
            new LevelInformation { premiumWeapon = true, sniperMode = true, lowHealth = true, levelCompleteCashBonus = 1000, levelM4Ammo = 90, levelGrenadeAmmo = 2, levelDescription = "Wounded: hold the ridge with the sniper." },
            new LevelInformation { noWeapons = true, grenadeMode = true, escapeMode = true, levelCompleteCashBonus = 1500, levelM4Ammo = 60, levelGrenadeAmmo = 5, levelDescription = "No guns: use grenades and escape." },
        };
        Obj("GameCash").AddComponent<GameCash>();
        // Every menu object is a root: LoadScene checks keep only on roots, and a kept child would
        // still be destroyed with its parent.
        AudioClipFiles audioFiles = Add<AudioClipFiles>("AudioClipFiles", null);
        audioFiles.musicSource = audioFiles.gameObject.AddComponent<AudioSource>();
        audioFiles.soundSource = audioFiles.gameObject.AddComponent<AudioSource>();
        // Blank placeholders
        audioFiles.storyMusic = new[] { new AudioClip { name = "Story Music" } };
        audioFiles.buttonClick = new AudioClip { name = "Button Click" };
    }

    // The Game scene: three levels, the player, the prefabs, the UI and the GameManager with every field set
    public static void BuildGame()
    {
        // Nothing made here wakes until this method returns, so every GameManager field below is
        // set before its Awake. Because it is added first, GameManager still wakes before the
        // other components.
        game = Add<GameManager>("GameManager", null);
        game.gameObject.AddComponent<AudioSource>();

        game.allLevels = Obj("Levels");
        for (int l = 0; l < points.Length; l++)
        {
            GameObject level = Obj("Level " + (l + 1).ToString("00"), game.allLevels);
            Obj("Player", level).transform.position = new Vector3(100 * l, 0, 0);
            Obj("DestinationPoint", level).transform.position = new Vector3(100 * l, 0, 90);
            for (int g = 0; g < groups.Length; g++)
            {
                GameObject group = level;
                // Walks the path part by part and reuses a part already made: PickUp/Health makes
                // PickUp once, and PickUp/Gun, PickUp/Ammo and PickUp/Grenade go under that same
                // object.
                foreach (string part in groups[g].Split('/')) group = group.transform.Find(part)?.gameObject ?? Obj(part, group);
                // Points sit 100 apart per level and 5 apart within a group, with each group on
                // its own z row: the third Enemies point of level 2 is at (110, 0, 0).
                for (int i = 0; i < points[l][g]; i++) Obj("Point " + i, group).transform.position = new Vector3(100 * l + 5 * i, 0, 10 * g);
            }
        }

        GameObject canvas = Obj("Canvas");
        // A root object, apart from the per-level Player points; Report finds FPS Player and FPS
        // Weapons among its children.
        game.player = Obj("Player");
        FPSPlayer fpsPlayer = Add<FPSPlayer>("FPS Player", game.player);
        fpsPlayer.painFadeObj = Obj("Pain Fade", canvas);
        fpsPlayer.crosshairUiObj = Obj("Crosshair", canvas);
        fpsPlayer.hitmarkerUiObj = Obj("Hitmarker", canvas);
        game.cam = Add<Camera>("Main Camera", fpsPlayer.gameObject).gameObject;
        game.camWeapon = Add<Camera>("Weapon Camera", fpsPlayer.gameObject).gameObject;

        PlayerWeapons weapons = Add<PlayerWeapons>("FPS Weapons", game.player);
        // Eight slots indexed by weapon number; slots 1 and 2 stay null, and only slot 0 is owned
        // at first.
        weapons.weaponOrder = new GameObject[8];
        weapons.weaponOrder[0] = Weapon("No Weapon", weapons, 0, 0, 0);
        weapons.weaponOrder[0].GetComponent<WeaponBehavior>().haveWeapon = true;
        game.shootGun = weapons.weaponOrder[3] = Weapon("Shotgun", weapons, 24, 8, 8);
        game.mp5 = weapons.weaponOrder[4] = Weapon("MP5", weapons, 90, 30, 30);
        game.ak47 = weapons.weaponOrder[5] = Weapon("AK-47", weapons, 90, 30, 30);
        // The M4's and the grenade's ammo come from the level data
        game.m4 = weapons.weaponOrder[6] = Weapon("M4", weapons, 0, 10, 30);
        game.sniper = weapons.weaponOrder[7] = Weapon("Sniper", weapons, 20, 5, 5);
        // The grenade gets no slot in weaponOrder, so Report never lists it among the guns.
        game.grenade = Weapon("Grenade", weapons, 0, 1, 1);

        // Inactive, so the prefabs under it never wake or run. Instantiate makes root copies that
        // keep the child's own active state, and those copies do wake.
        GameObject prefabs = Obj("Prefabs", null, false);
        game.enemyRefrance = Enumerable.Range(1, 6).Select(i => Obj("Enemy " + i, prefabs)).ToArray();
        game.healthRefrance = Obj("Health Pick Up", prefabs);
        game.ammoRefrance = Obj("Ammo Pick Up", prefabs);
        game.grenadeRefrance = Obj("Grenade Pick Up", prefabs);
        game.m4Refrance = Obj("M4 Pick Up", prefabs);
        game.minefrance = Obj("Mine", prefabs);
        game.explosiveBarrelRefrance = Obj("Explosive Barrel", prefabs);
        game.destinationPointRefrance = Obj("Destination Point", prefabs);

        game.gameUi = Obj("Game UI", canvas);
        game.gunSwitchButton = Obj("Switch Gun", game.gameUi);
        game.grenadeText = Add<Text>("Grenades", game.gameUi);
        game.levelEnemyCountText = Add<Text>("Enemy Count", game.gameUi);
        game.bulletsAmmoCountText = Add<Text>("Ammo", game.gameUi);
        game.bulletsLeftCountText = Add<Text>("Bullets Left", game.gameUi);
        game.joystick = Obj("Joystick", game.gameUi);
        game.fireButton = Obj("Fire", game.gameUi);
        game.fireButtonRight = Obj("Fire Right", game.gameUi);
        game.autoFireOnOffButton = Add<Image>("Auto Fire", game.gameUi).gameObject;
        game.autoFireOn = new Color(0, 1, 0);
        game.autoFireOff = new Color(1, 0, 0);
        // Hidden at first, as are the four screens below; the loading screen's slider and text
        // stay hidden along with it.
        game.healthPackButton = Obj("Health Pack", game.gameUi, false);
        GrenadText grenadeLabel = Add<Text>("Grenade Label", game.gameUi).gameObject.AddComponent<GrenadText>();
        grenadeLabel.textColor = new Color(1, 0.8f, 0);

        game.levelObjective = Obj("Objective", canvas);
        game.levelDescriptionText = Add<Text>("Description", game.levelObjective);
        game.levelBonus = Add<Text>("Bonus", game.levelObjective);
        game.levelCompleteScreen = Obj("Level Complete", canvas, false);
        game.levelFaildScreen = Obj("Level Failed", canvas, false);
        game.pauseScreen = Obj("Pause", canvas, false);
        game.loadingScreen = Obj("Loading", canvas, false);
        game.slider = Add<Slider>("Slider", game.loadingScreen);
        game.progressText = Add<Text>("Progress", game.loadingScreen);
    }

    /// <summary>
    /// Called during a build, where SetActive wakes nothing; a null parent makes a root object.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, bool active = true)
    {
        var obj = new GameObject(name);
        obj.transform.SetParent(parent?.transform);
        obj.SetActive(active);
        return obj;
    }

    /// <summary>
    /// The component takes the object's name, which Report prints for the current weapon.
    /// </summary>
    static T Add<T>(string name, GameObject parent) where T : Component, new() => Obj(name, parent).AddComponent<T>();

    /// <summary>
    /// Each weapon is a child of FPS Weapons holding the three counts as given; the MP5 gets ammo
    /// 90, bulletsLeft 30 and bulletsPerClip 30.
    /// </summary>
    static GameObject Weapon(string name, PlayerWeapons weapons, int ammo, int bulletsLeft, int bulletsPerClip)
    {
        WeaponBehavior weapon = Add<WeaponBehavior>(name, weapons.gameObject);
        weapon.ammo = ammo;
        weapon.bulletsLeft = bulletsLeft;
        weapon.bulletsPerClip = bulletsPerClip;
        return weapon.gameObject;
    }
}
