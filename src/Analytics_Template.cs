/*
 * Reports the game's analytics events, each with its values, as one "ANALYTICS:" trace line (a
 * warning, so that it passes the log filter GameFlow sets).
 */
using System.Text;

public class Analytics_Template : SingletonPersistant<Analytics_Template>
{
    /// <summary>
    /// values are name, value pairs.
    /// </summary>
    protected void Report(string eventName, params object[] values)
    {
        StringBuilder line = new StringBuilder("ANALYTICS: " + eventName);
        for (int k = 0; k + 1 < values.Length; k += 2)
            line.Append(' ').Append(values[k]).Append('=').Append(values[k + 1]);
        Trace.LogWarning(line.ToString());
    }

    public void LevelAborted(int tile, int level, int levelID, int coinsGained)
    {
        Report("level_aborted", "tile", tile, "level", level, "level_id", levelID, "coins", coinsGained);
    }

    public void Report_Hint(int hintsTaken, int levelID)
    {
        Report("hints", "count", hintsTaken, "level_id", levelID);
    }

    /// <summary>
    /// The first win of a level, by its place in the player's progress (not its id).
    /// </summary>
    public void LevelFinished_stat()
    {
        GameFlow_Template gf = GameFlow_Template.i;
        int id = gf.CurrentSession.Parameters.ID;
        if (gf.Profile.LevelHistory.Exists(x => x.Parameters.ID == id && !x.LevelAborted)) return;
        Report("first_play", "level_pos", gf.Profile.GetHistory_DistinctLevelsCompleted(gf.GB_LevelWonThreshold) + 1, "level_id", id);
    }

    public void LevelCoins(int level, int coins)
    {
        Report("level_coins", "level_id", level, "coins", coins);
    }

    public void Report_TotalRewarded(string popUpType, int levelID)
    {
        Report("rewarded_offered", "type", popUpType, "level_id", levelID);
    }

    public void Report_RewardedViewed(string popUpType, int levelID)
    {
        Report("rewarded_viewed", "type", popUpType, "level_id", levelID);
    }

    /// <summary>
    /// Counts the player's rewarded videos (kept in the profile) and reports the total.
    /// </summary>
    public void RewardedCheck()
    {
        Profile p = GameFlow_Template.i.Profile;
        p.NumberOfRewardeds++;
        Report("rewarded_total", "count", p.NumberOfRewardeds);
    }

    public void Share_URL()
    {
        Report("share", "kind", "url");
    }

    public void Share_Screenshot()
    {
        Report("share", "kind", "screenshot");
    }
}
