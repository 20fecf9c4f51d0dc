using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void FirstStart_CreatesProfile_AndTheMenuShowsTheStartingCoins()
    {
        string data = HostRun.NewDataFolder();
        string screen = HostRun.Run(data, "wait 8\nshow\n");
        Assert.True(File.Exists(Path.Combine(data, "ProfileFile.dat")));
        Assert.Contains("MenuCanvas/Money/Amount text=\"100\"", screen);
    }
}
