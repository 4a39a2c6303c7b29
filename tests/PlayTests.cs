/*
 * Drives the game end to end through the Play helpers. Most cases reset the in-process scene with
 * Play.Fresh, seed a mode's pile through the ModelInfo from Play.Mode, run text commands with
 * Play.Run, then check the printed screen, the parsed pieces and the mode's counters. Fresh nulls
 * every mode's CubeDataList, so a pile must be assigned after Fresh, and the mode button then
 * restores it. Launch, reload and bad-save cases instead start the player as its own process on a
 * new save folder, so they see a real first start and the file on disk.
 */
using System.IO;
using EngineHost;
using System.Linq;
using Xunit;

/// <summary>Playing the game, each case run from the player's start.</summary>
public class PlayTests
{
    /// <summary>
    /// The battle singleton whose mode and pause flag the cases read after running commands.
    /// </summary>
    static BattleManager Battle => MonoSingleton<BattleManager>.Instance;

    [Fact]
    public void LaunchShowsAdsLoadsTablesWritesTheDefaultSaveAndShowsHome()
    {
        // An empty folder makes the child process start with no save, so it has to write the
        // default one.
        string folder = Play.NewFolder();
        string output = Play.Process(folder, "show");
        Assert.Contains("ad splash", output);
        Assert.Contains("ad banner", output);
        Assert.Contains("panel HomePanel buttons: qiuBtn cubeBtn cubeSZBtn dialBtn", output);
        // A Gold of 100 in the file shows the default profile was written to the new folder.
        Assert.Contains("\"Gold\":100", File.ReadAllText(Path.Combine(folder, "persistentInfo.json")));
    }

    /// <summary>
    /// Expected HUD and gate values come from the mode's own ModelInfo, so the checks hold whatever
    /// stage the shared save has reached.
    /// </summary>
    [Theory]
    [InlineData("cubeBtn", GameType.Cube)]
    [InlineData("cubeSZBtn", GameType.CubeSZ)]
    [InlineData("qiuBtn", GameType.Ball)]
    public void PickingAModeBuildsTheStageFillsTheHudAndHoldsAPiece(string button, GameType type)
    {
        string output = Play.Fresh("click " + button, "show");
        ModelInfo info = Play.Mode(type);
        Assert.Equal(type, Battle.gameType);
        // The gate is expected at the mode's Level plus 7, so a Level of 3 prints gate L10.
        Assert.Contains($"stage 1 bg={Play.Background} gate L{info.Level + 7}", output);
        Assert.Contains($"panel GamePanel score={info.Score} bestScore={info.BestScore} leftLevel={info.Grade}", output);
        // After picking a mode, the held piece is the only piece, at x 0, y 7.5. The is var
        // pattern packs its parts into one tuple for a single comparison.
        Assert.Equal((true, 0f, 7.5f), Assert.Single(Play.Pieces(output)) is var p ? (p.held, p.x, p.y) : default);
    }

    [Fact]
    public void DragSteersWithinTheShaftAndReleaseDropsThePieceOntoTheFloor()
    {
        // A drag of 1000 is far past the shaft, yet the piece shows at x 2.00, so the drag is
        // clamped. The piece also appears as a plain piece, no longer held.
        string dropped = Play.Fresh("click cubeBtn", "drag 1000", "show");
        Assert.Contains("piece L", dropped);
        Assert.Contains("(2.00, 7.50)", dropped);
        // Half a second later a new held piece waits at the top centre, and the dropped one has
        // settled between x 1.5 and 1.75.
        string later = Play.Run("wait 0.5", "show");
        var pieces = Play.Pieces(later);
        Assert.Contains(pieces, p => p.held && p.x == 0f && p.y == 7.5f);
        var landed = Assert.Single(pieces, p => !p.held);
        Assert.InRange(landed.x, 1.5f, 1.75f);
        // The landed piece is already in the mode's saved pile.
        Assert.Single(Play.Mode(GameType.Cube).CubeDataList);
        // After a drag the other way and two seconds of falling, every piece must stay within x
        // -2..2 and y -2..7.5.
        Play.Run("drag -1000", "wait 2");
        Assert.All(Play.Pieces(Play.Screen()), p => Assert.InRange(p.x, -2f, 2f));
        Assert.All(Play.Pieces(Play.Screen()), p => Assert.InRange(p.y, -2f, 7.5f));
    }

    [Fact]
    public void TwoTouchingPiecesOfOneLevelMergeIntoTheNext()
    {
        ModelInfo info = Play.Mode(GameType.Cube);
        // The score is read before Fresh so the merge gain can be measured against it.
        int score = info.Score;
        Play.Fresh();
        info.CubeDataList = Play.Pile((3, 0f, 0f), (3, 0f, 1f));
        string output = Play.Run("click cubeBtn", "wait 2", "show");
        var piece = Assert.Single(Play.Pieces(output), p => !p.held);
        Assert.Equal(4, piece.level);
        // This merge must raise the score by 3, e.g. 10 becomes 13.
        Assert.Equal(score + 3, info.Score);
        // Only at least 4 is required, since earlier cases in the process may have left BestLevel
        // higher.
        Assert.True(info.BestLevel >= 4);
        Assert.Contains("sound ball_boom", output);
        Assert.Contains(Host.Objects, g => g.name == "Explode");
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void APieceReachingTheGateLevelOpensItAndThePileFallsIntoTheNextStage(bool byMerge)
    {
        ModelInfo info = Play.Mode(GameType.CubeSZ);
        int level = info.Level;
        Play.Fresh();
        // byMerge seeds two pieces one below the gate level (Level+6) that must merge to reach it;
        // otherwise one piece already at Level+7. The level 2 piece is what should remain for the
        // next stage.
        info.CubeDataList = byMerge
            ? Play.Pile((level + 6, 0f, 0f), (level + 6, 0f, 1.5f), (2, -1.5f, 0f))
            : Play.Pile((level + 7, 0.5f, 0f), (2, -1.5f, 0f));
        string output = Play.Run("click cubeSZBtn", "wait 6", "show");
        // Level rises by exactly one, so the new gate reads the old Level plus 8.
        Assert.Equal(level + 1, info.Level);
        Assert.Contains("camera 0.00 -9.80", output);
        Assert.Contains($"stage 2 bg={Play.Background} gate L{level + 8}", output);
        Assert.DoesNotContain("stage 1", output);
        var pieces = Play.Pieces(output);
        Assert.Contains(pieces, p => p.held && p.y == -5.3f);
        var pile = Assert.Single(pieces, p => !p.held);
        Assert.Equal((2, -14.5f), (pile.level, pile.y));
    }

    [Fact]
    public void SmokeBallIsSpentOrGrantedByAnAdAndUpgradesThePieceItLandsOn()
    {
        ModelInfo info = Play.Mode(GameType.Cube);
        // Forced to 0 so the first click of the left prop must go through the rewarded ad.
        info.SmokeBallCount = 0;
        Play.Fresh();
        info.CubeDataList = Play.Pile((2, 0f, 0f));
        Play.Run("click cubeBtn", "wait 1");
        // With no balls left, the click grants one through the ad instead of using one. The second
        // click spends it and holds a level 0 ball.
        Assert.Contains("ad rewarded dj_video", Play.Run("click leftProp"));
        Assert.Equal(1, info.SmokeBallCount);
        Play.Run("click leftProp");
        Assert.Equal(0, info.SmokeBallCount);
        Assert.Contains("held L0 (0.00, 7.50)", Play.Screen());
        Play.Run("drag 0", "wait 2");
        // Dropped straight onto the level 2 piece, the ball raises it to level 3 and leaves no L0
        // on screen.
        Assert.Contains(Play.Pieces(Play.Screen()), p => !p.held && p.level == 3);
        Assert.DoesNotContain("L0", Play.Screen());
    }

    [Fact]
    public void HeavyBallIsSpentAndPushesThePiecesItHitsThenGoes()
    {
        ModelInfo info = Play.Mode(GameType.Cube);
        info.HeavyBallCount = 2;
        Play.Fresh();
        // Levels 2 to 7 in a column at x -1 with no two alike, so nothing merges before the ball
        // lands.
        info.CubeDataList = Play.Pile((2, -1f, -1f), (3, -1f, 0f), (4, -1f, 1f), (5, -1f, 2f), (6, -1f, 3f), (7, -1f, 4f));
        Play.Run("click cubeBtn", "wait 2");
        var before = Play.Pieces(Play.Screen()).Where(p => !p.held).ToList();
        Play.Run("click rightProp");
        Assert.Equal(1, info.HeavyBallCount);
        Assert.Contains("held L0 (0.00, 7.50)", Play.Screen());
        Play.Run("drag 0", "wait 0.9");
        Assert.DoesNotContain("L0", Play.Screen());
        // Whole tuples are compared, so any moved piece makes the lists differ.
        Assert.NotEqual(before, Play.Pieces(Play.Screen()).Where(p => !p.held).ToList());
        Play.Run("click rightProp", "wait 0.5");
        Assert.Contains("held L0 (0.00, 7.50)", Play.Screen());
    }

    [Fact]
    public void RestartAsksFirstThenClearsScoreBestLevelAndBoard()
    {
        ModelInfo info = Play.Mode(GameType.Cube);
        Play.Fresh();
        info.CubeDataList = Play.Pile((2, 0f, 0f), (1, 1f, 0f));
        // Asking to restart pauses the battle and adds confirm and backBtn to the buttons; back
        // resumes and drops confirm.
        Play.Run("click cubeBtn", "wait 1", "click startAgainBtn");
        Assert.True(Battle.isPause);
        Assert.Contains("buttons: setBtn startAgainBtn leftProp rightProp confirm backBtn", Play.Screen());
        Play.Run("click backBtn");
        Assert.False(Battle.isPause);
        Assert.DoesNotContain("confirm", Play.Screen());
        string output = Play.Run("click startAgainBtn", "click confirm", "show");
        Assert.Contains("ad interstitial restart_game", output);
        Assert.Equal((0, 0), (info.Score, info.BestLevel));
        Assert.True(Assert.Single(Play.Pieces(output)).held);
        // The pile is expected to be emptied, not nulled.
        Assert.Empty(info.CubeDataList);
    }

    [Fact]
    public void HomeGoesBackAndTheSavedPileComesBackOnTheNextStart()
    {
        string folder = Play.NewFolder();
        // Three drops at different offsets, each given 1.5 s to settle, then home, all in one
        // process whose save the second process reads.
        string first = Play.Process(folder, "click cubeBtn", "drag 0", "wait 1.5", "drag 200", "wait 1.5", "drag -200", "wait 1.5", "show", "click homeBtn", "show");
        Assert.EndsWith("panel HomePanel buttons: qiuBtn cubeBtn cubeSZBtn dialBtn\n", first);
        string second = Play.Process(folder, "click cubeBtn", "wait 3", "show");
        // Pieces are taken from output before the home click, because the screen after home shows
        // none.
        var left = Play.Pieces(first.Substring(0, first.LastIndexOf("> click homeBtn"))).Where(p => !p.held).ToList();
        var back = Play.Pieces(second).Where(p => !p.held).ToList();
        Assert.Equal(left.Select(p => p.level).OrderBy(l => l), back.Select(p => p.level).OrderBy(l => l));
        foreach (var piece in left)
        {
            // Restored pieces may shift during 3 s of physics, so each needs only a matching level
            // within half a unit on both axes.
            Assert.Contains(back, p => p.level == piece.level && System.Math.Abs(p.x - piece.x) < 0.5f && System.Math.Abs(p.y - piece.y) < 0.5f);
        }
    }

    [Fact]
    public void EscapeOpensExitWhichPausesNoResumesAndYesQuits()
    {
        string output = Play.Fresh("click cubeBtn", "key Escape", "show");
        Assert.Contains("ad interstitial exit_game", output);
        Assert.Contains("panel ExitPanel buttons: yes no", output);
        Assert.True(Battle.isPause);
        Play.Run("click no");
        Assert.False(Battle.isPause);
        Assert.DoesNotContain("ExitPanel", Play.Screen());
        // A second Escape reopens the panel, and yes sets the host's quit request.
        Play.Run("key Escape", "click yes");
        Assert.True(Host.QuitRequested);
    }

    [Theory]
    [InlineData("{\"FileVersion\":1.5,\"Gold\":999}")]
    [InlineData("not a save {")]
    public void ASaveOfAnotherVersionOrUnreadableIsReplacedByDefaults(string save)
    {
        string folder = Play.NewFolder();
        File.WriteAllText(Path.Combine(folder, "persistentInfo.json"), save);
        string output = Play.Process(folder, "click qiuBtn", "show");
        // A wrong FileVersion and an unparsable file are both replaced: gold shows the default
        // 100, not 999, and the file is rewritten at FileVersion 1.9.
        Assert.Contains("gold=100", output);
        Assert.Contains("\"FileVersion\":1.9", File.ReadAllText(Path.Combine(folder, "persistentInfo.json")));
    }
}
