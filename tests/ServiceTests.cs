/*
 * Tests the rewarded and interstitial ads, Play Games sign-in, leaderboards and achievements,
 * screenshot sharing, play time, analytics, the frame counter and news. Ad readiness is driven by
 * calling BoolitAdsMediation.BoolitAdsRewardedVideoRequest directly. Play Games results are read
 * from the maps on PlayGamesPlatform.Instance, popups are read by prefab name through Popups, and
 * URLs, captures and intents are checked as lines in Host.Log. Most tests step the host after
 * acting, because buttons and panels change visibility only on the next update.
 */
using GooglePlayGames;
using PowerLevelWarrior2;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServiceTests : GameTest
{
    [Fact]
    public void EnergyVideoShowsWhenReadyAndAddsEnergyUpToTheMax()
    {
        Common();
        // Starting from 2 energy, one video raises it to 5. A second video, after another request,
        // stops at maxGameEnergy, and then the button hides again.
        DataManager.SetGameEnergy(2);
        var energy = Make<EnergyRewardVideoController>("EnergyReward");
        energy.energyButton = Make<Button>("Button-Energy");
        Host.Step();
        // The energy button stays hidden until a rewarded video has been requested, and it shows
        // on the next step.
        Assert.False(energy.energyButton.gameObject.activeSelf);
        BoolitAdsMediation.BoolitAdsRewardedVideoRequest(null);
        Host.Step();
        Assert.True(energy.energyButton.gameObject.activeSelf);
        energy.PlayEnergyBonusRewardVideo();
        Assert.Equal(5, DataManager.GetGameEnergy());
        Assert.Contains("Energy Bonus!", Popups("UI-BonusPopUp"));
        BoolitAdsMediation.BoolitAdsRewardedVideoRequest(null);
        energy.PlayEnergyBonusRewardVideo();
        Assert.Equal(DataManager.maxGameEnergy, DataManager.GetGameEnergy());
        Host.Step();
        Assert.False(energy.energyButton.gameObject.activeSelf);
    }

    [Theory]
    [InlineData(false, "Bonus-EXP")]
    [InlineData(true, "Bonus-PP")]
    public void StageDropsABonusWhoseVideoPaysExpOrPowerPoints(bool dropSwitch, string bonus)
    {
        // The level and threshold are set before the stage so that the bonus has a known size of 7
        // exp.
        DataManager.SetStat(DataManager.level, 10);
        DataManager.SetStat(DataManager.expToLevelUp, 100);
        var stage = Stage();
        ChallengePrefab(1, "Stage-Forest", 1, 1);
        DataManager.SetChallengeType(true);
        DataManager.SetChallengeIndex(1);
        // dropSwitch decides the bonus kind: false drops Bonus-EXP, true drops Bonus-PP. The drop
        // flips the switch.
        StageController.dropSwitch = dropSwitch;
        Host.Run(1.2f);
        Enemies()[0].GetComponent<CharacterStats>().curHealth = 0;
        Host.Step();
        var player = Player().GetComponent<CharacterStats>();
        float exp = player.currentExp;
        // With an enemy defeated and a video ready, setting timeToDropBonus to 0 makes the tagged
        // bonus appear within two steps.
        BoolitAdsMediation.BoolitAdsRewardedVideoRequest(null);
        stage.timeToDropBonus = 0;
        Host.Step();
        Host.Step();
        var reward = GameObject.FindWithTag(bonus).GetComponent<BonusRewardVideo>();
        // The drop pauses the game at timeScale 0 and shows the reward tutorial. Watching the
        // video restores the timeScale to 1 and sets rewardCollected.
        Assert.Equal(0f, Time.timeScale);
        Assert.NotNull(GameObject.FindWithTag("Reward Tutorial"));
        Assert.Equal(!dropSwitch, StageController.dropSwitch);
        reward.OpenInfoWindow();
        Assert.True(reward.infoWindow.activeSelf);
        long bonusExp = stage.expBonusValue;
        Assert.Equal(7, bonusExp);
        // The info text ends with the reward, which is 1 power point for the PP drop and 7 exp
        // otherwise.
        Assert.EndsWith(dropSwitch ? "1 Power Point." : "7 EXP points.", reward.infoTextObject.text);
        reward.ShowBonusRewardVideo();
        Assert.Equal(1f, Time.timeScale);
        Assert.True(stage.rewardCollected);
        // The PP drop also resets enemiesDefeated to 0, and the exp drop adds exactly the bonus
        // value.
        if (dropSwitch)
        {
            Assert.Equal(1, DataManager.GetStat(DataManager.powerPoints));
            Assert.Equal(0, stage.enemiesDefeated);
        }
        else
            Assert.Equal(exp + bonusExp, player.currentExp);
        Host.Step();
        Assert.Null(GameObject.FindWithTag(bonus));
    }

    [Fact]
    public void InterstitialIsShownOnItsTurnAtTheEndOfAStage()
    {
        Stage();
        ChallengePrefab(1, "Stage-Forest", 1);
        DataManager.SetChallengeType(true);
        DataManager.SetChallengeIndex(1);
        // Turn 5 becomes 6 on the stage's first step, when an interstitial is ready. Ending the
        // stage resets the turn to 0, uses up the interstitial and leaves a rewarded video ready.
        AdsController.SetAdTurn(5);
        Host.Step();
        Assert.Equal(6, PlayerPrefs.GetInt("AdTurn"));
        Assert.True(BoolitAdsMediation.BoolitAdsIsInterstitialReady());
        Host.Run(1.2f);
        Enemies()[0].GetComponent<CharacterStats>().curHealth = 0;
        Host.Run(5f);
        Assert.NotNull(GameObject.FindWithTag("UI-GameOver"));
        Assert.Equal(0, PlayerPrefs.GetInt("AdTurn"));
        Assert.False(BoolitAdsMediation.BoolitAdsIsInterstitialReady());
        Assert.True(BoolitAdsMediation.BoolitAdsIsRewardedVideoReady());
    }

    [Theory]
    [InlineData(true, false, "Exp Bonus Deactivated")]
    [InlineData(false, true, "Power Point Drop Bonus Deactivated")]
    [InlineData(true, true, "All Bonuses Deactivated")]
    public void DeactivatedRewardsAreNamedAndLocked(bool exp, bool pp, string text)
    {
        Common();
        // Deactivation does nothing while rewardDeactivate is false. Once the flag is set, it
        // relocks both bonuses, names the unlocked ones in a single popup and clears the flag.
        if (exp) DataManager.UnlockItem(DataManager.rewardExpBonus);
        if (pp) DataManager.UnlockItem(DataManager.rewardPowerPointDropBonus);
        DataManager.DeactivateRewardsLogic();
        Assert.Empty(Popups("UI-BonusPopUp"));
        DataManager.rewardDeactivate = true;
        DataManager.DeactivateRewardsLogic();
        Assert.Equal(new[] { text }, Popups("UI-BonusPopUp"));
        Assert.False(DataManager.IsItemUnlocked(DataManager.rewardExpBonus));
        Assert.False(DataManager.IsItemUnlocked(DataManager.rewardPowerPointDropBonus));
        Assert.False(DataManager.rewardDeactivate);
    }

    /// <summary>
    /// Builds the sign-in controller with the login button and status text that the tests read.
    /// </summary>
    GooglePlayServicesController Services()
    {
        var services = Make<GooglePlayServicesController>("GooglePlayServices");
        services.buttonLogin = Make("Button-Login");
        services.loginStatus = Make<Text>("LoginStatus");
        return services;
    }

    [Fact]
    public void LoginHidesTheButtonOnSuccess()
    {
        Common();
        GooglePlayServicesController.GPGActivate();
        var services = Services();
        Host.Step();
        Assert.True(services.buttonLogin.activeSelf);
        // A successful sign-in hides the button, shows a popup containing Success and leaves the
        // local user authenticated.
        services.GPGLogin();
        Assert.False(services.buttonLogin.activeSelf);
        Assert.Contains("Success", Popups("UI-BonusPopUp"));
        Assert.True(Social.localUser.authenticated);
    }

    [Fact]
    public void FailedLoginKeepsTheButtonAndSaysSo()
    {
        GooglePlayServicesController.GPGActivate();
        // With signInSucceeds false, the controller keeps its button and says it failed. The
        // UIController sign-in also leaves the user unauthenticated.
        PlayGamesPlatform.Instance.signInSucceeds = false;
        var services = Services();
        Host.Step();
        services.GPGLogin();
        Assert.True(services.buttonLogin.activeSelf);
        Assert.Equal("Failed to login", services.loginStatus.text);
        new UIController().GooglePlayServicesLogin();
        Assert.False(Social.localUser.authenticated);
    }

    [Fact]
    public void LeaderboardSignsInPostsTheHighscoreAndOpens()
    {
        GooglePlayServicesController.GPGActivate();
        DataManager.SetHighscore(4242);
        var services = Services();
        // Opening the leaderboard posts the stored highscore of 4242 and logs the leaderboard id,
        // even though the test makes no sign-in call of its own.
        services.ShowLeaderboardsUI();
        Assert.Equal(4242, PlayGamesPlatform.Instance.scores[GPGSIds.leaderboard_highest_power_level]);
        Assert.True(Logged("leaderboard UI: " + GPGSIds.leaderboard_highest_power_level));
        services.ShowAchievementUI();
        Assert.True(Logged("achievements UI"));
    }

    [Fact]
    public void AchievementsAreReportedSignedInAndPromptALoginSignedOut()
    {
        Common();
        GooglePlayServicesController.GPGActivate();
        // startTrigger reports the achievement on the first step. While signed out, it is recorded
        // only in DataManager and a popup asks for a login.
        var onStart = Make<AchievementController>("Achievement");
        onStart.startTrigger = true;
        onStart.achievementID = GPGSIds.achievement_easy_peasy;
        Host.Step();
        Assert.Contains("Login to unlock achievement!", Popups("UI-NextWavePopUp"));
        Assert.True(DataManager.IsItemUnlocked(GPGSIds.achievement_easy_peasy));
        Assert.Empty(PlayGamesPlatform.Instance.achievements);

        // Once signed in, UnlockAchievement reports progress 100 to Play Games and also records
        // the achievement locally.
        new UIController().GooglePlayServicesLogin();
        GooglePlayServicesController.UnlockAchievement(GPGSIds.achievement_buffed_up);
        Assert.Equal(100, PlayGamesPlatform.Instance.achievements[GPGSIds.achievement_buffed_up]);
        Assert.True(DataManager.IsItemUnlocked(GPGSIds.achievement_buffed_up));
    }

    [Fact]
    public void SharingEndsInAnAndroidShareIntent()
    {
        var share = Make<ScreenshotShare>("Share");
        // Sharing captures screenshot.png and starts an Android chooser for an ACTION_SEND intent
        // of type image/png carrying the file and the power level text. The intent is the log line
        // that ends with a bracket and mentions startActivity.
        share.ShareScreenshotWithText();
        Assert.True(Logged("Application.CaptureScreenshot screenshot.png"));
        string intent = Host.Log.Find(l => l.EndsWith(")") && l.Contains("startActivity"));
        Assert.Contains("createChooser(android.content.Intent.setAction(android.content.Intent.ACTION_SEND)", intent);
        Assert.Contains("setType(image/png)", intent);
        Assert.Contains("screenshot.png", intent);
        Assert.Contains("Check out my power level", intent);
        share.ShareGame();
        Assert.True(Logged("details?id=com.example.game #"));

        var ui = new UIController();
        // Whatever is passed, here ignored, the logged URL is the market link for the game's
        // package.
        ui.OpenURL("ignored");
        Assert.True(Logged("Application.OpenURL market://details?id=com.example.game"));
        ui.MenuTwitter();
        Assert.True(Logged("twitter.com/home?status="));
    }

    [Fact]
    public void PlayTimeIsSavedEveryThreeSecondsAndShown()
    {
        // 3720 seconds is 1:02:00. Saves come every 3 seconds, so 2.9 seconds changes nothing, and
        // 3.1 seconds adds 3 for 3723, shown as 1:02:03.
        DataManager.SetStat("Total Game Time", 3720);
        var time = Make<TotalGameTime>("TotalGameTime", null, "TotalGameTime");
        var shown = Make<TotalGameTime>("TotalGameTime UI");
        shown.isUI = true;
        shown.textTotalGameTime = Make<Text>("Text");
        Host.Run(2.9f);
        Assert.Equal(3720, DataManager.GetStat("Total Game Time"));
        Host.Run(0.2f);
        Assert.Equal(3723, DataManager.GetStat("Total Game Time"), 0);
        Assert.Equal("1:02:03", shown.textTotalGameTime.text);
        // The tagged TotalGameTime object still exists after a scene load.
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
        Assert.True(time != null);
        // ParseToTime drops the fraction, so 3725.9 is shown as 1:02:05.
        Assert.Equal("1:02:05", TotalGameTime.ParseToTime(3725.9f));
    }

    [Fact]
    public void ScreensAreTrackedOnceAndTheFramerateCounted()
    {
        // The tracked screen line prints the highscore 1500 as 1.500, and it must appear exactly
        // once in 1.1 seconds. The counter reads 50 or 51 frames per second.
        DataManager.SetHighscore(1500);
        Make<GoogleAnalytics>("GoogleAnalytics");
        Make<AnalyticsScreenTracker>("Tracker");
        var fps = Make<FramerateCounter>("FPS");
        fps.fpsCounterText = Make<Text>("Text");
        Host.Run(1.1f);
        Assert.Single(Host.Log.FindAll(l => l == "Analytics screen: Player: Rice - Level: 1 - Time: 0:00:00 - PL: 1.500"));
        Assert.Matches("FPS: 5[01]", fps.fpsCounterText.text);
    }

    [Fact]
    public void NewsPanelShowsWhileAFeedIsEnabled()
    {
        var news = Make<WelleNexNewsController>("News");
        news.newsPanel = Make("Panel-News");
        // The panel shows while any feed's Button is enabled. With one of two disabled, it appears
        // after 0.5 seconds; disabling the other hides it within a second.
        news.feeds = new[] { Make<Button>("Feed-1").gameObject, Make<Button>("Feed-2").gameObject };
        news.feeds[0].GetComponent<Button>().enabled = false;
        Host.Step();
        Assert.False(news.newsPanel.activeSelf);
        Host.Run(0.5f);
        Assert.True(news.newsPanel.activeSelf);
        news.feeds[1].GetComponent<Button>().enabled = false;
        Host.Run(1f);
        Assert.False(news.newsPanel.activeSelf);
    }
}
