/*
 * Checks that StaticData writes a default save on first start and that a gold change through
 * GameData reaches the file.
 */
using System.IO;
using Xunit;

public class SaveTests
{
    [Fact]
    public void FirstLaunchWritesTheDefaultSaveAndLaterChangesReachTheFile()
    {
        StaticData data = Singleton2<StaticData>.Instance;
        data.InitInfo();
        Assert.True(File.Exists(data.ArchiveFilePath));
        Assert.Equal(3, data.GetBallInfoList().Count);
        Assert.Equal(6, data.GetDialInfoList().Count);
        int gold = data.LoadPlayerInfo(data.ArchiveFilePath).Gold;

        // No explicit save call comes before the file is read back.
        Singleton2<GameData>.Instance.AddGold(7);

        PlayerInfo saved = data.LoadPlayerInfo(data.ArchiveFilePath);
        Assert.Equal(gold + 7, saved.Gold);
        Assert.Equal(1.9f, saved.FileVersion);
    }
}
