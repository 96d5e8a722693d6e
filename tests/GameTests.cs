/*
 * Drives the game end to end through xUnit: each test wipes saved preferences, loads the start
 * scenes through GameHost and takes back the GameManager, then calls its button handlers and steps
 * the engine by frames or seconds before checking UI objects, saved PlayerPrefs, spawned level
 * resources and the ad and audio logs. Start must come first in every test, since it resets the
 * shared static state. After any scene load the old GameManager is destroyed, so later checks read
 * GameHost.game again. Level 01 is the default, 02 starts in sniper mode and 03 is the last of
 * three.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The engine's state is static: one test at a time
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    // A new player: nothing saved but what the test sets, then the start's scenes loaded
    static GameManager Start(string level = null, string boughtGun = null)
    {
        // Wiping every saved key first means each test sees the game's defaults (level 01, auto
        // fire on, no cash) unless it sets a key itself.
        PlayerPrefs.DeleteAll();
        if (level != null) PlayerPrefs.SetString(StaticKey.LevelToPlay, level);
        if (boughtGun != null) PlayerPrefs.SetInt(boughtGun, 1);
        // The ad log is cleared so that LastAd reports only requests made in this test.
        AdvertisementManager.instance.asked.Clear();
        GameHost.Start();
        // The GameManager is taken after GameHost.Start has loaded the scenes, so it belongs to
        // the freshly loaded game.
        return GameHost.game;
    }

    /// <summary>
    /// One engine step of GameHost.frameTime, used where a check needs exactly one Update to have
    /// run.
    /// </summary>
    static void Frame() => Engine.RunFrame(GameHost.frameTime);
    static FPSPlayer Player(GameManager game) => game.player.transform.Find("FPS Player").GetComponent<FPSPlayer>();
    static WeaponBehavior Current(GameManager game) => game.player.transform.Find("FPS Weapons").GetComponent<PlayerWeapons>().CurrentWeaponBehaviorComponent;
    static WeaponBehavior Weapon(GameObject gun) => gun.GetComponent<WeaponBehavior>();
    /// <summary>
    /// Last() throws when nothing was asked, so a test reading this fails if no ad request was made
    /// at all.
    /// </summary>
    static string LastAd => AdvertisementManager.instance.asked.Last();
    static bool MusicPlays => AudioClipFiles.instance.musicSource.isPlaying;

    /// <summary>
    /// With nothing saved, the game opens on the first level child, places the player at its Player
    /// point and spawns 14 objects, 4 of them enemies.
    /// </summary>
    [Fact]
    public void StartLevelSetsUpTheSavedLevel()
    {
        GameManager game = Start();
        Transform levels = game.allLevels.transform;

        Assert.Equal("06", game.levelEnemyCountText.text);
        Assert.Equal(new[] { true, false, false }, Enumerable.Range(0, 3).Select(i => levels.GetChild(i).gameObject.activeSelf));
        Assert.Equal(levels.GetChild(0).Find("Player").position, game.player.transform.position);
        Assert.False(game.gunSwitchButton.activeSelf);
        Assert.True(Player(game).autoFire);
        Assert.Equal(game.autoFireOn, game.autoFireOnOffButton.GetComponent<Image>().color);
        Assert.False(game.fireButtonRight.activeSelf);
        Assert.Same(Weapon(game.m4), Current(game));
        Assert.Equal(120, Weapon(game.m4).ammo);
        Assert.Equal(3, Weapon(game.grenade).ammo);
        List<GameObject> spawned = GameHost.LevelResources();
        Assert.Equal(14, spawned.Count);
        Assert.Equal(4, spawned.Count(o => o.name.StartsWith("Enemy ")));
        Assert.Equal(levels.GetChild(0).Find("Enemies").GetChild(0).position, spawned[0].transform.position);
        Assert.Equal("500", game.levelBonus.text);
        Assert.True(MusicPlays);

        // Right after start the description shows one character, and 0.06 seconds of frames add
        // one more; three seconds more finish the whole text.
        Assert.Equal("C", game.levelDescriptionText.text);
        GameHost.RunSeconds(0.06f);
        Assert.Equal("Cl", game.levelDescriptionText.text);
        GameHost.RunSeconds(3);
        Assert.Equal(GameData.instance.levelInformation[0].levelDescription, game.levelDescriptionText.text);
    }

    [Fact]
    public void HudFollowsTheWeaponsAndHealthEveryFrame()
    {
        GameManager game = Start();
        Weapon(game.m4).ammo = 50;
        Weapon(game.m4).bulletsLeft = 7;
        Weapon(game.grenade).ammo = 4;
        FPSPlayer player = Player(game);
        player.hitPoints = 79;
        // With 79 hit points the health pack button shows, and at 80 it hides, so the cut-off lies
        // between 79 and 80.
        Frame();
        Assert.Equal(new[] { "50", "7", "4" }, new[] { game.bulletsAmmoCountText.text, game.bulletsLeftCountText.text, game.grenadeText.text });
        Assert.True(game.healthPackButton.activeSelf);

        player.hitPoints = 80;
        Frame();
        Assert.False(game.healthPackButton.activeSelf);

        // Switched off at 100 already: on again, it stays on at 90
        player.regenerateHealth = true;
        player.hitPoints = 90;
        // Turned back on at 90 it stays on, but at 91 the next frame switches it off, so the
        // cut-off lies between 90 and 91.
        Frame();
        Assert.True(player.regenerateHealth);
        player.hitPoints = 91;
        Frame();
        Assert.False(player.regenerateHealth);
    }

    [Fact]
    public void ObjectiveContinueStopsTypingAndShowObjectiveTypesAgain()
    {
        GameManager game = Start();
        // Continuing stops the typing where it was: after a second the text still holds only its
        // first character.
        game.ObjectiveContinue();
        GameHost.RunSeconds(1);
        Assert.False(game.levelObjective.activeSelf);
        Assert.Equal("C", game.levelDescriptionText.text);

        // Showing the objective again restarts the typing from the start and reaches the full
        // description within three seconds.
        game.ShowObjective();
        Assert.True(game.levelObjective.activeSelf);
        GameHost.RunSeconds(3);
        Assert.Equal(GameData.instance.levelInformation[0].levelDescription, game.levelDescriptionText.text);
    }

    [Fact]
    public void PauseAndResume()
    {
        GameManager game = Start();
        game.PauseGame();
        // Pausing asks for a rewarded video with no reward, stops the music and sets timeScale to
        // 0; resuming restores all of these.
        Assert.Equal("RewardedVideo NoReward", LastAd);
        Assert.False(MusicPlays);
        Assert.Equal(0f, Time.timeScale);
        Assert.False(game.gameUi.activeSelf);
        Assert.True(game.pauseScreen.activeSelf);

        game.ResumeGame();
        Assert.True(MusicPlays);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(game.gameUi.activeSelf);
        Assert.False(game.pauseScreen.activeSelf);
    }

    // What the complete and failed screens share
    static void AssertLevelOver(GameManager game)
    {
        // Unity's == reports a destroyed object as null, so this passes only when every spawned
        // level resource has been destroyed.
        Assert.All(GameHost.LevelResources(), o => Assert.True(o == null));
        Assert.Equal(0f, Time.timeScale);
        Assert.False(game.gameUi.activeSelf);
        FPSPlayer player = Player(game);
        Assert.False(player.painFadeObj.activeSelf || player.crosshairUiObj.activeSelf || player.hitmarkerUiObj.activeSelf);
        Assert.False(MusicPlays);
    }

    [Fact]
    public void LevelCompleteAfterTwoSecondsSavesAndPays()
    {
        GameManager game = Start();
        // Pressed while the objective is still being typed
        GameHost.RunSeconds(0.5f);
        game.LevelComplete();
        // At 1.9 seconds the complete screen is still hidden and at 2.1 it shows, so the delay
        // falls between those times.
        GameHost.RunSeconds(1.9f);
        Assert.False(game.levelCompleteScreen.activeSelf);
        GameHost.RunSeconds(0.2f);

        Assert.True(game.levelCompleteScreen.activeSelf);
        AssertLevelOver(game);
        Assert.Equal(1, PlayerPrefs.GetInt(StaticKey.LevelCompleteByUser, 0));
        // The 500 cash matches the level bonus that the first level's start showed.
        Assert.Equal(500, PlayerPrefs.GetInt(StaticKey.Cash, 0));

        // A replay of an earlier level keeps a later level's completion
        PlayerPrefs.SetInt(StaticKey.LevelCompleteByUser, 2);
        SceneManager.LoadScene("Game");
        // Level 01 is completed while 2 is saved, and the saved value must stay 2 rather than drop
        // back to 1.
        GameHost.game.LevelComplete();
        GameHost.RunSeconds(2.1f);
        Assert.Equal(2, PlayerPrefs.GetInt(StaticKey.LevelCompleteByUser, 0));
    }

    [Fact]
    public void LevelFaildAfterTwoSecondsSavesNothing()
    {
        GameManager game = Start();
        // The typing is allowed to finish before failing, unlike the complete test, which presses
        // while it is still typing.
        GameHost.RunSeconds(3);
        game.LevelFaild();
        GameHost.RunSeconds(2.1f);

        Assert.True(game.levelFaildScreen.activeSelf);
        Assert.False(game.levelCompleteScreen.activeSelf);
        AssertLevelOver(game);
        // The default of -1 tells a missing key apart from a saved 0, so this proves nothing was
        // written.
        Assert.Equal(-1, PlayerPrefs.GetInt(StaticKey.LevelCompleteByUser, -1));
        Assert.Equal(0, PlayerPrefs.GetInt(StaticKey.Cash, 0));
    }

    [Fact]
    public void GoToMainMenuShowsTheLoadAndLoadsMenu()
    {
        GameManager game = Start();
        game.GoToMainMenu();
        Assert.Equal("Interstitial", LastAd);
        Assert.True(game.loadingScreen.activeSelf);

        // The text shows one lower than the progress
        var texts = new List<string> { game.progressText.text };
        // One text is collected per frame until the active scene leaves Game, so the list holds
        // the starting text plus one per loading frame.
        while (SceneManager.GetActiveScene().name == "Game")
        {
            Frame();
            texts.Add(game.progressText.text);
        }
        Assert.Equal(new[] { "0 %", "32 %", "65 %", "99 %", "99 %" }, texts);
        Assert.Equal(1f, game.slider.value);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        // The old GameManager was destroyed with its scene, which Unity's == reports as null.
        Assert.True(game == null);
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void LeavingFromThePauseScreenShowsTheAdMobInterstitial()
    {
        GameManager game = Start();
        game.PauseGame();
        game.GoToMainMenu();
        // After a pause, leaving asks for the AdMob interstitial instead of the plain one and puts
        // timeScale back to 1 even though the pause set it to 0.
        Assert.Equal("Interstitial_Admob", LastAd);
        Assert.Equal(1f, Time.timeScale);
        GameHost.RunSeconds(0.2f);
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LevelRestartLoadsTheSameLevelAgain()
    {
        GameManager game = Start();
        game.LevelRestart();
        Assert.Equal("Interstitial", LastAd);
        Assert.True(game.loadingScreen.activeSelf);
        GameHost.RunSeconds(0.2f);

        Assert.True(game == null);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.True(GameHost.game.allLevels.transform.GetChild(0).gameObject.activeSelf);
        // Only live objects are counted, because the previous level's resources may still sit in
        // the list as destroyed entries.
        Assert.Equal(14, GameHost.LevelResources().Count(o => o != null));
    }

    [Fact]
    public void NextLevelSavesAndSetsUpTheNextLevel()
    {
        Start().NextLevel();
        // The next level is saved at once, before its scene has loaded.
        Assert.Equal("02", PlayerPrefs.GetString(StaticKey.LevelToPlay));
        GameHost.RunSeconds(0.2f);

        Assert.True(GameHost.game.allLevels.transform.GetChild(1).gameObject.activeSelf);
        Assert.Equal("03", GameHost.game.levelEnemyCountText.text);
    }

    [Fact]
    public void TheLastLevelSavesNoCompletionAndStaysLast()
    {
        // Starting on 03, the last level: completing pays its 1500 bonus but saves no completion,
        // and NextLevel keeps 03.
        GameManager game = Start("03");
        GameHost.RunSeconds(3);
        game.LevelComplete();
        GameHost.RunSeconds(2.1f);
        Assert.True(game.levelCompleteScreen.activeSelf);
        Assert.Equal(-1, PlayerPrefs.GetInt(StaticKey.LevelCompleteByUser, -1));
        Assert.Equal(1500, PlayerPrefs.GetInt(StaticKey.Cash, 0));

        game.NextLevel();
        Assert.Equal("03", PlayerPrefs.GetString(StaticKey.LevelToPlay));
        GameHost.RunSeconds(0.2f);
        Assert.True(GameHost.game.allLevels.transform.GetChild(2).gameObject.activeSelf);
    }

    [Fact]
    public void WeaponReloadFillsTheMagazine()
    {
        GameManager game = Start();
        game.WeaponReload();
        Frame();
        Assert.Equal("100", game.bulletsAmmoCountText.text);
        Assert.Equal("30", game.bulletsLeftCountText.text);
    }

    [Fact]
    public void AutoFireOnOffFlipsTheSavedSettingWhichTheNextLevelStartReads()
    {
        GameManager game = Start();
        game.AutoFireOnOff();
        // The fallback of 1 makes this pass only if a 0 was really written; the later check uses a
        // fallback of 0 for the same reason.
        Assert.Equal(0, PlayerPrefs.GetInt(StaticKey.AutoFire, 1));
        Assert.Equal(game.autoFireOff, game.autoFireOnOffButton.GetComponent<Image>().color);
        Assert.True(game.fireButtonRight.activeSelf);
        Assert.False(Player(game).autoFire);

        // Reloading the scene makes the new GameManager read the saved setting, so auto fire stays
        // off in the next level.
        SceneManager.LoadScene("Game");
        game = GameHost.game;
        Assert.Equal(game.autoFireOff, game.autoFireOnOffButton.GetComponent<Image>().color);
        Assert.True(game.fireButtonRight.activeSelf);
        Assert.False(Player(game).autoFire);

        game.AutoFireOnOff();
        Assert.Equal(1, PlayerPrefs.GetInt(StaticKey.AutoFire, 0));
        Assert.Equal(game.autoFireOn, game.autoFireOnOffButton.GetComponent<Image>().color);
        Assert.False(game.fireButtonRight.activeSelf);
        Assert.True(Player(game).autoFire);
    }

    [Fact]
    public void HealthPackAdsAsksForAHealthPackVideo()
    {
        Start().HealthPackAds();
        Assert.Equal("RewardedVideo HealthPack", LastAd);
        // Besides asking for the video, the handler plays a sound on the sound source.
        Assert.True(AudioClipFiles.instance.soundSource.isPlaying);
    }

    [Fact]
    public void GrenadeLabelWritesChangesInItsColourWhileShowMagsIsOn()
    {
        GameManager game = Start();
        GrenadText label = game.gameUi.transform.Find("Grenade Label").GetComponent<GrenadText>();
        Text text = label.GetComponent<Text>();
        Assert.Equal(label.textColor, text.color);

        label.grenadGui = 4;
        Frame();
        Assert.Equal("4", text.text);

        // With showMags off, changes are not written and the label keeps "4"; turning it back on
        // writes the pending 5.
        label.showMags = false;
        label.grenadGui = 5;
        Frame();
        Assert.Equal("4", text.text);
        label.showMags = true;
        Frame();
        Assert.Equal("5", text.text);

        // Hidden and shown again with the game UI, it writes again
        text.text = "";
        // Pausing hides the game UI and resuming shows it again, which should make the label write
        // even though its value has not changed.
        game.PauseGame();
        game.ResumeGame();
        Frame();
        Assert.Equal("5", text.text);
    }

    [Fact]
    public void PremiumWeaponGivesOneBoughtLikeGunAsTheFirstWeapon()
    {
        Start("02");
        // Level 02 starts in sniper mode, so the test turns that off in the shared data and
        // reloads the scene to see the premium gun chosen instead.
        GameData.instance.levelInformation[1].sniperMode = false;
        SceneManager.LoadScene("Game");
        Frame();
        GameManager game = GameHost.game;

        GameObject[] guns = { game.shootGun, game.mp5, game.ak47 };
        // Assert.Single fails unless exactly one of the three guns is owned, and it returns that
        // gun.
        GameObject given = Assert.Single(guns, gun => Weapon(gun).haveWeapon);
        Assert.Same(Weapon(given), Current(game));
        Assert.False(Weapon(game.m4).haveWeapon);
    }

    [Fact]
    public void SniperModeOverridesThePremiumGunAndLowHealthStartsAtTen()
    {
        // Without changes, level 02 still gives a premium gun, but the sniper becomes current, the
        // movement and fire-mode controls hide and the cameras draw to 200.
        GameManager game = Start("02");
        Assert.Single(new[] { game.shootGun, game.mp5, game.ak47 }, gun => Weapon(gun).haveWeapon);
        Assert.Same(Weapon(game.sniper), Current(game));
        Assert.False(game.joystick.activeSelf || game.gunSwitchButton.activeSelf || game.autoFireOnOffButton.activeSelf || game.fireButtonRight.activeSelf);
        Assert.True(game.fireButton.activeSelf);
        Assert.Equal(200f, game.cam.GetComponent<Camera>().farClipPlane);
        Assert.Equal(200f, game.camWeapon.GetComponent<Camera>().farClipPlane);
        Assert.False(Player(game).autoFire);
        // Ten hit points is below the health pack cut-off of 80, so the button shows from the
        // start.
        Assert.Equal(10f, Player(game).hitPoints);
        Assert.True(game.healthPackButton.activeSelf);
    }

    [Fact]
    public void NoWeaponsGrenadeModeAndEscapeMode()
    {
        GameManager game = Start("03");
        // With no guns on level 03, the current weapon is the first one in the weapon order, the
        // M4 is not owned and the grenade count is 100.
        Assert.Same(Current(game), game.player.transform.Find("FPS Weapons").GetComponent<PlayerWeapons>().weaponOrder[0].GetComponent<WeaponBehavior>());
        Assert.False(Weapon(game.m4).haveWeapon);
        Assert.False(Player(game).autoFire);
        Assert.Equal(100, Weapon(game.grenade).ammo);
        // The destination marker is spawned last and sits at level 03's DestinationPoint.
        GameObject destination = GameHost.LevelResources().Last();
        Assert.Equal("Destination Point(Clone)", destination.name);
        Assert.Equal(game.allLevels.transform.GetChild(2).Find("DestinationPoint").position, destination.transform.position);
    }

    [Fact]
    public void SwitchGunButtonShowsOnlyWithABoughtGunOnALevelWithWeapons()
    {
        // Owning the bought MP5 shows the switch button on level 01.
        GameManager game = Start("01", StaticKey.Product_MP5);
        Assert.True(game.gunSwitchButton.activeSelf);
        Assert.True(Weapon(game.mp5).haveWeapon);

        // Start wipes prefs again, so the MP5 is bought anew, yet on level 03 it is not given and
        // the button stays hidden.
        game = Start("03", StaticKey.Product_MP5);
        Assert.False(game.gunSwitchButton.activeSelf);
        Assert.False(Weapon(game.mp5).haveWeapon);
    }
}
