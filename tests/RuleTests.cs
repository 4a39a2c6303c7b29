/*
 * Checks the rules beneath play directly in this process: timer time and frame tasks, object pool
 * reuse, the range of next-piece levels and the refusal to release over a mismatched piece. Each
 * case starts with Play.Fresh so the singletons exist, calls them directly and advances time with
 * wait commands.
 */
using System.Collections.Generic;
using System.Linq;
using EngineHost;
using UnityEngine;
using Xunit;

/// <summary>The rules that play rests on.</summary>
public class RuleTests
{
    [Fact]
    public void TimerTasksRepeatTheirCountAndCanBeReplacedOrDeleted()
    {
        Play.Fresh();
        TimerSystem timer = MonoSingleton<TimerSystem>.Instance;
        var calls = new List<string>();
        // A count of 3 runs three times; 0 repeats until deleted, as the repeating and deleted
        // tasks show.
        timer.AddTimeTask(() => calls.Add("three"), 0.1f, 3);
        int replaced = timer.AddTimeTask(() => calls.Add("old"), 0.1f, 1);
        int deleted = timer.AddTimeTask(() => calls.Add("deleted"), 0.1f, 0);
        Assert.True(timer.ReplaceTimeTask(replaced, () => calls.Add("new"), 0.2f, 1));
        int repeating = timer.AddTimeTask(() => calls.Add("repeating"), 0.1f, 0);
        // The stop task at 0.35 s deletes the repeating task from inside a callback, after its
        // runs at 0.1, 0.2 and 0.3.
        timer.AddTimeTask(() => { calls.Add("stop"); timer.DeleteTimeTask(repeating); }, 0.35f, 1);
        timer.AddTimeTask(() => calls.Add("after"), 0.5f, 1);
        int frames = timer.AddFrameTask(() => calls.Add("frame"), 1, 0);
        timer.AddFrameTask(() => { calls.Add("frame stop"); timer.DeleteFrameTask(frames); }, 5, 1);
        timer.AddFrameTask(() => calls.Add("frame after"), 10, 1);
        Play.Run("wait 0.15");
        // After 0.15 s the endless task has run once, at 0.1 s, so deleting it now leaves exactly
        // one call.
        Assert.True(timer.DeleteTimeTask(deleted));
        Play.Run("wait 1");
        Assert.Equal(3, calls.Count(c => c == "three"));
        Assert.Equal(new[] { "new" }, calls.Where(c => c == "new" || c == "old"));
        Assert.Single(calls, "deleted");
        Assert.Equal(3, calls.Count(c => c == "repeating"));
        Assert.Equal(5, calls.Count(c => c == "frame"));
        Assert.Equal(new[] { "stop", "after" }, calls.Where(c => c == "stop" || c == "after"));
        Assert.Equal(new[] { "frame stop", "frame after" }, calls.Where(c => c == "frame stop" || c == "frame after"));
        // A finished one-shot task is removed, so its id can no longer be deleted or replaced.
        Assert.False(timer.DeleteTimeTask(replaced));
        Assert.False(timer.ReplaceTimeTask(replaced, () => { }, 1f));
    }

    [Fact]
    public void ThePoolReusesReturnedObjectsAndKeepsEachOnlyOnce()
    {
        Play.Fresh();
        ObjectPool pool = MonoSingleton<ObjectPool>.Instance;
        GameObject first = pool.Spawn("Explode", "");
        // Returning the same object twice must not store it twice: the next spawn reuses it, and
        // the one after must be new.
        pool.Unspawn(first);
        pool.Unspawn(first);
        Assert.False(first.activeSelf);
        Assert.Same(first, pool.Spawn("Explode", ""));
        Assert.NotSame(first, pool.Spawn("Explode", ""));
        GameObject item = pool.Spawn("DialItem", "UI/", first.transform);
        Assert.Same(first.transform, item.transform.parent);
        pool.UnspawnAll();
        Assert.DoesNotContain(Host.Objects, g => g.activeInHierarchy && (g.name == "Explode" || g.name == "DialItem"));
    }

    [Theory]
    [InlineData(1, 1, 2)]
    [InlineData(6, 2, 4)]
    [InlineData(10, 5, 8)]
    [InlineData(16, 10, 14)]
    public void NextPieceLevelsWidenWithTheStage(int stage, int lowest, int highest)
    {
        Play.Fresh("click cubeSZBtn");
        ModelInfo info = Play.Mode(GameType.CubeSZ);
        int saved = info.Level;
        info.Level = stage;
        // 400 draws make both ends of the range almost certain to appear. Level is restored
        // afterwards so later cases see the old stage; stage 6, for example, yields 2 to 4.
        var levels = Enumerable.Range(0, 400).Select(i => MonoSingleton<BattleManager>.Instance.GetLevel()).ToList();
        info.Level = saved;
        Assert.Equal((lowest, highest), (levels.Min(), levels.Max()));
    }

    [Fact]
    public void ThePieceIsNotReleasedWhileItOverlapsAPieceOfAnotherLevel()
    {
        Play.Fresh();
        var column = new List<(int, float, float)>();
        for (int i = 0; i < 15; i++)
        {
            // Fifteen pieces at x 0 from y -1.65 in steps of 0.65, alternating levels 3 and 2 so
            // neighbours never merge. The top one sits at 7.45, just under the held piece at 7.5.
            column.Add((i % 2 == 0 ? 3 : 2, 0f, -1.65f + 0.65f * i));
        }
        Play.Mode(GameType.Cube).CubeDataList = Play.Pile(column.ToArray());
        Play.Run("click cubeBtn", "wait 1", "drag 0", "wait 1");
        // Releasing with drag 0 is refused, so the piece stays held and all 15 remain.
        Assert.Contains(Play.Pieces(Play.Screen()), p => p.held && p.y == 7.5f);
        Assert.Equal(15, Play.Pieces(Play.Screen()).Count(p => !p.held));
    }
}
