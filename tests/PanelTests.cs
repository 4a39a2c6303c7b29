/*
 * These tests drive the game through Play with the same typed commands the host reads (click,
 * wait, show). They then check both the printed screen and the game's state, as read through the
 * singletons and the reloaded save file. A test sets mode data on the object that Play.Mode
 * returns, starts with Play.Fresh, and continues the same session with Play.Run. Play.Pile builds
 * the starting pieces from tuples.
 */
using System.IO;
using System.Linq;
using Xunit;

/// <summary>What each panel does, each case run from the player's start.</summary>
public class PanelTests
{
    static BattleManager Battle => MonoSingleton<BattleManager>.Instance;
    static GameData Data => Singleton2<GameData>.Instance;

    [Fact]
    public void BallModeShowsTheStartOverlayAndItsStartShowsThePowerUps()
    {
        string output = Play.Fresh("click qiuBtn", "show");
        Assert.Contains("panel StartPanel buttons: startBtn", output);
        Assert.Contains("buttons: setBtn startAgainBtn propsBtn homeBtn shopBtn", output);
        // Before startBtn the game panel has no leftProp or rightProp, and starting adds them
        // while the StartPanel goes away.
        string started = Play.Run("click startBtn", "show");
        Assert.DoesNotContain("StartPanel", started);
        Assert.Contains("buttons: setBtn startAgainBtn leftProp rightProp propsBtn homeBtn shopBtn", started);
    }

    [Fact]
    public void ExpReachingTheGradeScoreRaisesTheGradeAndPausesUntilNext()
    {
        ModelInfo info = Play.Mode(GameType.Cube);
        // Exp is set one short of the grade's score, so the merge of the two level-3 pieces
        // crosses it.
        info.Exp = Singleton2<StaticData>.Instance.GetScore(info.Grade) - 1;
        int grade = info.Grade;
        Play.Fresh();
        info.CubeDataList = Play.Pile((3, 0f, 0f), (3, 0f, 1f));
        string output = Play.Run("click cubeBtn", "wait 2", "show");
        // Exp is expected back at 0, not carrying over what the merge added beyond the threshold.
        Assert.Equal((grade + 1, 0), (info.Grade, info.Exp));
        Assert.Contains("panel OverPanel buttons: nextBtn", output);
        // The OverPanel shows the new grade and the one after it.
        Assert.Contains($"leftLevel={grade + 1} rightLevel={grade + 2}", output);
        Assert.True(Battle.isPause);
        Play.Run("click nextBtn");
        Assert.False(Battle.isPause);
        Assert.DoesNotContain("OverPanel", Play.Screen());
    }

    [Fact]
    public void NoRoomShowsTheLossReviveClearsSmallPiecesOnceInTwoHoursAndAgainRestarts()
    {
        ModelInfo info = Play.Mode(GameType.CubeSZ);
        info.Score = 12;
        // Clearing ResurgenceTime makes the revive available in this first round.
        Data.PlayerInfo.ResurgenceTime = null;
        Play.Fresh();
        // Four pieces across the shaft at height 7 plus a level-1 piece leave no room, so the run
        // ends as soon as it loads.
        var full = Play.Pile((5, -1.5f, 7f), (6, -0.5f, 7f), (5, 0.5f, 7f), (6, 1.5f, 7f), (1, -1.5f, -1f));
        info.CubeDataList = full;
        string output = Play.Run("click cubeSZBtn", "show");
        Assert.Contains("panel OverPanel cdText= buttons: reviveBtn againBtn", output);
        // The loss resets the score of 12 to 0.
        Assert.Equal(0, info.Score);
        output = Play.Run("wait 2", "click reviveBtn", "show");
        Assert.DoesNotContain("OverPanel", output);
        // Reviving removes every free piece of level 3 or below and leaves one held piece.
        Assert.DoesNotContain(Play.Pieces(output), p => !p.held && p.level <= 3);
        Assert.Single(Play.Pieces(output), p => p.held);

        Play.Fresh();
        info.CubeDataList = full;
        // After Fresh the saved revive time remains, so a second revive within two hours does
        // nothing: the countdown shows 01:59 and the level-1 piece stays.
        output = Play.Run("click cubeSZBtn", "click reviveBtn", "show");
        Assert.Contains("panel OverPanel cdText=01:59 buttons: reviveBtn againBtn", output);
        Assert.Contains(Play.Pieces(output), p => p.level == 1);
        // againBtn restarts with only the held piece.
        output = Play.Run("click againBtn", "show");
        Assert.DoesNotContain("OverPanel", output);
        Assert.True(Assert.Single(Play.Pieces(output)).held);
    }

    [Fact]
    public void SettingsPauseSwitchVibrationIntoTheSaveAndCloseResumes()
    {
        Play.Fresh("click cubeBtn");
        bool shake = Data.PlayerInfo.IsShake;
        string output = Play.Run("click setBtn", "click shakeBtn", "show");
        Assert.True(Battle.isPause);
        // The label shows the new state: if shaking was on, the click turns it off and the label
        // reads Off.
        Assert.Contains($"panel SetPanel shakeText={(shake ? "Off" : "On")} buttons: shakeBtn closeBtn", output);
        StaticData data = Singleton2<StaticData>.Instance;
        // Reloading the save file gives the switched value, so the click is written to disk at
        // once.
        Assert.Equal(!shake, data.LoadPlayerInfo(data.ArchiveFilePath).IsShake);
        Play.Run("click closeBtn");
        Assert.False(Battle.isPause);
        Assert.DoesNotContain("SetPanel", Play.Screen());
    }

    [Fact]
    public void TheWheelSpinsAfterARewardedAdAndAwardsItsSegment()
    {
        Play.Fresh("click dialBtn");
        ModelInfo info = Play.Mode(GameType.Ball);
        (int gold, int smoke, int heavy) before = (Data.PlayerInfo.Gold, info.SmokeBallCount, info.HeavyBallCount);
        string output = Play.Run("click turn", "show");
        Assert.Contains("ad rewarded lottery_video", output);
        // Right after the ad the gold is still unchanged, and the award comes only once the spin
        // ends within the 3-second wait.
        Assert.Contains("panel DialPanel goldText=" + before.gold + " buttons: exit", output);
        output = Play.Run("wait 3", "show");
        (int gold, int smoke, int heavy) award = (Data.PlayerInfo.Gold - before.gold, info.SmokeBallCount - before.smoke, info.HeavyBallCount - before.heavy);
        // The change must match exactly one table row: that row's Num in its award's column and 0
        // in the other two.
        Assert.Contains(Singleton2<StaticData>.Instance.GetDialInfoList(), row => award ==
            (row.AwardType == AwardType.Gold ? row.Num : 0, row.AwardType == AwardType.SmokeBall ? row.Num : 0, row.AwardType == AwardType.HeavyBall ? row.Num : 0));
        Assert.Contains("goldText=" + Data.PlayerInfo.Gold, output);
    }

    [Fact]
    public void PropsPacksAreBoughtWithGoldAndNotWithout()
    {
        Play.Fresh("click qiuBtn", "click startBtn");
        ModelInfo info = Play.Mode(GameType.Ball);
        // Starting from 60 gold, buyBtns0 costs 50 and leaves 10 with one more smoke ball.
        // buyBtns1 then costs 50 more than the 10 held, so nothing changes.
        Data.PlayerInfo.Gold = 60;
        int smoke = info.SmokeBallCount, heavy = info.HeavyBallCount;
        string output = Play.Run("click propsBtn", "click buyBtns0", "show");
        Assert.Contains("panel PropsPanel buyTexts0=50 buyTexts1=50 buyTexts2=250", output);
        Assert.Equal((10, smoke + 1, heavy), (Data.PlayerInfo.Gold, info.SmokeBallCount, info.HeavyBallCount));
        Assert.Contains($"leftPropText=X{smoke + 1}", output);
        Play.Run("click buyBtns1");
        Assert.Equal((10, smoke + 1, heavy), (Data.PlayerInfo.Gold, info.SmokeBallCount, info.HeavyBallCount));
    }

    [Fact]
    public void AChosenBallAndSkinAreOwnedSelectedShownAndSavedForTheNextStart()
    {
        Play.Fresh();
        Play.Mode(GameType.Ball).CubeDataList = Play.Pile((2, 0f, 0f));
        // ballBtns1 and skinBtns1 select ids 202 and 302, as the checks below show.
        string output = Play.Run("click qiuBtn", "click startBtn", "click shopBtn", "click ballBtns1", "click skinBtns1", "show");
        Assert.Contains("stage 1 bg=bg_302", output);
        Assert.All(Singleton2<CubeManager>.Instance.GetCubeList(), c => Assert.Equal("ball_202", c.mesh.mesh.name));
        Assert.Contains(202, Data.PlayerInfo.BallIDList);
        Assert.Contains(302, Data.PlayerInfo.SkinIDList);
        StaticData data = Singleton2<StaticData>.Instance;
        // A second process reading the same save folder still starts with the chosen skin.
        string next = Play.Process(Path.GetDirectoryName(data.ArchiveFilePath), "click qiuBtn", "show");
        Assert.Contains("stage 1 bg=bg_302", next);
        PlayerInfo saved = data.LoadPlayerInfo(data.ArchiveFilePath);
        Assert.Equal((202, 302), (saved.SelectBallID, saved.SelectSkinID));
    }
}
