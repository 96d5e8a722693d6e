/*
 * Sets up one level of a first-person mobile shooter scene from a saved level number, then runs
 * that level's in-game UI and its end screens. Awake reads the level number from PlayerPrefs and
 * shows only the matching child of allLevels. It moves the player to that level's "Player" marker
 * and applies the level's GameData flags for weapons, sniper, low health, grenade and escape
 * modes. It also spawns prefabs at every marker under Enemies, PickUp and Objects, keeping them in
 * levelResources. Update refreshes the ammo and grenade counters and the health-pack ad button,
 * while LevelComplete and LevelFaild wait two seconds, destroy the spawned objects, freeze time
 * and show a result screen whose buttons reload a scene through LoadAsynchronously.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;


/// <summary>
/// Needs an AudioSource on the same object for the typing sound, and reaches the AudioClipFiles,
/// AdvertisementManager, GameData and GameCash singletons through their instance fields from Awake
/// onward.
/// </summary>
public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Root of the player rig; its children "FPS Player" and "FPS Weapons" are found by name on
    /// every access, so renaming either breaks Awake, Update and the buttons.
    /// </summary>
    public GameObject player;

    #region Player Weapons

    /// <summary>
    /// Each weapon object carries a WeaponBehavior whose haveWeapon flag Awake and
    /// CheckPlayerWeapon set from purchases and level rules.
    /// </summary>
    public GameObject sniper;
    public GameObject m4;
    public GameObject mp5;
    public GameObject shootGun;
    public GameObject ak47;

    // Grenade
    public GameObject grenade;

    #endregion


    // Game Ui
    public GameObject gameUi;

    //Switch gun
    public GameObject gunSwitchButton;

    // Grenade Button
    public Text grenadeText;


    // Level objective
    public GameObject levelObjective;


    /// <summary>
    /// Result, pause and loading panels are only toggled here; slider and progressText are driven
    /// by LoadAsynchronously.
    /// </summary>
    public GameObject levelCompleteScreen;
    public GameObject levelFaildScreen;
    public GameObject pauseScreen;
    public GameObject loadingScreen;
    public Slider slider;
    public Text progressText;


    /// <summary>
    /// Holds one child per level in level order, so level "01" is child 0; each child needs
    /// Enemies, MaleSoldierNPC_Walk, Player, PickUp/Health, PickUp/Gun, PickUp/Ammo,
    /// PickUp/Grenade, Objects/Mine and Objects/ExplosiveBarrel, plus DestinationPoint when escape
    /// mode is on.
    /// </summary>
    public GameObject allLevels;
    /// <summary>
    /// Awake picks an index with Random.Range(0, 6), which yields 0 to 5, so this array needs at
    /// least six prefabs.
    /// </summary>
    public GameObject[] enemyRefrance; 

    // Health pick up
    public GameObject healthRefrance;

    // Ammo pick up
    public GameObject ammoRefrance;

    // Grenade pick up
    public GameObject grenadeRefrance;

    // M4 Pick Up
    public GameObject m4Refrance;

    // Cash Bonus
    public Text levelBonus;


    // Level Things
    public GameObject minefrance;
    public GameObject explosiveBarrelRefrance;
    /// <summary>
    /// Spawned only when the level's escapeMode flag is set.
    /// </summary>
    public GameObject destinationPointRefrance;

    /// <summary>
    /// Shows the enemy count plus the NPC count, padded to two digits.
    /// </summary>
    public Text levelEnemyCountText;

    /// <summary>
    /// Both counters are rewritten every frame from whichever weapon is currently selected.
    /// </summary>
    public Text bulletsAmmoCountText;
    public Text bulletsLeftCountText;


    /// <summary>
    /// Public so other scripts can read or change it, but hidden from the Inspector because Awake
    /// computes it from the level's marker counts.
    /// </summary>
    [HideInInspector]
    public int levelEnemyCount;

    /// <summary>
    /// Two-digit string such as "03"; every lookup converts it with Convert.ToInt32 and subtracts
    /// one, so "03" selects child index 2 and level information entry 2.
    /// </summary>
    private string levelNo;

    // Level Resources
    private List<GameObject> levelResources;

    // Objective Text
    public Text levelDescriptionText;
    /// <summary>
    /// Played once per character by typeMyMessage.
    /// </summary>
    private AudioSource audio;
    /// <summary>
    /// Handle to the running typing coroutine, kept so ObjectiveContinue and ShowObjective can stop
    /// it.
    /// </summary>
    Coroutine printTextCoroutine;


    // FPS Mobile Ui
    public GameObject joystick;
    /// <summary>
    /// fireButtonRight is visible only while auto fire is off; autoFireOn and autoFireOff tint the
    /// toggle button to match.
    /// </summary>
    public GameObject fireButton;
    public GameObject fireButtonRight;
    public GameObject autoFireOnOffButton;
    public Color autoFireOn;
    public Color autoFireOff;

    /// <summary>
    /// Both cameras get a far clip plane of 200 in sniper mode.
    /// </summary>
    public GameObject cam;
    public GameObject camWeapon;

    /// <summary>
    /// Shown by Update when health is low and a rewarded video is ready.
    /// </summary>
    public GameObject healthPackButton;

    /// <summary>
    /// True from PauseGame until ResumeGame; the menu, restart and next-level buttons use it to
    /// choose which interstitial to show.
    /// </summary>
    private bool pauseButtonClick;

    /// <summary>
    /// Order matters here: CheckPlayerWeapon sets purchased guns first, then the premium, sniper,
    /// low-health and grenade blocks run in that order. Each later block overrides firstWeapon,
    /// haveWeapon, autoFire or ammo values set before it.
    /// </summary>
    private void Awake()
    {


        // Gameplay runs without the banner ad.
        AdvertisementManager.instance.HideBanner();
       
        AudioClipFiles.instance.SettingGlobalSoundAndMusicVolume();
        // Starts the first story music track once the global volumes have been applied.
        AudioClipFiles.instance.PlayStoryMusic(0);
        

        audio = GetComponent<AudioSource>();

        // Time
        Time.timeScale = 1f;


        // Level Objective showing start
        levelObjective.gameObject.SetActive(true);


        // Level Information
        levelNo = PlayerPrefs.GetString(StaticKey.LevelToPlay, "01");

        // Collects every object spawned below so DestroyLevelResources can remove them when the
        // level ends.
        levelResources = new List<GameObject>();  

        // For levelNo "02" this reads child 1 and counts its Enemies markers; it counts spawn
        // points, not live enemies.
        levelEnemyCount = allLevels.gameObject.transform.GetChild(System.Convert.ToInt32(levelNo)-1).gameObject.transform.Find("Enemies").gameObject.transform.childCount;

        int npcMaleCount = allLevels.gameObject.transform.GetChild(System.Convert.ToInt32(levelNo) - 1).gameObject.transform.Find("MaleSoldierNPC_Walk").gameObject.transform.childCount;

        // Walking NPC markers count toward the total, e.g. 6 enemy markers plus 2 NPC markers give
        // 8.
        levelEnemyCount = levelEnemyCount + npcMaleCount;

        // The "00" format pads single digits, so 8 shows as "08".
        levelEnemyCountText.text = levelEnemyCount.ToString("00");


        // Every level is disabled first so that only the chosen one is left active by the next
        // step.
        for(int i=0;i < allLevels.gameObject.transform.childCount; i++)
        {
            allLevels.gameObject.transform.GetChild(i).gameObject.SetActive(false);
        }

        allLevels.gameObject.transform.GetChild(System.Convert.ToInt32(levelNo) - 1).gameObject.SetActive(true);

        // Player Position
        player.transform.position = allLevels.gameObject.transform.GetChild(System.Convert.ToInt32(levelNo)-1).gameObject.transform.Find("Player").gameObject.transform.position;
        // The player takes its rotation and scale, as well as its position, from the level's
        // Player marker.
        player.transform.rotation = allLevels.gameObject.transform.GetChild(System.Convert.ToInt32(levelNo)-1).gameObject.transform.Find("Player").gameObject.transform.rotation;
        player.transform.localScale = allLevels.gameObject.transform.GetChild(System.Convert.ToInt32(levelNo)-1).gameObject.transform.Find("Player").gameObject.transform.localScale;

        // Check Player Weapon
        CheckPlayerWeapon();


        // Mobile fps ui controle
        bool autoFireMode = System.Convert.ToBoolean(PlayerPrefs.GetInt(StaticKey.AutoFire, 1));

        // The stored setting defaults to 1, so auto fire starts on when nothing has been saved.
        player.gameObject.transform.Find("FPS Player").transform.GetComponent<FPSPlayer>().autoFire = autoFireMode;

        // With auto fire on, the second fire button is hidden and the toggle shows the "on"
        // colour.
        if (autoFireMode)
        {
            autoFireOnOffButton.gameObject.transform.GetComponent<Image>().color = autoFireOn;
            fireButtonRight.gameObject.SetActive(false);
        }
        else
        {
            autoFireOnOffButton.gameObject.transform.GetComponent<Image>().color = autoFireOff;
            fireButtonRight.gameObject.SetActive(true);
        }


        // Index into PlayerWeapons that chooses the weapon the player starts holding.
        int firstWeaponNo;


        //Player Weapons No.
        if (GameData.instance.getSelectedLevelInformation(System.Convert.ToInt32(levelNo) - 1).noWeapons)
        {
            // A no-weapons level starts on index 0, takes the M4 away and turns auto fire off.
            firstWeaponNo = 0;

            // No Weapons
            m4.gameObject.transform.GetComponent<WeaponBehavior>().haveWeapon = false;
            player.gameObject.transform.Find("FPS Player").transform.GetComponent<FPSPlayer>().autoFire = false;
        }
        else
        {

            // Weapons
            m4.gameObject.transform.GetComponent<WeaponBehavior>().haveWeapon = true;
            // Otherwise the player starts on index 6 with the M4.
            firstWeaponNo = 6;
        }


        // Player First Weapons set
        player.gameObject.transform.Find("FPS Weapons").gameObject.transform.GetComponent<PlayerWeapons>().firstWeapon = firstWeaponNo;



        
        // Setting Weapons Ammo
        m4.GetComponent<WeaponBehavior>().ammo = GameData.instance.getSelectedLevelInformation(System.Convert.ToInt32(levelNo) - 1).getLevelM4Ammo();

       
        // Setting Grenades Ammo
        grenade.GetComponent<WeaponBehavior>().ammo = GameData.instance.getSelectedLevelInformation(System.Convert.ToInt32(levelNo) - 1).getLevelGrenadeAmmo();


        // A premium level removes the M4 and gives one random gun for this run only, whether or
        // not it was bought.
        if (GameData.instance.getSelectedLevelInformation(System.Convert.ToInt32(levelNo) - 1).premiumWeapon)
        {
            // None Weapons
            m4.gameObject.transform.GetComponent<WeaponBehavior>().haveWeapon = false;

            // Integer Random.Range excludes its upper bound, so this yields 1, 2 or 3, each
            // picking one case below.
            int randNo = Random.Range(1, 4);

            switch (randNo)
            {
                case 3:
                    // AK 47
                    ak47.gameObject.transform.GetComponent<WeaponBehavior>().haveWeapon = true;
                    // AK47 is weapon index 5.
                    player.gameObject.transform.Find("FPS Weapons").gameObject.transform.GetComponent<PlayerWeapons>().firstWeapon = 5;
                    break;


                case 2:
                    // MP5
                    mp5.gameObject.transform.GetComponent<WeaponBehavior>().haveWeapon = true;
                    // MP5 is weapon index 4.
                    player.gameObject.transform.Find("FPS Weapons").gameObject.transform.GetComponent<PlayerWeapons>().firstWeapon = 4;
                    break;


                case 1:
                    // ShootGun
                    shootGun.gameObject.transform.GetComponent<WeaponBehavior>().haveWeapon = true;
                    // Shotgun is weapon index 3.
                    player.gameObject.transform.Find("FPS Weapons").gameObject.transform.GetComponent<PlayerWeapons>().firstWeapon = 3;
                    break;

                default:
                    print("Incorrect intelligence level.");
                    break;

            }



        }
        
        // Sniper mode runs after the premium block, so its starting index 7 wins. It hides the
        // joystick, the second fire button, the auto-fire toggle and the switch button, leaving
        // only the single fire button.
        if (GameData.instance.getSelectedLevelInformation(System.Convert.ToInt32(levelNo) - 1).sniperMode)
        {
            
            // Player Ui Control
            joystick.gameObject.SetActive(false);
            fireButton.gameObject.SetActive(true);
            fireButtonRight.gameObject.SetActive(false);
            autoFireOnOffButton.gameObject.SetActive(false);

            sniper.gameObject.transform.GetComponent<WeaponBehavior>().haveWeapon = true;

            player.gameObject.transform.Find("FPS Weapons").gameObject.transform.GetComponent<PlayerWeapons>().firstWeapon = 7;

            gunSwitchButton.gameObject.SetActive(false);
            
            // Limits both cameras' draw distance to 200 units for the sniper view.
            cam.gameObject.transform.GetComponent<Camera>().farClipPlane = 200;
            camWeapon.gameObject.transform.GetComponent<Camera>().farClipPlane = 200;

            // Forced off here even if the saved setting is on; the saved value itself is left
            // unchanged.
            player.gameObject.transform.Find("FPS Player").transform.GetComponent<FPSPlayer>().autoFire = false;
        }
        
        if (GameData.instance.getSelectedLevelInformation(System.Convert.ToInt32(levelNo) - 1).lowHealth)
        {
            // Low-health levels start the player at 10 hit points.
            player.gameObject.transform.Find("FPS Player").transform.GetComponent<FPSPlayer>().hitPoints = 10;
        }
        
        // Grenade mode removes the M4, turns off auto fire and replaces the level's grenade count
        // with 100.
        if (GameData.instance.getSelectedLevelInformation(System.Convert.ToInt32(levelNo) - 1).grenadeMode)
        {
            m4.gameObject.transform.GetComponent<WeaponBehavior>().haveWeapon = false;
            player.gameObject.transform.Find("FPS Player").transform.GetComponent<FPSPlayer>().autoFire = false;
            grenade.GetComponent<WeaponBehavior>().ammo = 100;
        }
       

        // Enemies
        for (int i = 0; i < allLevels.gameObject.transform.GetChild(System.Convert.ToInt32(levelNo)-1).gameObject.transform.Find("Enemies").gameObject.transform.childCount; i++)
        {
            
            // Each enemy marker gets an independently chosen prefab from indices 0 to 5.
            int enemyRandNo = Random.Range(0, 6);

            // Spawned at the marker's position and rotation without a parent, so it is not removed
            // when the level object is deactivated.
            var tmpEnemy = Instantiate(enemyRefrance[enemyRandNo], allLevels.gameObject.transform.GetChild(System.Convert.ToInt32(levelNo)-1).gameObject.transform.Find("Enemies").gameObject.transform.GetChild(i).gameObject.transform.position, allLevels.gameObject.transform.GetChild(System.Convert.ToInt32(levelNo)-1).gameObject.transform.Find("Enemies").gameObject.transform.GetChild(i).gameObject.transform.rotation);
            // Tracked so the end-of-level cleanup can destroy it.
            levelResources.Add(tmpEnemy);
        }



        // health pack
        for (int i = 0;i < allLevels.gameObject.transform.GetChild(System.Convert.ToInt32(levelNo) - 1).gameObject.transform.Find("PickUp").gameObject.transform.Find("Health").gameObject.transform.childCount; i++)
        {
            // One health pickup per marker under PickUp/Health.
            var tmpHealthObj = Instantiate(healthRefrance, allLevels.gameObject.transform.GetChild(System.Convert.ToInt32(levelNo) - 1).gameObject.transform.Find("PickUp").gameObject.transform.Find("Health").gameObject.transform.GetChild(i).gameObject.transform.position, allLevels.gameObject.transform.GetChild(System.Convert.ToInt32(levelNo) - 1).gameObject.transform.Find("PickUp").gameObject.transform.Find("Health").gameObject.transform.GetChild(i).gameObject.transform.rotation);
            levelResources.Add(tmpHealthObj);
        }

        // Gun pick up
        for (int i = 0; i < allLevels.gameObject.transform.GetChild(System.Convert.ToInt32(levelNo) - 1).gameObject.transform.Find("PickUp").gameObject.transform.Find("Gun").gameObject.transform.childCount; i++)
        {
            // Gun markers spawn the M4 pickup prefab.
            var tmpGunObj = Instantiate(m4Refrance, allLevels.gameObject.transform.GetChild(System.Convert.ToInt32(levelNo) - 1).gameObject.transform.Find("PickUp").gameObject.transform.Find("Gun").gameObject.transform.GetChild(i).gameObject.transform.position, allLevels.gameObject.transform.GetChild(System.Convert.ToInt32(levelNo) - 1).gameObject.transform.Find("PickUp").gameObject.transform.Find("Gun").gameObject.transform.GetChild(i).gameObject.transform.rotation);
            levelResources.Add(tmpGunObj);
        }

        // Ammo pick up
        for (int i = 0; i < allLevels.gameObject.transform.GetChild(System.Convert.ToInt32(levelNo) - 1).gameObject.transform.Find("PickUp").gameObject.transform.Find("Ammo").gameObject.transform.childCount; i++)
        {
            // One ammo pickup per marker under PickUp/Ammo.
            var tmpAmmoObj = Instantiate(ammoRefrance, allLevels.gameObject.transform.GetChild(System.Convert.ToInt32(levelNo) - 1).gameObject.transform.Find("PickUp").gameObject.transform.Find("Ammo").gameObject.transform.GetChild(i).gameObject.transform.position, allLevels.gameObject.transform.GetChild(System.Convert.ToInt32(levelNo) - 1).gameObject.transform.Find("PickUp").gameObject.transform.Find("Ammo").gameObject.transform.GetChild(i).gameObject.transform.rotation);
            levelResources.Add(tmpAmmoObj);
        }

        // Grenade pick up
        for (int i = 0; i < allLevels.gameObject.transform.GetChild(System.Convert.ToInt32(levelNo) - 1).gameObject.transform.Find("PickUp").gameObject.transform.Find("Grenade").gameObject.transform.childCount; i++)
        {
            // One grenade pickup per marker under PickUp/Grenade.
            var tmpGrenadeObj = Instantiate(grenadeRefrance, allLevels.gameObject.transform.GetChild(System.Convert.ToInt32(levelNo) - 1).gameObject.transform.Find("PickUp").gameObject.transform.Find("Grenade").gameObject.transform.GetChild(i).gameObject.transform.position, allLevels.gameObject.transform.GetChild(System.Convert.ToInt32(levelNo) - 1).gameObject.transform.Find("PickUp").gameObject.transform.Find("Grenade").gameObject.transform.GetChild(i).gameObject.transform.rotation);
            levelResources.Add(tmpGrenadeObj);
        }



        // Level Things
        // Mines
        for (int i = 0; i < allLevels.gameObject.transform.GetChild(System.Convert.ToInt32(levelNo) - 1).gameObject.transform.Find("Objects").gameObject.transform.Find("Mine").gameObject.transform.childCount; i++)
        {
            // One mine per marker under Objects/Mine.
            var tmpMineObj = Instantiate(minefrance, allLevels.gameObject.transform.GetChild(System.Convert.ToInt32(levelNo) - 1).gameObject.transform.Find("Objects").gameObject.transform.Find("Mine").gameObject.transform.GetChild(i).gameObject.transform.position, allLevels.gameObject.transform.GetChild(System.Convert.ToInt32(levelNo) - 1).gameObject.transform.Find("Objects").gameObject.transform.Find("Mine").gameObject.transform.GetChild(i).gameObject.transform.rotation);
            levelResources.Add(tmpMineObj);
        }


        // Explosive barrel
        for (int i = 0; i < allLevels.gameObject.transform.GetChild(System.Convert.ToInt32(levelNo) - 1).gameObject.transform.Find("Objects").gameObject.transform.Find("ExplosiveBarrel").gameObject.transform.childCount; i++)
        {
            // One barrel per marker under Objects/ExplosiveBarrel.
            var tmpBarrelObj = Instantiate(explosiveBarrelRefrance, allLevels.gameObject.transform.GetChild(System.Convert.ToInt32(levelNo) - 1).gameObject.transform.Find("Objects").gameObject.transform.Find("ExplosiveBarrel").gameObject.transform.GetChild(i).gameObject.transform.position, allLevels.gameObject.transform.GetChild(System.Convert.ToInt32(levelNo) - 1).gameObject.transform.Find("Objects").gameObject.transform.Find("ExplosiveBarrel").gameObject.transform.GetChild(i).gameObject.transform.rotation);
            levelResources.Add(tmpBarrelObj);
        }


        // Escape Mode
        if (GameData.instance.getSelectedLevelInformation(System.Convert.ToInt32(levelNo) - 1).escapeMode)
        {
            // Escape levels need a DestinationPoint child; the destination prefab is placed at its
            // position and rotation.
            var tmpDestinationObj = Instantiate(destinationPointRefrance, allLevels.gameObject.transform.GetChild(System.Convert.ToInt32(levelNo)-1).gameObject.transform.Find("DestinationPoint").gameObject.transform.position, allLevels.gameObject.transform.GetChild(System.Convert.ToInt32(levelNo)-1).gameObject.transform.Find("DestinationPoint").gameObject.transform.rotation);
            levelResources.Add(tmpDestinationObj);
        }


        string tmpForMessage = GameData.instance.getSelectedLevelInformation(System.Convert.ToInt32(levelNo) - 1).getLevelDescription();

        StopAllCoroutines();
        // The handle is stored so the objective buttons can stop this typing before starting
        // another.
        printTextCoroutine = StartCoroutine(typeMyMessage(tmpForMessage));

        
        // The game starts unpaused, so the first end-of-level button shows the regular
        // interstitial.
        pauseButtonClick = false;

        // Shows the cash bonus that WaitForCompleteScreen later adds to GameCash.
        levelBonus.text = GameData.instance.getSelectedLevelInformation(System.Convert.ToInt32(levelNo) - 1).levelCompleteCashBonus.ToString();
    }



    /// <summary>
    /// Clears the text, then appends one character and plays the tick sound every 0.05 s, so a
    /// 40-character message takes about 2 s. WaitForSeconds runs on scaled time, so typing stalls
    /// while timeScale is 0.
    /// </summary>
    IEnumerator typeMyMessage(string _message)
    {
        // set a empty layer for typing out message: makes easy to stop typig function
        levelDescriptionText.text = string.Empty;

        // iterate over every character of the message
        for (int i = 0; i < _message.Length; i++)
        {
            // get every character of show message letter by letter
            char typig_msg = _message[i];

            // show that message to the empty string which is visible on the screen
            // concating the message after every iterate allow to tie out the message
            levelDescriptionText.text += typig_msg;

            // play a sound after every single character
            audio.Play();

            // give some time to take pause for letter by letter type out
            yield return new WaitForSeconds(0.05f);
        }
    }

    // Continue Click
    public void ObjectiveContinue()
    {
        AudioClipFiles.instance.PlayUIButtonSound();

        // Stops typing before hiding the panel so no more characters or sounds follow.
        StopCoroutine(printTextCoroutine);

        levelObjective.gameObject.SetActive(false);
    }



    // Show Objective
    public void ShowObjective()
    {
        AudioClipFiles.instance.PlayUIButtonSound();

        // Reopens the panel and restarts typing from an empty text, discarding any partial
        // message.
        levelObjective.gameObject.SetActive(true);


        string tmpForMessage = GameData.instance.getSelectedLevelInformation(System.Convert.ToInt32(levelNo) - 1).getLevelDescription();

        // Stopping the old handle first keeps two typing coroutines from appending to the same
        // text.
        StopCoroutine(printTextCoroutine);
        printTextCoroutine = StartCoroutine(typeMyMessage(tmpForMessage));
    }


    /// <summary>
    /// Polls the player and weapon state every frame instead of being notified of changes.
    /// </summary>
    private void Update()
    {
        // Bullets bullets Amount
        bulletsAmmoCountText.text = System.Convert.ToString(player.gameObject.transform.Find("FPS Weapons").gameObject.transform.GetComponent<PlayerWeapons>().CurrentWeaponBehaviorComponent.ammo);
        // Shows bullets left alongside the ammo value of the current weapon.
        bulletsLeftCountText.text = System.Convert.ToString(player.gameObject.transform.Find("FPS Weapons").gameObject.transform.GetComponent<PlayerWeapons>().CurrentWeaponBehaviorComponent.bulletsLeft);


        // Grenade Amount
        grenadeText.text = System.Convert.ToString(grenade.transform.GetComponent<WeaponBehavior>().ammo);


        // Ads Option
        if (player.gameObject.transform.Find("FPS Player").transform.GetComponent<FPSPlayer>().hitPoints < 80)
        {
            // Below 80 hit points the button appears only once a rewarded video is ready; if none
            // is ready, the button keeps whatever state it already had.
            if (AdvertisementManager.instance.RewardedVideoReady)
            {
                healthPackButton.gameObject.SetActive(true);
            }
        }
        else
        {
            // At 80 hit points or more the button is always hidden.
            healthPackButton.gameObject.SetActive(false);
        }


        // Above 90 hit points regeneration is switched off; nothing here switches it back on.
        if (player.gameObject.transform.Find("FPS Player").transform.GetComponent<FPSPlayer>().hitPoints > 90)
        {
            player.gameObject.transform.Find("FPS Player").transform.GetComponent<FPSPlayer>().regenerateHealth = false;
        }
    }


    #region Menu Interface


    public void HealthPackAds()
    {
        AudioClipFiles.instance.PlayUIButtonSound();

        // Asks AdvertisementManager for a health-pack reward; granting the reward is left to that
        // manager.
        AdvertisementManager.instance.ShowRewardedVideo(null, AdvertisementManager.RewardType.HealthPack);
    }

    // Pause Game
    public void PauseGame()
    {
        AudioClipFiles.instance.PlayUIButtonSound();

        // Pausing also requests a rewarded video with no reward attached.
        AdvertisementManager.instance.ShowRewardedVideo(null, AdvertisementManager.RewardType.NoReward);

        AudioClipFiles.instance.PauseAllMusic();


        // Freezing time also halts coroutines waiting on WaitForSeconds, such as the typing
        // effect.
        Time.timeScale = 0f;
        gameUi.gameObject.SetActive(false);
        pauseScreen.gameObject.SetActive(true);

        // Remembered so the menu buttons on the pause screen show the AdMob interstitial.
        pauseButtonClick = true;
      
    }


    // Resume Game
    public void ResumeGame()
    {
        // audio source
        AudioClipFiles.instance.PlayUIButtonSound();

        // Undoes PauseGame in reverse: time, UI panels, the pause flag, then the music.
        Time.timeScale = 1f;
        gameUi.gameObject.SetActive(true);
        pauseScreen.gameObject.SetActive(false);

        pauseButtonClick = false;

        AudioClipFiles.instance.ResumeAllMusic();
    }


    // Level Faild
    public void LevelFaild()
    {
        // Started by name, so the string must match the coroutine's method name exactly.
        StartCoroutine("WaitForFaildScreen");
    }

    // Level Complete
    public void LevelComplete()
    {
        // Started by name, so the string must match the coroutine's method name exactly.
        StartCoroutine("WaitForCompleteScreen");
    }


    // Go To Main Menu
    public void GoToMainMenu()
    {
        AudioClipFiles.instance.PlayUIButtonSound();

        // After a pause the AdMob interstitial is shown; otherwise the default one is.
        if (!pauseButtonClick)
        {

            AdvertisementManager.instance.ShowInterstitial();
        }
        else
        {
            AdvertisementManager.instance.ShowInterstitial_Admob(); 
        }
        
        // Time.timeScale is global and survives scene loads, so it is reset before leaving for the
        // Menu scene.
        Time.timeScale = 1f;

        // Show loading screen
        loadingScreen.gameObject.SetActive(true);

        // Loads the Menu scene while the loading screen shows progress.
        StartCoroutine(LoadAsynchronously("Menu"));
    }


    // Level Restart
    public void LevelRestart()
    {
        // Restart leaves the saved level number untouched, so reloading this scene replays the
        // same level; Awake then resets timeScale to 1.
        AudioClipFiles.instance.PlayUIButtonSound();


        if (!pauseButtonClick)
        {

            AdvertisementManager.instance.ShowInterstitial();
        }
        else
        {
            AdvertisementManager.instance.ShowInterstitial_Admob();
        }


        // Show loading screen
        loadingScreen.gameObject.SetActive(true);

        // Restart Current scene
        StartCoroutine(LoadAsynchronously(SceneManager.GetActiveScene().name));
    }


    // Next Level
    public void NextLevel()
    {
        AudioClipFiles.instance.PlayUIButtonSound();


        if (!pauseButtonClick)
        {

            AdvertisementManager.instance.ShowInterstitial();
        }
        else
        {
            AdvertisementManager.instance.ShowInterstitial_Admob();
        }


        // Show loading screen
        loadingScreen.gameObject.SetActive(true);


        // Advances only while a next level exists: with 5 levels, "04" becomes "05", but "05"
        // stays "05" and the last level is replayed.
        int tmpNextLevel = System.Convert.ToInt32(levelNo);

        if (tmpNextLevel + 1 <= allLevels.gameObject.transform.childCount)
        {
            tmpNextLevel++;
        }

        // Setting next level levelnumber
        PlayerPrefs.SetString(StaticKey.LevelToPlay, tmpNextLevel.ToString("00"));

        // Reloads this same scene; its Awake then reads the updated level number from PlayerPrefs.
        StartCoroutine(LoadAsynchronously(SceneManager.GetActiveScene().name));
    }


    // Coroutines


    // Destroy Level Resources
    IEnumerator DestroyLevelResources()
    {
        // Yields once before destroying the spawned objects.
        yield return new WaitForSeconds(0f);

        // Only the spawned copies are destroyed; the markers under allLevels stay for the next
        // load.
        foreach (GameObject tmpResource in levelResources)
        {
            Destroy(tmpResource);
        }
    }


    /// <summary>
    /// Hides the pain fade, crosshair and hitmarker so they do not sit on top of the result
    /// screens.
    /// </summary>
    private void PlayerUiDisable()
    {
        player.gameObject.transform.Find("FPS Player").gameObject.GetComponent<FPSPlayer>().painFadeObj.gameObject.SetActive(false);

        player.gameObject.transform.Find("FPS Player").gameObject.GetComponent<FPSPlayer>().crosshairUiObj.gameObject.SetActive(false);

        player.gameObject.transform.Find("FPS Player").gameObject.GetComponent<FPSPlayer>().hitmarkerUiObj.gameObject.SetActive(false);

    }

    // Load scene aync
    IEnumerator LoadAsynchronously(string sceneName)
    {
        // Unity reports progress up to 0.9 while loading, and the rest once the scene activates.
        AsyncOperation operation = SceneManager.LoadSceneAsync(sceneName);

        // loading scene
        // build loading feature
        while (!operation.isDone)
        {

            // Dividing by 0.9 rescales that range to 0–1: raw 0.45 becomes 0.5 and raw 0.9 becomes
            // 1.
            float progress = Mathf.Clamp01(operation.progress / 0.9f);
            

            slider.value = progress;



            // For progress 0.5 this gives 50, shown as "49 %"; any value above zero is shown one
            // lower, so the text tops out at "99 %", while 0 stays "0 %".
            int tmpProgress = (int)(progress * 100);

            if (tmpProgress > 0)
            {
                progressText.text = (tmpProgress-1) + " %";
            }
            else
            {
                progressText.text = (tmpProgress) + " %";
            }

            // Yields null so the loop checks progress once per frame.
            yield return null;

        }
    }


    // Wait For Complete Screen
    IEnumerator WaitForCompleteScreen()
    {
        // Gives two seconds of scaled time before the screen appears; a pause during this wait
        // delays it.
        yield return new WaitForSeconds(2);

        // Destroy Level Resources
        StartCoroutine("DestroyLevelResources");

        // Show Complete Screen
        Time.timeScale = 0f;
        gameUi.gameObject.SetActive(false);

        // Disable Player Ui
        PlayerUiDisable();

        // The completed level is recorded only when a later level exists, so finishing the last
        // level saves nothing here.
        int tmpNextLevel = System.Convert.ToInt32(levelNo);

        if (tmpNextLevel + 1 <= allLevels.gameObject.transform.childCount)
        {
            // Save Level Completed User Base, never below a later level completed before
            PlayerPrefs.SetInt(StaticKey.LevelCompleteByUser, System.Math.Max(PlayerPrefs.GetInt(StaticKey.LevelCompleteByUser, 0), System.Convert.ToInt32(levelNo)));
        }

        // show level complete screen
        levelCompleteScreen.gameObject.SetActive(true);

        // The bonus is paid when the complete screen appears.
        GameCash.instance.AddCash(GameData.instance.getSelectedLevelInformation(System.Convert.ToInt32(levelNo) - 1).levelCompleteCashBonus);


        AudioClipFiles.instance.PauseAllMusic();
    }


    // Wait For Faild Screen
    IEnumerator WaitForFaildScreen()
    {
        // Same two-second delay and teardown as completion, but with no progress saved and no cash
        // paid.
        yield return new WaitForSeconds(2);

        // Destroy Level Resources
        StartCoroutine("DestroyLevelResources");

        // Show Faild Screen
        Time.timeScale = 0f;
        gameUi.gameObject.SetActive(false);

        // Disable Player Ui
        PlayerUiDisable();


        // show level faild screen
        levelFaildScreen.gameObject.SetActive(true);

        AudioClipFiles.instance.PauseAllMusic();
    }


    /// <summary>
    /// Hides the switch button, then, on levels that allow weapons, gives the MP5, shotgun and AK47
    /// according to their purchase flags. The switch button is shown again if at least one of the
    /// three is owned; Awake's later mode blocks can still override these values.
    /// </summary>
    private void CheckPlayerWeapon()
    {

        // No Switch Gun Button
        gunSwitchButton.gameObject.SetActive(false);

        // if the level allows weapons
        if (!GameData.instance.getSelectedLevelInformation(System.Convert.ToInt32(levelNo) - 1).noWeapons)
        {


            // Checking bought weapons
            mp5.gameObject.transform.GetComponent<WeaponBehavior>().haveWeapon = System.Convert.ToBoolean(PlayerPrefs.GetInt(StaticKey.Product_MP5, 0));
            // An unsaved purchase flag defaults to 0, which means the gun is not owned.
            shootGun.gameObject.transform.GetComponent<WeaponBehavior>().haveWeapon = System.Convert.ToBoolean(PlayerPrefs.GetInt(StaticKey.Product_ShootGun, 0));
            ak47.gameObject.transform.GetComponent<WeaponBehavior>().haveWeapon = System.Convert.ToBoolean(PlayerPrefs.GetInt(StaticKey.Product_AK47, 0));


            // Switch Gun Button SetActive True
            if (System.Convert.ToBoolean(PlayerPrefs.GetInt(StaticKey.Product_MP5, 0)) || System.Convert.ToBoolean(PlayerPrefs.GetInt(StaticKey.Product_ShootGun, 0)) || System.Convert.ToBoolean(PlayerPrefs.GetInt(StaticKey.Product_AK47, 0)))
            {
                // Sniper mode in Awake hides this button again after this point.
                gunSwitchButton.gameObject.SetActive(true);
            }
        }
    }


    public void WeaponReload()
    {
        AudioClipFiles.instance.PlayUIButtonSound();
        // Reloads whichever weapon is currently selected.
        player.gameObject.transform.Find("FPS Weapons").gameObject.transform.GetComponent<PlayerWeapons>().CurrentWeaponBehaviorComponent.WeaponReload();
    }


    /// <summary>
    /// Flips the saved auto-fire setting, the toggle colour, the second fire button and
    /// FPSPlayer.autoFire together.
    /// </summary>
    public void AutoFireOnOff()
    {
        AudioClipFiles.instance.PlayUIButtonSound();

        // Reads the saved setting rather than FPSPlayer.autoFire, and the new state is its
        // opposite.
        bool autoFireMode = System.Convert.ToBoolean(PlayerPrefs.GetInt(StaticKey.AutoFire, 1));


        if (autoFireMode)
        {
            autoFireOnOffButton.gameObject.transform.GetComponent<Image>().color = autoFireOff;
            PlayerPrefs.SetInt(StaticKey.AutoFire, 0);

            fireButtonRight.gameObject.SetActive(true);
        }
        else
        {
            autoFireOnOffButton.gameObject.transform.GetComponent<Image>().color = autoFireOn;
            PlayerPrefs.SetInt(StaticKey.AutoFire, 1);

            fireButtonRight.gameObject.SetActive(false);
        }


        // Applies the opposite of the value read above, matching what was just saved.
        player.gameObject.transform.Find("FPS Player").transform.GetComponent<FPSPlayer>().autoFire = !autoFireMode;
        
    }


    #endregion


}
