/*
 * Plays the game end to end by sending Host text commands (load, tap, swipe, hold, wait, block,
 * show) and then checking the printed text, the scene's objects, PlayerPrefs and the
 * StoreInventory balances. Every Run first empties the shared console writer, so it returns only
 * what its own commands printed. The scene, Console, PlayerPrefs and store are static and shared,
 * which is why the assembly turns off parallel tests. Several tests set BrakeHelpShown first,
 * because that key marks the fire help as already shown, so the help does not break into their
 * run.
 */
using System;
using System.IO;
using System.Linq;
using Soomla;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays through the example's host, with PlayerPrefs of its own, and reads what it prints.
/// Where a test needs the car far up the road, it puts it there as if it had driven.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// GetTempFileName creates an empty file, so Host starts with no saved settings.
    /// </summary>
    private readonly string prefs = Path.GetTempFileName();
    private readonly StringWriter output = new StringWriter();
    private readonly Host host;

    public GameTests()
    {
        // Console.SetOut affects the whole process; it comes before Host is built so that anything
        // Host prints from then on also lands in this writer.
        Console.SetOut(output);
        host = new Host(prefs);
    }

    public void Dispose()
    {
        File.Delete(prefs);
    }

    private string Run(params string[] commands)
    {
        // Without this clear, a Contains check could match text that an earlier Run printed.
        output.GetStringBuilder().Clear();
        foreach (string command in commands)
        {
            host.Run(command);
        }
        return output.ToString();
    }

    private static Transform Car
    {
        // GameObject.Find takes the first object in Engine.objects with this name, so after a
        // level load it finds the car that is in the new scene.
        get { return GameObject.Find("MyCar").transform; }
    }

    private static GameManager Game
    {
        get { return GameObject.Find("GameManager").GetComponent<GameManager>(); }
    }

    private static string Text(string name)
    {
        return GameObject.Find(name).GetComponent<GUIText>().text;
    }

    private static void PutCar(float x, float y)
    {
        // Keeps z. No frame runs until the next Run, and that frame sees the car already in place.
        Car.position = new Vector3(x, y, Car.position.z);
    }

    private static Transform Lowest(string tag)
    {
        // Only objects whose Renderer is enabled count, so a pickup that was taken and hidden is
        // skipped. Every object with the tag must have a Renderer, and First throws if none is
        // enabled.
        return Engine.objects.Where(o => o.tag == tag && o.GetComponent<Renderer>().enabled).OrderBy(o => o.transform.position.y).First().transform;
    }

    [Fact]
    public void StartUpSetsMissingSettingsLoadsCarsAndKeepsOneGlobals()
    {
        // The stored best score must survive start-up, while the other keys checked below are
        // filled in because they were missing.
        PlayerPrefs.SetInt("BestScore", 7);
        string printed = Run("load garage");
        Assert.Equal(7, PlayerPrefs.GetInt("BestScore"));
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("MusicVolume"));
        Assert.Equal(1, PlayerPrefs.GetInt("CarBought-0"));
        Assert.True(PlayerPrefs.HasKey("CarBought-17") && PlayerPrefs.HasKey("Coinx4HelpShown"));
        Assert.All(Globals.carPrefabs, car => Assert.True(car.GetComponent<CarMover>().topSpeed > Globals.minSpeed));
        Assert.Equal(8, Globals.carTextures.Count(t => t != null));
        Assert.NotNull(Globals.missilePrefab.GetComponent<Missile>());
        Assert.False(Social.localUser.authenticated);
        Assert.DoesNotContain("play games", printed);

        GameObject first = GameObject.Find("Globals");
        Run("load game");
        // Globals lives on across the level load, and no second copy appears.
        Assert.Same(first, Assert.Single(Engine.objects, o => o.name == "Globals"));
    }

    [Fact]
    public void GarageBrowsesByArrowAndSwipeAndSavesTheCarOnLeaving()
    {
        string shown = Run("load garage", "swipe left", "show");
        Assert.Contains("texture \"car-2\"", shown);
        Assert.Contains("label \"56\"", shown);
        Assert.Contains("texture \"car_lock\"", shown);
        // "off" marks a disabled GUI.Button, which never reports a tap, so tapping PLAY leaves the
        // garage loaded.
        Assert.Contains("button \"PLAY\" 297,643,165,49 off", shown);
        Run("tap PLAY");
        Assert.Equal("garage", Engine.loadedLevel);

        shown = Run("tap 40 300", "show");
        Assert.Contains("texture \"car-1\"", shown);
        Assert.DoesNotContain("car_lock", shown);
        Assert.Contains("button \"PLAY\" 297,643,165,49 on", shown);

        Run("tap 440 300", "tap 440 300", "swipe right", "key escape");
        // Escape saves the browsed index, 1, even though that car is never bought in this test.
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedCarIndex"));
        Assert.Equal("home", Engine.loadedLevel);
        Run("load garage", "swipe right", "tap BACK");
        Assert.Equal(0, PlayerPrefs.GetInt("SelectedCarIndex"));
        Assert.Equal("home", Engine.loadedLevel);
    }

    [Fact]
    public void GarageBuysWithEnoughCoinsAndSendsToTheStoreWhenShort()
    {
        StoreInventory.GiveItem("currency_coin", 600);
        string shown = Run("load garage", "swipe left", "tap BUY", "tap NO", "show");
        Assert.DoesNotContain("window", shown);
        Assert.Equal(0, PlayerPrefs.GetInt("CarBought-1"));

        shown = Run("tap BUY", "tap YES", "show");
        // Buying takes 500 of the 600 coins, leaving 100, and the garage shows that balance.
        Assert.Equal(100, StoreInventory.GetItemBalance("currency_coin"));
        Assert.Equal(1, PlayerPrefs.GetInt("CarBought-1"));
        Assert.Contains("label \"100\"", shown);
        Assert.Contains("button \"PLAY\" 297,643,165,49 on", shown);

        shown = Run("swipe left", "tap BUY", "show");
        Assert.Contains("YOU STILL NEED", shown);
        // While 100 coins are held, the shortfall label reads 900.
        Assert.Contains("label \"900\"", shown);
        Assert.DoesNotContain("window", Run("tap NO", "show"));
        Run("tap BUY", "tap YES");
        // YES in the shortfall dialog opens the store and saves the browsed index, 2.
        Assert.Equal("store", Engine.loadedLevel);
        Assert.Equal(2, PlayerPrefs.GetInt("SelectedCarIndex"));

        Run("load garage", "tap BUY COIN");
        Assert.Equal("store", Engine.loadedLevel);
    }

    [Fact]
    public void GaragePlayLoadsTheRaceWithTheChosenCar()
    {
        PlayerPrefs.SetInt("CarBought-1", 1);
        AdManager.bannerShown = true;
        Run("load garage", "swipe left", "tap PLAY");
        Assert.Equal("game", Engine.loadedLevel);
        Assert.Equal(1, PlayerPrefs.GetInt("SelectedCarIndex"));
        Assert.False(AdManager.bannerShown);
        Assert.Equal(280, Car.GetComponent<CarMover>().topSpeed);
    }

    [Fact]
    public void RaceCountsDownThenDrivesWithSoundAndScore()
    {
        PlayerPrefs.SetFloat("MusicVolume", 0.25f);
        string shown = Run("load game", "wait 1", "show");
        // One second into the countdown it reads 2, the car waits at -5,-200 with speed 0, and the
        // engine sound has not started.
        Assert.Contains("text Countdown: 2", shown);
        Assert.Contains("car x -5 y -200 speed 0", shown);
        Assert.DoesNotContain("Engine Sound", shown);

        shown = Run("wait 2", "show");
        Assert.DoesNotContain("Countdown", shown);
        // The engine plays at 0.5, while the music uses the stored MusicVolume of 0.25.
        Assert.Contains("sound Engine Sound at volume 0.5", shown);
        Assert.Contains("sound Background Music at volume 0.25", shown);
        float y = Car.position.y;
        Run("wait 3");
        Assert.True(Car.position.y > y);
        Assert.True(int.Parse(Text("Score")) > 0);
    }

    [Fact]
    public void SteeringKeepsWithinTheOuterLanesAndMissilesDestroyWhatTheyHit()
    {
        PlayerPrefs.SetInt("BrakeHelpShown", 1);
        // A tap during the countdown fires no missile.
        Run("load game", "wait 1", "tap 240 300");
        Assert.DoesNotContain(Engine.objects, o => o.GetComponent<Missile>() != null);

        // The trailing space stops "lane 0" from matching a longer number. Holding right for 3 s
        // ends at lane 3 and goes no further.
        Assert.Contains("car lane 0 ", Run("wait 2", "hold 60 780 1", "show"));
        Assert.Contains("car lane 3 ", Run("hold 420 780 3", "show"));
        // Two seconds after firing, neither the box in lane 3 nor any missile is left, and no game
        // over shows.
        Run("block 3 600", "tap 240 300", "wait 2");
        Assert.DoesNotContain(Engine.objects, o => o.name == "Box" || o.GetComponent<Missile>() != null);
        Assert.False(Game.showGameOverWindow);
    }

    [Fact]
    public void PauseResumesWithACountdownAndLeavingPaysTheRunsCoins()
    {
        PlayerPrefs.SetInt("BrakeHelpShown", 1);
        // The tap at 429,46 acts as pause. Resuming during the starting countdown leaves a single
        // countdown text and the car still parked.
        string shown = Run("load game", "wait 1", "tap 429 46", "tap RESUME", "wait 1.5", "show");
        Assert.Contains("car x -5 y -200 speed 0", shown);
        Assert.Single(shown.Split('\n'), line => line.StartsWith("text Countdown"));
        shown = Run("wait 3", "tap 429 46", "show");
        Assert.Contains("button \"RESUME\"", shown);
        float y = Car.position.y;
        // While paused, a further second does not move the car, and RESUME starts a new countdown
        // from 3.
        shown = Run("wait 1", "tap RESUME", "show");
        Assert.Contains("text Countdown: 3", shown);
        Assert.Equal(y, Car.position.y);
        Run("wait 2.5");
        Assert.True(Car.position.y > y);

        // The run's coins are added to the store balance on RESTART and again on MAIN MENU: 5,
        // then 5 + 2 = 7.
        Game.incrementCoin(5);
        Run("key escape", "tap RESTART");
        Assert.Equal("game", Engine.loadedLevel);
        Assert.Equal(5, StoreInventory.GetItemBalance("currency_coin"));

        Game.incrementCoin(2);
        shown = Run("wait 3", "key escape", "tap MAIN MENU", "show");
        Assert.Equal("home", Engine.loadedLevel);
        Assert.Equal(7, StoreInventory.GetItemBalance("currency_coin"));
        Assert.Contains("sound Menu Music", shown);
        Assert.Contains("banner shown", shown);
    }

    [Fact]
    public void FireHelpShowsOnceAboutSixSecondsIntoTheFirstRun()
    {
        // The help is absent at 6 s and present at 7 s. After OK, the engine sound is back within
        // 2.5 s.
        Assert.DoesNotContain("FIRE", Run("load game", "wait 6", "show"));
        Assert.Contains("TAP THE SCREEN FOR FIRE", Run("wait 1", "show"));
        Assert.Contains("sound Engine Sound", Run("tap OK", "wait 2.5", "show"));
        // The fire help is recorded under BrakeHelpShown, so the second run never shows it.
        Assert.Equal(1, PlayerPrefs.GetInt("BrakeHelpShown"));
        Assert.DoesNotContain("FIRE", Run("load game", "wait 8", "show"));
    }

    [Fact]
    public void CoinsAddToMeterAndScoreMoveAheadOncePassedAndDoubleAfter72000()
    {
        PlayerPrefs.SetInt("BrakeHelpShown", 1);
        Run("load game", "wait 3");
        Transform coin = Lowest("Coin");
        // With the car 100 below the coin, half a second is enough to reach it. The score is then
        // distance × 10 plus 2 for the coin.
        PutCar(coin.position.x, coin.position.y - 100);
        Run("wait 0.5");
        Assert.False(coin.renderer.enabled);
        Assert.Equal("1", Text("Coins"));
        Assert.Equal(Mathf.RoundToInt(Game.getDistance() * 10 + 2), int.Parse(Text("Score")));

        float y = coin.position.y;
        // Once the car is 2100 past the coin, the coin is moved 3000 further up and shown again.
        PutCar(Car.position.x, y + 2100);
        Run("wait 0.1");
        Assert.Equal(y + 3000, coin.position.y);
        Assert.True(coin.renderer.enabled);

        // Starting 10 short of 72000, 0.2 s of driving crosses that mark and brings up the
        // double-coin help. A Coinx2 then adds 2, taking the count from 1 to 3.
        PutCar(Car.position.x, 71990);
        Assert.Contains("= 2 X", Run("wait 0.2", "show"));
        Run("tap OK", "wait 2.5");
        Assert.Equal(1, PlayerPrefs.GetInt("Coinx2HelpShown"));
        coin = Lowest("Coinx2");
        PutCar(coin.position.x, coin.position.y - 100);
        Run("wait 0.5");
        Assert.Equal("3", Text("Coins"));
    }

    [Fact]
    public void GemHelpShowsNear100000AndAGemTakenCountsAndMovesAheadLater()
    {
        PlayerPrefs.SetInt("BrakeHelpShown", 1);
        PlayerPrefs.SetInt("Coinx2HelpShown", 1);
        PlayerPrefs.SetInt("SignedInEver", 1);
        Run("load game", "wait 3");
        // 10 short of 100000, the gem help appears. SignedInEver lets the gem achievement be
        // reported.
        PutCar(-5, 99990);
        Assert.Contains("NEEDED TO CONTINUE AFTER CRASH", Run("wait 0.2", "show"));
        Run("tap OK", "wait 2.5");
        Assert.Equal(1, PlayerPrefs.GetInt("GemHelpShown"));

        Transform gem = Lowest("Gem");
        PutCar(gem.position.x, gem.position.y - 100);
        string printed = Run("wait 0.5");
        Assert.False(gem.renderer.enabled);
        Assert.Equal(1, StoreInventory.GetItemBalance("currency_gem"));
        Assert.Contains("ACHIEVEMENT_ID_GEM_1 ", printed);

        // Once the car is 100001 past the gem, the gem is moved ahead of the car and shown again.
        PutCar(Car.position.x, gem.position.y + 100001);
        Run("wait 0.1");
        Assert.True(gem.position.y > Car.position.y && gem.renderer.enabled);
    }

    [Fact]
    public void CrashShowsGameOverSavesBestScoreShowsOneAdAndRestartPays()
    {
        PlayerPrefs.SetInt("BrakeHelpShown", 1);
        // Blocking lane 1 eight seconds in ends the run. Both game-over labels equal the saved
        // best score, and exactly one interstitial is printed.
        string shown = Run("load game", "wait 8", "block 1 300", "wait 3", "show");
        int score = PlayerPrefs.GetInt("BestScore");
        Assert.True(score > 0);
        Assert.Contains("label \"SCORE: " + score + "\"", shown);
        Assert.Contains("label \"BEST SCORE: " + score + "\"", shown);
        Assert.Single(shown.Split('\n'), l => l == "ad: interstitial");
        Assert.Contains("speed 0", shown);
        Assert.DoesNotContain(Engine.objects, o => o.name == "Box");

        Game.incrementCoin(4);
        Run("tap RESTART");
        Assert.Equal("game", Engine.loadedLevel);
        Assert.Equal(4, StoreInventory.GetItemBalance("currency_coin"));
    }

    [Fact]
    public void ContinueTakesGemsDoublingThePriceAndCancelGoesBack()
    {
        PlayerPrefs.SetInt("BrakeHelpShown", 1);
        Run("load game", "wait 5", "block 1 300", "wait 3");
        // With no gems, continuing shows a shortage message, and CANCEL goes back to the game-over
        // window with RESTART.
        Assert.Contains("YOU HAVE 0 GEMS!", Run("tap CONTINUE", "tap CONTINUE(1 GEMS)", "show"));
        Assert.Contains("button \"RESTART\"", Run("tap CANCEL", "show"));

        StoreInventory.GiveItem("currency_gem", 1);
        // One gem pays for the continue: the window closes and the car drives again. The next
        // crash asks for 2 gems.
        string shown = Run("tap CONTINUE", "tap CONTINUE(1 GEMS)", "wait 2.5", "show");
        Assert.Equal(0, StoreInventory.GetItemBalance("currency_gem"));
        Assert.DoesNotContain("window", shown);
        Assert.True(Car.GetComponent<CarMover>().speed > 0);
        Assert.Contains("CONTINUE(2 GEMS)", Run("block 1 300", "wait 3", "tap CONTINUE", "show"));
    }

    [Fact]
    public void SignedInPlayersGetCarAndTimeAchievements()
    {
        PlayerPrefs.SetInt("SignedInEver", 1);
        PlayerPrefs.SetInt("CarBought-2", 1);
        PlayerPrefs.SetInt("BrakeHelpShown", 1);
        string printed = Run("load garage");
        Assert.True(Social.localUser.authenticated);
        // The trailing space keeps CAR_1 from matching IDs such as CAR_10.
        Assert.Contains("YOUR_ACHIEVEMENT_ID_CAR_2 ", printed);
        Assert.DoesNotContain("YOUR_ACHIEVEMENT_ID_CAR_1 ", printed);
        // Over 62 s of racing, the time achievement is reported exactly once.
        printed = Run("load game", "wait 62");
        Assert.Single(printed.Split('\n'), l => l.Contains("ACHIEVEMENT_ID_TIME_1 "));
    }
}
