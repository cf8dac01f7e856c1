/*
 * Tests the menu behaviour by building each component in a scene host, setting its public fields
 * by hand and advancing the host with Host.Step or Host.Run before asserting. The components
 * covered are the splash screen's first-run setup and timed scene switch, the controls scaler,
 * settings, music, saga and challenge selection, character choice and the hint window. State kept
 * in DataManager and PlayerPrefs is set before a component is made, so its first update reads that
 * state. The Splash, Saga and Entry helpers return configured components, which individual tests
 * then adjust.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Builds a splash controller with a 4-second timer, a 60 fps target and a 720 target
    /// resolution. The timer decides when the scene switches, and the resolution and frame rate
    /// reappear as the screen and frame-rate asserts of the first-run test.
    /// </summary>
    SplashScreenController Splash()
    {
        var splash = Make<SplashScreenController>("SplashScreenController");
        splash.targetFPS = 60;
        splash.targetResolution = 720;
        splash.timer = 4;
        return splash;
    }

    [Fact]
    public void SplashInitialisesTheGameAndLoadsTheControlsSceneOnAFirstRun()
    {
        // Clearing every preference makes this a first run: no controls scale flag exists, so the
        // splash must route to the controls scene and write all defaults.
        PlayerPrefs.DeleteAll();
        Splash();
        // 3.9 seconds is just short of the 4-second timer, so no scene has been loaded and the
        // active name is still empty. The extra 0.2 seconds bring the total to 4.1, past the
        // timer.
        Host.Run(3.9f);
        Assert.Equal("", SceneManager.GetActiveScene().name);
        Host.Run(0.2f);
        Assert.Equal("AdjustPlayerControls", SceneManager.GetActiveScene().name);
        // The defaults written on a first run are Rice as character, level 1 with 25 exp to the
        // next level, the Double Strike combo, quality 2 in both the preference and the live
        // setting, and a music volume of 1.
        Assert.Equal("Rice", DataManager.GetCharacter());
        Assert.Equal(1, DataManager.GetStat(DataManager.level));
        Assert.Equal(25, DataManager.GetStat(DataManager.expToLevelUp));
        Assert.Equal("Combo - Double Strike", DataManager.GetEquip(DataManager.comboAttack));
        Assert.Equal(2, PlayerPrefs.GetInt("Graphics Quality"));
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.Equal(1f, PlayerPrefs.GetFloat("Music Volume"));
        Assert.Equal(720, Screen.height);
        Assert.Equal(1280, Screen.width);
        Assert.Equal(60, Application.targetFrameRate);
        // Besides the defaults, the splash makes Play Games the active social platform and sets
        // rewardDeactivate.
        Assert.Same(GooglePlayGames.PlayGamesPlatform.Instance, Social.Active);
        Assert.True(DataManager.rewardDeactivate);
    }

    [Fact]
    public void SplashLoadsTheMainMenuOnceTheControlsScaleWasSet()
    {
        // The flag is stored as the string True. With it present the splash skips the controls
        // scene, and at 4.1 seconds it has passed its timer and loaded the main menu.
        PlayerPrefs.SetString("Init Controls Scale", "True");
        Splash();
        Host.Run(4.1f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SplashRebuildsTheExpThresholdFromTheLevelAndClampsTheProgress()
    {
        // 30 exp against the starting threshold of 25 is the 120% progress that the rebuild
        // carries over to the new threshold.
        DataManager.SetStat(DataManager.currentExp, 30);
        var splash = Splash();
        // setPlayerLevel asks the splash to rebuild the stored threshold for targetPlayerLevel,
        // and a single step is enough for the values to change.
        splash.setPlayerLevel = true;
        splash.targetPlayerLevel = 3;
        Host.Step();
        // 25 -> 27 -> 29 after truncating each step; 120% of 29 is clamped one below it.
        Assert.Equal(29, DataManager.GetStat(DataManager.expToLevelUp));
        Assert.Equal(28, DataManager.GetStat(DataManager.currentExp));
        // Past level 195 the threshold outgrows an int; half the progress stays half.
        DataManager.SetStat(DataManager.expToLevelUp, 100);
        DataManager.SetStat(DataManager.currentExp, 50);
        splash = Splash();
        splash.setPlayerLevel = true;
        // The expected values are written as floats and exceed int range. 11584126976 is exactly
        // half of 23168253952, matching 50 out of 100 before the rebuild.
        splash.targetPlayerLevel = 220;
        Host.Step();
        Assert.Equal(23168253952f, DataManager.GetStat(DataManager.expToLevelUp));
        Assert.Equal(11584126976f, DataManager.GetStat(DataManager.currentExp));
    }

    [Fact]
    public void ControlsScalerSavesTheSliderAndResizesBothPanels()
    {
        // The first scaler has isSettingOnly and a slider. The second scaler, made later, has
        // neither, and shows that a saved scale is applied without a slider.
        var scaler = Make<UIPlayerControllsScaler>("Scaler");
        scaler.isSettingOnly = true;
        scaler.joystickPanel = Make<RectTransform>("Joystick").gameObject;
        scaler.actionButtonsPanel = Make<RectTransform>("Buttons").gameObject;
        scaler.scaleSlider = Make<Slider>("Slider");
        Host.Step();
        // With no saved scale, the slider starts at 1.
        Assert.Equal(1f, scaler.scaleSlider.value);
        scaler.scaleSlider.value = 1.5f;
        // SetControlsScale saves the slider value, and the panels show the new size only after the
        // next step.
        scaler.SetControlsScale();
        Host.Step();
        Assert.Equal(1.5f, PlayerPrefs.GetFloat("Controls Scale"));
        // The expected sizes are 1.5 times a base of 90 for the joystick width and 1.5 times 100
        // for the button panel height. The last argument is the number of decimal places compared.
        Assert.Equal(135f, scaler.joystickPanel.GetComponent<RectTransform>().sizeDelta.x, 3);
        Assert.Equal(150f, scaler.actionButtonsPanel.GetComponent<RectTransform>().sizeDelta.y, 3);

        var inStage = Make<UIPlayerControllsScaler>("Stage Scaler");
        inStage.joystickPanel = Make<RectTransform>("Stage Joystick").gameObject;
        inStage.actionButtonsPanel = Make<RectTransform>("Stage Buttons").gameObject;
        Host.Step();
        // A scaler made after the value was saved picks up 1.5 on its own first step, without a
        // slider.
        Assert.Equal(135f, inStage.joystickPanel.GetComponent<RectTransform>().sizeDelta.x, 3);
    }

    [Fact]
    public void SettingsSetTheQualityAndTheMusicVolume()
    {
        Common();
        // The volume is stored before the controller exists, so its first step loads 0.8 into the
        // slider.
        PlayerPrefs.SetFloat("Music Volume", 0.8f);
        var settings = Make<GameSettingsController>("Settings");
        settings.volumeControl = Make<Slider>("Volume");
        settings.iconLow = Make<Image>("Low");
        settings.iconMedium = Make<Image>("Medium");
        settings.iconHigh = Make<Image>("High");
        settings.selectedColor = new Color32(255, 200, 0, 255);
        settings.unselectedColor = new Color32(50, 50, 50, 255);
        Host.Step();
        Assert.Equal(0.8f, settings.volumeControl.value);
        // Quality index 1 gives the Medium icon the selected colour and leaves High with the
        // unselected one. The icons change only after the next step.
        settings.SetQuality(1);
        Host.Step();
        Assert.Equal(1, QualitySettings.GetQualityLevel());
        Assert.Equal((Color)settings.selectedColor, settings.iconMedium.color);
        Assert.Equal((Color)settings.unselectedColor, settings.iconHigh.color);
        settings.volumeControl.value = 0.3f;
        // SetVolume applies the slider value both to the source on the GameMusic-tagged object and
        // to the value GetCurrentVolume returns.
        settings.SetVolume();
        Assert.Equal(0.3f, GameObject.FindWithTag("GameMusic").GetComponent<AudioSource>().volume);
        Assert.Equal(0.3f, GameSettingsController.GetCurrentVolume());
    }

    [Fact]
    public void MusicSwitchesBetweenMenuAndBattleAndOneInstanceSurvivesScenes()
    {
        Common();
        Host.Step();
        // The GameMusic-tagged object exists after Common and one step, and it is already playing
        // the clip named menu.
        var source = GameObject.FindWithTag("GameMusic").GetComponent<AudioSource>();
        Assert.Equal("menu", source.clip.name);
        Assert.True(source.isPlaying);
        // PlayBattleMusic swaps the clip on that same source rather than on a new one.
        new UIController().PlayBattleMusic();
        Assert.Equal("battle", source.clip.name);
        // After the scene load, a second GameMusic-tagged object is made with its own source.
        // After a step only one tagged object remains, and the first source still answers
        // PlayMenuMusic.
        SceneManager.LoadScene("MainMenu");
        var second = Make<GameMusicController>("GameMusic", null, "GameMusic");
        second.gameObject.AddComponent<AudioSource>();
        Host.Step();
        Assert.Single(GameObject.FindGameObjectsWithTag("GameMusic"));
        new UIController().PlayMenuMusic();
        Assert.Equal("menu", source.clip.name);
    }

    /// <summary>
    /// Builds a saga button whose unlock depends on an optional parent saga and a required
    /// challenge count. The icons are ordered locked, unlocked, completed, and the tests read the
    /// state from the chosen sprite's name.
    /// </summary>
    SagaSelection Saga(string name, GameObject parent, int required)
    {
        var saga = Make<SagaSelection>(name);
        saga.parent = parent;
        saga.requiredChallengeToComplete = required;
        saga.icons = new[] { new Sprite { name = "locked" }, new Sprite { name = "unlocked" }, new Sprite { name = "completed" } };
        saga.image = saga.gameObject.AddComponent<Image>();
        saga.icon = Make<Image>("Icon", saga.transform);
        saga.textSagaName = Make<Text>("Name", saga.transform);
        saga.sagaNameLine1 = "Clay";
        saga.sagaNameLine2 = "Saga";
        return saga;
    }

    [Fact]
    public void ChildSagaIsLockedUntilItsParentIsCompleted()
    {
        // With progress 5, the first saga, which needs 10, is open but not complete. The second
        // saga stays locked because its parent is not completed, and it shows the word Locked in
        // place of its name.
        DataManager.SetChallengeProgress(5);
        var first = Saga("Saga-First", null, 10);
        var second = Saga("Saga-Second", first.gameObject, 20);
        Host.Step();
        Assert.True(first.isUnlocked);
        Assert.False(first.isCompleted);
        Assert.Equal("unlocked", first.icon.sprite.name);
        Assert.False(second.isUnlocked);
        Assert.Equal("Locked", second.textSagaName.text);
        // Selecting a locked saga loads no scene, so the active name is still empty.
        second.SelectSaga(second.gameObject);
        Assert.Equal("", SceneManager.GetActiveScene().name);

        // Progress 11 completes the first saga. That opens the second, which is still not complete
        // because it needs 20.
        DataManager.SetChallengeProgress(11);
        Host.Step();
        Assert.True(first.isCompleted);
        Assert.Equal("completed", first.icon.sprite.name);
        Assert.True(second.isUnlocked);
        Assert.False(second.isCompleted);
        // An open saga shows its two name lines joined by a newline.
        Assert.Equal("Clay\nSaga", second.textSagaName.text);
        // Selecting an open saga stores its object name as the current saga and loads mode
        // selection.
        second.SelectSaga(second.gameObject);
        Assert.Equal("ModeSelection", SceneManager.GetActiveScene().name);
        Assert.Equal("Saga-Second", DataManager.GetSaga());
    }

    [Fact]
    public void ModeSelectionOpensTheSagaPanelAndShowsTheHighscore()
    {
        // The stored saga name matches the registered prefab path UI/Saga-Clay. Mode selection
        // places a copy, which the test finds by its SagaPanel tag.
        DataManager.SetSaga("Saga-Clay");
        DataManager.SetHighscore(1234567);
        Prefab("UI/Saga-Clay", Make("Saga-Clay", null, "SagaPanel"));
        var mode = Make<UIModeSelection>("ModeSelection");
        mode.textHighscore = Make<Text>("Highscore");
        mode.textSagaName = Make<Text>("SagaName");
        Host.Step();
        // The highscore is printed with dots as thousand separators, and the saga name is shown
        // without its Saga- prefix.
        Assert.Equal("1.234.567", mode.textHighscore.text);
        Assert.Equal("Clay", mode.textSagaName.text);
        Assert.NotNull(GameObject.FindWithTag("SagaPanel"));

        // NextSagaSelect reads lastChallenge.isCompleted. The entry is disabled and its flag is
        // set by hand from DataManager, so the button stays hidden until the challenge is marked
        // complete and a step has passed.
        var lastChallenge = Make<ChallengeSelect>("Challenge-3");
        lastChallenge.enabled = false;
        var next = Make<NextSagaSelect>("NextSaga");
        next.lastChallenge = lastChallenge;
        next.buttonNextSaga = Make("Button-NextSaga");
        Host.Step();
        Assert.False(next.buttonNextSaga.activeSelf);
        DataManager.TriggerLevelComplete("Challenge-3");
        lastChallenge.isCompleted = DataManager.IsChallengeComplete("Challenge-3");
        Host.Step();
        Assert.True(next.buttonNextSaga.activeSelf);
        // SetSaga stores the name of the object it is given as the current saga.
        next.SetSaga(Make("Saga-Android"));
        Assert.Equal("Saga-Android", DataManager.GetSaga());
    }

    /// <summary>
    /// Builds a challenge entry together with a ChallengeInfo-tagged info panel registered as the
    /// UI/Panel-ChallengeInfo prefab. Each call makes a fresh panel, and tests find the opened
    /// panel by its tag.
    /// </summary>
    ChallengeSelect Entry(int index)
    {
        var entry = Make<ChallengeSelect>("Challenge-" + index);
        entry.challengeIndex = index;
        entry.iconLocked = Make("Locked", entry.transform);
        entry.text_challengeNumber = Make<Text>("Number", entry.transform);
        entry.button = Make<Button>("Button", entry.transform);
        entry.button.gameObject.AddComponent<Outline>();
        var panel = Make<UIChallengeInfoPanel>("Panel-ChallengeInfo", null, "ChallengeInfo");
        panel.status_location = Make<Text>("Location", panel.transform);
        panel.status_waves = Make<Text>("Waves", panel.transform);
        panel.status_reward = Make<Text>("Reward", panel.transform);
        panel.buttonStart = Make("Start", panel.transform);
        panel.buttonGetMoreEnergy = Make("GetMoreEnergy", panel.transform);
        entry.challangeInfoPanel = Prefab("UI/Panel-ChallengeInfo", panel.gameObject);
        return entry;
    }

    [Fact]
    public void ChallengeUnlockedByProgressOpensItsInfoAndStartsWithEnergy()
    {
        Common();
        // Challenge 2 gets Big Bang as its unlockable, which the info panel later shows as the
        // reward. The entries are made after the energy is set.
        ChallengePrefab(2, "Stage-Desert", 1, 1).unlockable = Prefab("Unlockables/Big Bang", Make("Big Bang"));
        DataManager.SetGameEnergy(3);
        var locked = Entry(3);
        var entry = Entry(2);
        // Progress 2 opens entry 2 but not entry 3, which keeps its lock icon visible.
        DataManager.SetChallengeProgress(2);
        Host.Step();
        Assert.False(locked.isUnlocked);
        Assert.True(locked.iconLocked.activeSelf);
        // Opening a locked entry must create no info panel.
        locked.OpenInfoWindow();
        Assert.Null(GameObject.FindWithTag("ChallengeInfo"));

        Assert.True(entry.isUnlocked);
        Assert.Equal("2", entry.text_challengeNumber.text);
        entry.OpenInfoWindow();
        var panel = GameObject.FindWithTag("ChallengeInfo").GetComponent<UIChallengeInfoPanel>();
        Assert.Equal("Stage-Desert", panel.status_location.text);
        Assert.Equal("2", panel.status_waves.text);
        Assert.Equal("Big Bang", panel.status_reward.text);
        Host.Step();
        Assert.True(panel.buttonStart.activeSelf);
        // Starting costs one energy, taking it from 3 to 2. It loads the challenge's stage and
        // records Challenge-2 as the current main challenge with index 2.
        panel.StartChallenge();
        Assert.Equal(2, DataManager.GetGameEnergy());
        Assert.Equal("Stage-Desert", SceneManager.GetActiveScene().name);
        Assert.Equal("Challenge-2", DataManager.GetCurrentChallengeLevel());
        Assert.True(DataManager.IsMainChallenge());
        Assert.Equal(2, DataManager.GetChallengeIndex());
    }

    [Fact]
    public void WithoutEnergyTheInfoPanelOffersMoreEnergyAndDoesNotStart()
    {
        Common();
        ChallengePrefab(1, "Stage-Forest", 1);
        // With zero energy, the panel shows the get-more-energy button in place of start, and
        // StartChallenge loads no scene.
        DataManager.SetGameEnergy(0);
        var entry = Entry(1);
        Host.Step();
        entry.OpenInfoWindow();
        var panel = GameObject.FindWithTag("ChallengeInfo").GetComponent<UIChallengeInfoPanel>();
        Host.Step();
        Assert.True(panel.buttonGetMoreEnergy.activeSelf);
        Assert.False(panel.buttonStart.activeSelf);
        panel.StartChallenge();
        Assert.Equal("", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void SideChallengeOpensOnceItsParentIsCompleted()
    {
        Common();
        // Registers the side challenge prefab Challenge-2-1 with a single wave. Its parent,
        // Challenge-2, is marked complete before the entries exist.
        Prefab("Challenges/Challenge-2-1", Make<Challenge>("Challenge-2-1").gameObject).GetComponent<Challenge>().waves = new[] { Make("Wave") };
        DataManager.SetChallengeProgress(2);
        DataManager.TriggerLevelComplete("Challenge-2");
        var parent = Entry(2);
        var side = Entry(1);
        // The side entry takes the prefab's name, has entry 2 as its parent and is flagged as not
        // main. It reports unlocked only after two steps.
        side.name = "Challenge-2-1";
        side.parent = parent.gameObject;
        side.isMainChallenge = false;
        Host.Step();
        Host.Step();
        Assert.True(side.isUnlocked);
        // A side entry is labelled with its parent's number, a spaced dash and its own index.
        Assert.Equal("2 - 1", side.text_challengeNumber.text);
        // Opening a side entry's info window already records it as the current, non-main challenge
        // with side index 1.
        side.OpenInfoWindow();
        Assert.False(DataManager.IsMainChallenge());
        Assert.Equal(1, DataManager.GetSideChallengeIndex());
        Assert.Equal("Challenge-2-1", DataManager.GetCurrentChallengeLevel());
    }

    [Fact]
    public void ChallengeListKeepsItsScrollPosition()
    {
        // With nothing saved, the list starts at 0.5. After SavePosition, a new list for the same
        // saga name starts at the saved 0.2.
        var list = Make<ChallengeListSavePosition>("List");
        list.sagaName = "Saga-Clay";
        list.thisScrollRect = list.gameObject.AddComponent<ScrollRect>();
        Host.Step();
        Assert.Equal(0.5f, list.thisScrollRect.verticalNormalizedPosition);
        list.thisScrollRect.verticalNormalizedPosition = 0.2f;
        list.SavePosition();
        var again = Make<ChallengeListSavePosition>("List Again");
        again.sagaName = "Saga-Clay";
        again.thisScrollRect = again.gameObject.AddComponent<ScrollRect>();
        Host.Step();
        Assert.Equal(0.2f, again.thisScrollRect.verticalNormalizedPosition);
    }

    [Fact]
    public void CharacterSelectionSavesTheCharacterAndHighlightsIt()
    {
        // Avatars and buttons are matched by array position, Rice first and Bean second. Before a
        // choice is made, the first avatar is the one shown.
        var selection = Make<CharacterSelection>("CharacterSelection");
        selection.selectedCharacterStatusTest = Make<Text>("Status");
        selection.characterAvatars = new[] { Make("Rice"), Make("Bean") };
        selection.characterButtons = new[] { Make<Image>("Button-Rice"), Make<Image>("Button-Bean") };
        selection.disabledColor = new Color32(80, 80, 80, 255);
        Host.Step();
        Assert.True(selection.characterAvatars[0].activeSelf);
        Assert.False(selection.characterAvatars[1].activeSelf);
        // SetCharacter stores the name. The next step shows the matching avatar, hides the other,
        // makes the chosen button white and gives the other button disabledColor.
        selection.SetCharacter("Bean");
        Host.Step();
        Assert.Equal("Bean", DataManager.GetCharacter());
        Assert.Equal("Bean", selection.selectedCharacterStatusTest.text);
        Assert.True(selection.characterAvatars[1].activeSelf);
        Assert.False(selection.characterAvatars[0].activeSelf);
        Assert.Equal(Color.white, selection.characterButtons[1].color);
        Assert.Equal((Color)selection.disabledColor, selection.characterButtons[0].color);
    }

    [Fact]
    public void HintWindowShowsItsLinesWithOrOnlyBetweenParts()
    {
        // The window is tagged Hint and registered as the UI/Window-Hint prefab. ShowHint opens a
        // copy with the given title and lines.
        var window = Make<UIPopUpWindow>("Window-Hint", null, "Hint");
        window.textTitle = Make<Text>("Title", window.transform);
        window.textContent = Make<Text>("Content", window.transform);
        Prefab("UI/Window-Hint", window.gameObject);
        UIPopUpWindow.ShowHint(window.gameObject, "How to unlock", new[] { "Win the tournament" });
        Host.Step();
        var hint = GameObject.FindWithTag("Hint").GetComponent<UIPopUpWindow>();
        Assert.Equal("How to unlock", hint.textTitle.text);
        // Every content line ends with a newline, even when it is the only line.
        Assert.Equal("Win the tournament\n", hint.textContent.text);

        // A copy with requiredLevelToUnlock puts a level line first and an indented or line
        // between it and the content.
        var levelHint = Object.Instantiate(window.gameObject).GetComponent<UIPopUpWindow>();
        levelHint.requiredLevelToUnlock = true;
        levelHint.requiredLevel = 5;
        levelHint.content = new[] { "Win the tournament" };
        Host.Step();
        Assert.Equal("- Reach level: 5\n  or\nWin the tournament\n", levelHint.textContent.text);
    }
}
