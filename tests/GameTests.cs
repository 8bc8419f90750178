/*
 * Plays the game through Game.Open and Game.Do, the entry points the console host uses, and checks
 * labels, which objects stay active and values saved in PlayerPrefs. Every test sets Money through
 * Open before the garage loads, and every lookup goes by the names Game's builders give, so only
 * active objects count. Waits and drives advance the engine in 0.02-second frames, so the timings
 * in the assertions are counts of those steps.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The engine stand-in is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as the example does, on fresh saved progress, and types its commands.
public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so saved progress is cleared before every one.
    /// </summary>
    public GameTests() => PlayerPrefs.DeleteAll();

    /// <summary>
    /// Money is saved before the garage loads, so the garage's first frame already finds it.
    /// </summary>
    static void Open(int money = 0)
    {
        PlayerPrefs.SetInt("Money", money);
        Game.Open();
    }

    static void Do(params string[] lines)
    {
        foreach (var line in lines)
            Game.Do(line);
    }

    /// <summary>
    /// Null when no active object has the name; an active object without a Text would throw
    /// instead.
    /// </summary>
    static string Text(string name) => GameObject.Find(name)?.GetComponent<Text>().text;

    /// <summary>
    /// Goes through Find and so through activeInHierarchy: a child of a hidden parent reads as not
    /// shown.
    /// </summary>
    static bool Shows(string name) => GameObject.Find(name) != null;

    /// <summary>
    /// A cell counts when it is shown and its Fill, reached as cell, Frame, Fill, is active along
    /// with its parents.
    /// </summary>
    static int Filled(string stat) => Enumerable.Range(0, 10).Count(i => Shows(stat + i) && GameObject.Find(stat + i).transform.GetChild(0).GetChild(0).gameObject.activeInHierarchy);

    /// <summary>
    /// Compares the yaw only, rounded to one decimal place by the precision argument: a checkpoint
    /// 10 across and 20 ahead needs 26.6 degrees.
    /// </summary>
    static void FacesToward(Transform arrow, string checkpoint)
    {
        var way = GameObject.Find(checkpoint).transform.position - arrow.position;
        Assert.Equal(Math.Atan2(way.x, way.z) * 180 / Math.PI, arrow.rotation.y, 1);
    }

    [Fact]
    public void OpeningTheGarageLoadsSavedProgress()
    {
        PlayerPrefs.SetInt("BoughtCar0", 0);
        PlayerPrefs.SetInt("AccelerationUpgrade0", 2);
        Open(250);
        Assert.Equal(1, PlayerPrefs.GetInt("BoughtCar0"));
        Assert.True(PlayerPrefs.HasKey("PrestigeUpgrade5"));
        Assert.Equal("250", Text("Money"));
        // The expected costs fit 100 × (level + 1): acceleration at level 2 costs 300, prestige at
        // level 0 costs 100.
        Assert.Equal("300", Text("AccelerationCost"));
        Assert.Equal("100", Text("PrestigeCost"));
        Assert.Equal(2, Filled("Acceleration"));
        Assert.Equal(0, Filled("Prestige"));
        Assert.False(Shows("ArrowL"));
        Assert.True(Shows("TimeTrial"));
    }

    [Fact]
    public void ArrowsStepThroughTheCarsAndHideAtTheEnds()
    {
        Open();
        Do("click ArrowR");
        // Car 1 is not owned on fresh progress, so the buy controls replace the upgrade and mode
        // buttons.
        Assert.True(Shows("CarImage1") && Shows("NotOwned") && Shows("BuyACar") && Shows("ArrowL"));
        Assert.False(Shows("UpAcceleration") || Shows("AccelerationCost") || Shows("TimeTrial"));
        // Four more presses reach car 5, the last of six, where ArrowR hides.
        Do("click ArrowR", "click ArrowR", "click ArrowR", "click ArrowR");
        Assert.True(Shows("CarImage5"));
        Assert.False(Shows("ArrowR"));
        Do("click ArrowL", "click ArrowL", "click ArrowL", "click ArrowL", "click ArrowL");
        Assert.True(Shows("CarImage0") && Shows("ArrowR") && Shows("TimeTrial"));
        Assert.False(Shows("ArrowL") || Shows("CarImage1") || Shows("BuyACar") || Shows("NotOwned"));
    }

    [Fact]
    public void BuyingACarCostsItsIndexTimesTenThousand()
    {
        Open(9999);
        var ads = Object.FindObjectOfType<GBNHZshow>();
        // Car 1 costs 10000, so 9999 is one short and nothing changes; 10050 then leaves 50.
        Do("click ArrowR", "click BuyACar");
        Assert.Equal(9999, PlayerPrefs.GetInt("Money"));
        Assert.True(Shows("BuyACar") && Shows("NotOwned"));
        PlayerPrefs.SetInt("Money", 10050);
        Do("click BuyACar");
        Assert.Equal("50", Text("Money"));
        Assert.Equal(1, PlayerPrefs.GetInt("BoughtCar1"));
        Assert.False(Shows("BuyACar") || Shows("NotOwned"));
        Assert.True(Shows("UpAcceleration") && Shows("Race"));
        // A single arrow press is far from the ninth, so the one ad shown comes with the purchase.
        Assert.Equal(1, ads.shown);
    }

    [Fact]
    public void UpgradesFillACellAndCostMoreUpToLevelFive()
    {
        Open(1900);
        // Costs run 100, 200, 300, 400, 500: the first level leaves 1800, the next four take 1400
        // and leave 400.
        Do("click UpAcceleration");
        Assert.Equal("1800", Text("Money"));
        Assert.Equal("200", Text("AccelerationCost"));
        Assert.Equal(1, Filled("Acceleration"));
        Do("click UpAcceleration", "click UpAcceleration", "click UpAcceleration", "click UpAcceleration");
        Assert.Equal(5, Filled("Acceleration"));
        Assert.Equal("", Text("AccelerationCost"));
        Assert.False(Shows("UpAcceleration"));
        // Level 1 of MaxSpeed, Handling and Prestige takes 100 each and leaves 100, so the second
        // MaxSpeed level at 200 is refused.
        Do("click UpMaxSpeed", "click UpHandling", "click UpPrestige", "click UpMaxSpeed");
        Assert.Equal("100", Text("Money"));
        Assert.Equal(new[] { "200", "200", "200" }, new[] { Text("MaxSpeedCost"), Text("HandlingCost"), Text("PrestigeCost") });
        Assert.Equal(1, Filled("MaxSpeed"));
        // Reloading the garage without clearing PlayerPrefs must show the saved level again.
        Game.Open();
        Assert.Equal(5, Filled("Acceleration"));
    }

    [Fact]
    public void RewardAddsAHundred()
    {
        Open();
        Do("click Reward");
        Assert.Equal("100", Text("Money"));
    }

    [Fact]
    public void ModeButtonSavesTheChoicesAndLoadsTheRound()
    {
        PlayerPrefs.SetInt("BoughtCar1", 1);
        Open(200);
        var analytics = Object.FindObjectOfType<LANRIDORFlurry>();
        // With car 1 owned, its first handling level takes 100 of the 200.
        Do("click ArrowR", "click UpHandling", "click Race");
        Assert.Equal(1, PlayerPrefs.GetInt("HandleabilityUpgrade1"));
        Assert.Equal(2, PlayerPrefs.GetInt("Regime"));
        Assert.Equal(1, PlayerPrefs.GetInt("currcar"));
        Assert.Equal(new[] { "Tap Play Game" }, analytics.events);
        Assert.NotNull(Object.FindObjectOfType<GM>());
        Assert.Null(Object.FindObjectOfType<MenuManager>());
    }

    [Fact]
    public void EveryNinthArrowPressShowsAnAd()
    {
        Open();
        var ads = Object.FindObjectOfType<GBNHZshow>();
        // Eight alternating presses move between cars 0 and 1 and show no ad; the ninth shows one.
        for (var i = 0; i < 8; i++)
            Do(i % 2 == 0 ? "click ArrowR" : "click ArrowL");
        Assert.Equal(0, ads.shown);
        Do("click ArrowR");
        Assert.Equal(1, ads.shown);
    }

    [Fact]
    public void MusicTogglesItsLabelYoutubeOpensTheChannelExitQuits()
    {
        Open();
        Do("click Music");
        Assert.False(Shows("MusicLabel"));
        Do("click Music");
        Assert.True(Shows("MusicLabel"));
        var output = new System.IO.StringWriter();
        // Output is captured from here on so the printed link can be checked; Exit only sets
        // Application.quitting.
        Console.SetOut(output);
        Do("click Youtube", "click Exit");
        Assert.Contains("https://www.youtube.com/channel/", output.ToString());
        Assert.True(Application.quitting);
    }

    [Fact]
    public void TimeTrialStartsOnOneTrackAtSixtySecondsWithoutAnOpponent()
    {
        Open();
        Do("click TimeTrial");
        var gm = Object.FindObjectOfType<GM>();
        // Exactly one of the four tracks is active, and the car is expected at that track's spawn.
        var track = Array.FindIndex(gm.location, t => t.activeSelf);
        Assert.Single(gm.location, t => t.activeSelf);
        Assert.Equal(gm.PlayerSpawnpoint[track].position, Object.FindObjectOfType<MudAnim>().transform.position);
        Assert.True(gm.RCC_Canvas.activeSelf && Shows("Terrain(Clone)"));
        Assert.Null(Object.FindObjectOfType<BotController>());
        // One second is 50 frames, taking the timer from 60 to 59.
        Do("wait 1");
        Assert.Equal("59", Text("Timer"));
    }

    [Fact]
    public void CheckpointsCountOnlyInTheirOrder()
    {
        Open();
        Do("click Race");
        var gm = Object.FindObjectOfType<GM>();
        var arrow = Object.FindObjectOfType<DetecterAim>().transform;
        // Checkpoint 1 is hit before 0 is taken, so it scores nothing, stays shown, and the arrow
        // still points at 0.
        Do("drive 1");
        Assert.Equal(0, gm.score);
        Assert.True(Shows("1"));
        FacesToward(arrow, "0");
        Do("drive 0");
        Assert.Equal("1", Text("Score"));
        Assert.Equal(10, gm.time);
        Assert.False(Shows("0"));
        FacesToward(arrow, "1");
    }

    [Fact]
    public void TakingEveryCheckpointEndsTheRound()
    {
        Open();
        Do("click TimeTrial");
        var gm = Object.FindObjectOfType<GM>();
        // Drives checkpoints 0 to maxScore − 1; the round ends only on a later frame, so the timer
        // still shows until the wait.
        for (var k = 0; k < gm.maxScore; k++)
            Do("drive " + k);
        Assert.True(Shows("Timer"));
        Do("wait 1");
        Assert.True(Shows("EarnMoney"));
        Assert.False(Shows("Timer"));
    }

    [Fact]
    public void TimeTrialEndsWhenTheClockRunsOutAndPaysByCarAndPrestige()
    {
        PlayerPrefs.SetInt("BoughtCar2", 1);
        PlayerPrefs.SetInt("PrestigeUpgrade2", 1);
        Open();
        // Two right presses select the owned car 2; wait 60 is 3000 frames.
        Do("click ArrowR", "click ArrowR", "click TimeTrial", "wait 60");
        Assert.Equal("0", Text("Timer"));
        Do("wait 1");
        Assert.Equal("61", Text("GlobalTime"));
        Assert.Equal("91", Text("EarnMoney"));
        Assert.Equal(366, PlayerPrefs.GetInt("Money"));
        // With timeScale at 0, every later frame has a zero step, so waits move nothing.
        Assert.Equal(0, Time.timeScale);
    }

    [Fact]
    public void DoubleRewardShowsAnAdAndPaysOnceMore()
    {
        Open();
        // wait 62 lets the clock run out and the loss panel appear before DoubleReward is clicked.
        Do("click TimeTrial", "wait 62", "click DoubleReward");
        Assert.Equal(1, Object.FindObjectOfType<GBNHZshow>().shown);
        Assert.Equal(182, PlayerPrefs.GetInt("Money"));
        Assert.Equal("182", Text("EarnMoney"));
        Assert.False(Shows("DoubleReward"));
    }

    [Fact]
    public void PauseResumeReplayAndBackToTheGarage()
    {
        Open();
        // While paused, wait 3 runs zero-length frames and drive returns at once, so the timer and
        // the car stay put.
        Do("click TimeTrial", "wait 1", "click Pause", "wait 3", "drive 1");
        var car = Object.FindObjectOfType<MudAnim>().transform;
        Assert.Equal("59", Text("Timer"));
        Assert.Equal(Object.FindObjectOfType<GM>().PlayerSpawnpoint.Single(s => s.gameObject.activeInHierarchy).position, car.position);
        Do("click Resume", "wait 1");
        Assert.Equal("58", Text("Timer"));
        // Replay must set timeScale back to 1 after the round ended at 0.
        Do("wait 60", "click Replay");
        Assert.Equal(1, Time.timeScale);
        Assert.True(Shows("Timer") && !Shows("Replay"));
        // Both rounds, before and after Replay, have ended, and the garage is expected to show 182
        // in total.
        Do("wait 62", "click Menu");
        Assert.Equal("182", Text("Money"));
    }

    [Fact]
    public void RaceOpponentDrivesItsWaypointsOverTheFinish()
    {
        Open();
        Do("click Race");
        var gm = Object.FindObjectOfType<GM>();
        // Found by its BotController, which only a copy outside the prefab holder can supply.
        var engine = Object.FindObjectOfType<BotController>().GetComponent<RCCCarControllerV2>();
        Assert.True(engine.canControl && engine.engineRunning);
        Do("wait 1");
        // In a race the timer is expected to count up: 1 after one second.
        Assert.Equal("1", Text("Timer"));
        Assert.Equal(0, gm.WinPosition);
        // Forty seconds are expected to carry the opponent over every waypoint onto the checkpoint
        // named maxScore.
        Do("wait 40");
        Assert.Equal(1, gm.WinPosition);
        Assert.Equal(GameObject.Find(gm.maxScore.ToString()).transform.position, engine.transform.position);
    }

    [Fact]
    public void MudShowsAboveSixAndWheelsTurnFiveDegreesAFrame()
    {
        Open();
        Do("click Race");
        var car = Object.FindObjectOfType<MudAnim>();
        var wheel = car.GetComponent<WheelRotator>().wm[0];
        var angle = wheel.rotation.x;
        car.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 6.1f);
        // 0.02 seconds is exactly one frame.
        Do("wait 0.02");
        Assert.True(car.mud.activeSelf);
        Assert.Equal(angle + 5, wheel.rotation.x);
        // 6.1 is above the threshold and 6 is not, so exactly 6 must hide the mud again.
        car.GetComponent<Rigidbody>().velocity = new Vector3(0, 0, 6);
        Do("wait 0.02");
        Assert.False(car.mud.activeSelf);
    }
}
