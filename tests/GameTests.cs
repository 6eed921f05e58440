/*
 * Drives the game end to end through a GameScene: each test builds a scene, clicks named buttons,
 * taps board cells or adds units straight into the command list, advances time by frames or
 * seconds, and then checks the board text, the active panel, the saved player file and the lines
 * printed to the captured console. Board cells read "." when empty, "*" for a landing hint and
 * "*+" for a hint where the falling unit would combine, and row -1 holds the upcoming unit. A
 * fixed random seed and a fresh data folder per test keep results repeatable.
 */
using System.IO;
using System.Linq;
using PPAP.Host;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

public class GameTests : SceneTest
{
    [Fact]
    public void StartShowsMainPanelWithIntroBannerAndSavedCoins()
    {
        // The file is written before Start, so the 4 coins can only reach the counter by being
        // loaded at startup.
        PlayerData data = DefaultData();
        data.coins_count = 4;
        Save(data);
        Start();
        Assert.Equal(GAME_STATE.MAIN, Scene.Game.GetState());
        Assert.Equal("Main", Scene.Panel());
        Assert.Contains("[sound] intro", Output.ToString());
        Assert.Contains("[ads] banner requested", Output.ToString());
        Assert.Contains("Coins: x 4", Scene.Describe());
    }

    [Fact]
    public void PlayShowsNextUnitAndFirstTutorialHoldsBoardUntilOkRememberedNextStart()
    {
        Start();
        Scene.Click("play");
        Assert.Equal(GAME_STATE.PLAYING, Scene.Game.GetState());
        // The next unit is previewed in row -1 above the spawn column as soon as play begins.
        Assert.NotEqual(".", Cell(-1, 2));
        // During the first game's tutorial no unit enters any board row (row >= 0), even after 3
        // seconds.
        Scene.Wait(3);
        Assert.DoesNotContain(Scene.Board().Keys, cell => cell.row >= 0);
        Assert.True(Scene.Click("ok"));
        Scene.Wait(0.5f);
        Assert.NotEqual(".", Cell(0, 2));

        // A new scene over the same data folder, so skipping the tutorial can only come from saved
        // state.
        Start();
        Scene.Click("play");
        Assert.False(Scene.Click("ok"));
        Scene.Wait(0.5f);
        Assert.NotEqual(".", Cell(0, 2));
    }

    [Fact]
    public void NewUnitFallsFromSpawnCellWithHintsMarkingCombines()
    {
        Play();
        Place(UNIT_TYPE.PEN, 6, 0);
        Place(UNIT_TYPE.APPLE, 6, 4);
        Scene.Wait(0.5f);
        string unit = Cell(0, 2);
        // A unit counts as fruit when, with any trailing '$' trimmed, it reads "A" or "P", and as
        // a pen only when it reads exactly "PEN".
        bool fruit = unit.TrimEnd('$') == "A" || unit.TrimEnd('$') == "P", pen = unit == "PEN";
        // Hints sit on the lowest free cell of each column: row 5 in columns 0 and 4 (above the
        // placed units), row 6 elsewhere. A "+" appears where the landing cell touches a partner,
        // so fruit marks (5,0) and (6,1) next to the pen, and a pen marks (6,3) and (5,4) next to
        // the apple.
        Assert.Equal(fruit ? "*+" : "*", Cell(5, 0));
        Assert.Equal(fruit ? "*+" : "*", Cell(6, 1));
        Assert.Equal("*", Cell(6, 2));
        Assert.Equal(pen ? "*+" : "*", Cell(6, 3));
        Assert.Equal(pen ? "*+" : "*", Cell(5, 4));

        Scene.Wait(1);
        Assert.Equal(unit, Cell(1, 2));
        Assert.Equal(".", Cell(0, 2));

        // Units that fall side by side keep pace: each grid is updated every frame.
        Place(UNIT_TYPE.APPLE_PEN, 2, 1);
        Place(UNIT_TYPE.APPLE_PEN, 2, 3);
        // The increment advances one frame after each check, so both columns are compared from row
        // 2 down over 60 consecutive frames.
        for (int frame = 0; frame < 60; ++frame, Scene.Frame())
            for (int row = 2; row < PPAPManager.GRID_ROW; ++row)
                Assert.Equal(Unit(row, 1), Unit(row, 3));
    }

    [Fact]
    public void TapOnHintDropsUnitToLowestFreeCellElsewhereNothing()
    {
        Play();
        Scene.Wait(0.5f);
        string unit = Cell(0, 2), next = Cell(-1, 2), before = Scene.Describe();
        // Row 3 of column 0 is not a hint, because that column's lowest free cell is row 6, so the
        // whole description must stay unchanged.
        Scene.Tap(3, 0);
        Assert.Equal(before, Scene.Describe());

        // Tapping the hint drops the current unit there, and the previewed unit moves into the
        // spawn cell.
        Scene.Tap(6, 0);
        Scene.Wait(0.2f);
        Assert.Equal(unit, Cell(6, 0));
        Assert.Equal(next, Cell(0, 2));
    }

    [Fact]
    public void PairsCombineAndPPAPClearsScoresWithStarsThatReturnToPool()
    {
        Play();
        Scene.Wait(2);
        // Apple under pen in column 0 makes "AP", pineapple under pen in column 4 makes "PP", and
        // the apple pen above the pineapple pen in column 3 clears as a PPAP, scoring 1 and
        // emptying both cells, while the lone pineapple at (6,1) stays "P".
        Place(UNIT_TYPE.APPLE, 6, 0);
        Place(UNIT_TYPE.PEN, 5, 0);
        Place(UNIT_TYPE.PINEAPPLE, 6, 1);
        Place(UNIT_TYPE.PINEAPPLE_PEN, 6, 3);
        Place(UNIT_TYPE.APPLE_PEN, 5, 3);
        Place(UNIT_TYPE.PINEAPPLE, 6, 4);
        Place(UNIT_TYPE.PEN, 5, 4);
        Scene.Wait(1.5f);
        Assert.Equal("AP", Cell(6, 0));
        Assert.Equal("P", Cell(6, 1));
        Assert.Equal("PP", Cell(6, 4));
        Assert.Equal(new[] { ".", ".", ".", "." }, new[] { Unit(6, 3), Unit(5, 0), Unit(5, 3), Unit(5, 4) });
        Assert.Contains("Score: 1", Scene.Describe());
        Assert.Contains("[sound] apple pen", Output.ToString());
        Assert.Contains("[sound] pineapple pen", Output.ToString());
        Assert.Contains("[sound] ppap", Output.ToString());

        // The clear leaves exactly one active effect. After its countdown it goes inactive, and
        // the pool hands the same object out again.
        ReturnPool stars = Engine.FindAll<ReturnPool>().Single(effect => effect.gameObject.activeSelf);
        Scene.Wait(5);
        Assert.False(stars.gameObject.activeSelf);
        Assert.Same(stars.gameObject, GameObject.FindWithTag("Pool").GetComponent<PoolManager>().GetGOFromPool(GO_TYPE.EFFECT_STARS));

        // An effect whose countdown is set to 2 seconds, as in the inspector, returns after 2 seconds, not 5.
        GameObject effect = new GameObject("Stars");
        effect.SetActive(false);
        ReturnPool returnPool = effect.AddComponent<ReturnPool>();
        GameScene.Set(returnPool, "m_go_type", GO_TYPE.EFFECT_STARS);
        GameScene.Set(returnPool, "m_need_count_down", true);
        GameScene.Set(returnPool, "m_counting", 2.0f);
        effect.SetActive(true);
        Scene.Wait(2.1f);
        Assert.False(effect.activeSelf);
    }

    [Fact]
    public void CombineWithCoinSavesCoinAndCounterShowsItWhenCoinArrives()
    {
        Play();
        // Only the apple carries a coin. The save is updated when the pair combines, but the
        // counter changes only about a second later.
        Place(UNIT_TYPE.APPLE, 6, 0, true);
        Place(UNIT_TYPE.PEN, 5, 0);
        Text counter = Engine.FindAll<UICoinCount>().Single().GetComponent<Text>();
        Scene.Wait(0.8f);
        Assert.Equal(1, Saved().coins_count);
        Assert.Equal("x 0", counter.text);
        Scene.Wait(1);
        Assert.Equal("x 1", counter.text);
    }

    [Fact]
    public void GameOverShowsResultSavesBestAndSubmitsOnlyWhenItBeatsLeaderboard()
    {
        PlayGameOfOnePPAP();
        Assert.Equal(1, Saved().ppap_score);
        Assert.Contains("[leaderboard] reported 1 to ppap_score", Output.ToString());

        // A restarted game scores 0, which neither replaces the saved best of 1 nor adds a second
        // report line.
        Scene.Click("restart");
        GameOver();
        Assert.Equal(0, Scene.PPAP.GetPPAPScore());
        Assert.Equal(1, Saved().ppap_score);
        Assert.Single(Output.ToString().Split('\n'), line => line.Contains("reported"));

        // With a rival's 5 posted, the saved best of 1 is reported again after this game, giving
        // two such lines.
        Scene = new GameScene();
        GameCenter.PostScore("ppap_score", "rival", 5);
        Scene.Frame();
        Scene.Click("play");
        GameOver();
        Assert.Equal(2, Output.ToString().Split('\n').Count(line => line.Contains("reported 1 to")));
    }

    [Fact]
    public void RestartClearsBoardHomeGoesToMainAndEverySixthThenFourthStartShowsAd()
    {
        Play();
        GameOver();
        Assert.True(Scene.Click("restart"));
        Assert.Equal("Playing", Scene.Panel());
        Assert.DoesNotContain(Scene.Board().Keys, cell => cell.row >= 0);
        GameOver();
        Assert.True(Scene.Click("home"));
        Assert.Equal("Main", Scene.Panel());

        // Play() and the restart were starts 1 and 2. Start 6 and then start 10 show an
        // interstitial and stay on the main panel, so the ad count is 0 before 6, 1 from 6 to 9,
        // and 2 at 10.
        for (int start = 3; start <= 10; ++start)
        {
            Scene.Click("play");
            bool ad = start == 6 || start == 10;
            Assert.Equal(ad ? GAME_STATE.MAIN : GAME_STATE.PLAYING, Scene.Game.GetState());
            Assert.Equal(start < 6 ? 0 : start < 10 ? 1 : 2, Output.ToString().Split('\n').Count(line => line.Contains("interstitial")));
            if (!ad)
            {
                GameOver();
                Scene.Click("home");
            }
        }
    }

    [Fact]
    public void ShareSendsThisGamesScoreAfterTheFlash()
    {
        PlayGameOfOnePPAP();
        // The screenshot is reported at once, and the text with this game's score only after about
        // a second.
        Assert.True(Scene.Click("share"));
        Assert.Contains("[share] screenshot", Output.ToString());
        Assert.DoesNotContain("I Got", Output.ToString());
        Scene.Wait(1.1f);
        Assert.Contains("[share] I Got 1 PPAPs! Can you beat me ? #PPAP_GO", Output.ToString());
    }

    [Fact]
    public void LeaderboardButtonShowsSubmittedScore()
    {
        PlayGameOfOnePPAP();
        Scene.Click("home");
        Assert.True(Scene.Click("leaderboard"));
        Assert.Contains("[leaderboard] ppap_score: local player 1", Output.ToString());
    }

    [Fact]
    public void StoreSellsLockedPenForEnoughCoinsOnly()
    {
        PlayerData data = DefaultData();
        data.coins_count = 3;
        Save(data);
        Start();
        Scene.Click("store");
        Assert.Equal(100, Engine.FindAll<GridLayoutGroup>().Single().cellSize.x);
        // Buying pen 2 with 3 coins leaves 1, so it costs 2. The pen's button disappears, and with
        // the fixed seed, 50 random draws include index 2.
        Assert.True(Scene.Click("buy 2"));
        Assert.Equal(1, Saved().coins_count);
        Assert.False(Saved().pen_datas[2].is_lock);
        Assert.DoesNotContain("buy 2", Scene.Describe());
        Assert.Contains(2, Enumerable.Range(0, 50).Select(_ => Scene.Data.GetRandomPenDataIndex()));

        // With 1 coin left, clicking "buy 3" must leave the file byte for byte as it was, and so
        // must calling UnlockPen(0) directly.
        string saved = File.ReadAllText(Path.Combine(DataDir, "player_data.dat"));
        Assert.True(Scene.Click("buy 3"));
        Scene.Data.UnlockPen(0);
        Assert.Equal(saved, File.ReadAllText(Path.Combine(DataDir, "player_data.dat")));
        Assert.Contains("buy 3", Scene.Describe());
    }

    [Fact]
    public void SavedDataIsReadBackAndNonJsonIsReplacedByDefault()
    {
        PlayerData data = DefaultData();
        data.ppap_score = 3;
        data.coins_count = 4;
        data.pen_datas[1].is_lock = false;
        Save(data);
        Start();
        Assert.Equal(3, Scene.Data.GetPPAPScore());
        Assert.Equal(4, Scene.Data.GetCoinCount());
        Scene.Click("store");
        Assert.DoesNotContain("buy 1", Scene.Describe());

        // A file that is not JSON is replaced on startup by the default data, compared here as
        // JSON text.
        File.WriteAllText(Path.Combine(DataDir, "player_data.dat"), "not json");
        Start();
        Assert.Equal(JsonUtility.ToJson(DefaultData()), JsonUtility.ToJson(Saved()));
    }

    [Fact]
    public void StepBackUndoesMoveAndCombineWithUnitsIdleAndStepPlayRedoes()
    {
        Play();
        Scene.Wait(1.4f);
        string unit = Cell(1, 2);
        PPAPCommands commands = Scene.PPAP.GetCommands();
        // Undoing the last move puts the falling unit back in row 0 and empties the grid data of
        // row 1; the short waits let the animation finish before checking.
        commands.StepBack();
        Scene.Wait(0.15f);
        Assert.Equal(unit, Cell(0, 2));
        Assert.Null(Scene.PPAP.GetGridData(1, 2).GetUnit());
        commands.StepPlay();
        Scene.Wait(0.15f);
        Assert.Equal(unit, Cell(1, 2));

        Place(UNIT_TYPE.APPLE, 6, 0);
        Place(UNIT_TYPE.PEN, 5, 0);
        Scene.Wait(0.25f);
        // The combine is the third command from the end, so three undo steps reach back past it
        // and restore both units, idle and separate.
        Assert.Equal(PPAP_CMD_TYPE.COMBINE, commands.GetCMDs()[commands.GetCMDs().Count - 3].cmd_type);
        for (int i = 0; i < 3; ++i)
            commands.StepBack();
        Assert.Equal(UNIT_STATE.IDLE, Scene.PPAP.GetGridData(6, 0).GetUnit().GetUnitState());
        Assert.Equal(UNIT_STATE.IDLE, Scene.PPAP.GetGridData(5, 0).GetUnit().GetUnitState());
        Assert.Equal("PEN", Cell(5, 0));
        for (int i = 0; i < 3; ++i)
            commands.StepPlay();
        Scene.Wait(0.5f);
        Assert.Equal("AP", Cell(6, 0));
        Assert.Equal(".", Unit(5, 0));

        int id = Scene.PPAP.GetUnitID();
        // The release is undone straight away, so the restored unit must get its coin and pen
        // indices 3 and 4 back from the creating command.
        commands.AddCommand(new PPAPCommandNew(id, UNIT_TYPE.APPLE, 6, 4, true, 3, 4));
        commands.AddCommand(new PPAPCommandRelease(id, UNIT_TYPE.APPLE, 6, 4));
        commands.StepBack();
        UnitData restored = Scene.PPAP.GetGridData(6, 4).GetUnit();
        Assert.Equal((true, 3, 4), (restored.HasCoin(), restored.GetPenIndex0(), restored.GetPenIndex1()));
    }
}
