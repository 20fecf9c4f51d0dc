/*
 * The game's remote-config values: the player's first coins, the coins a won level pays, the cost
 * of a hint and the coins a rewarded video pays.
 */
public class RemoteConfigManager : RemoteConfigManager_Template
{
    public static int INITIAL_COINS { get { return GetInt("INITIAL_COINS"); } }
    public static int COINS_PER_LEVEL { get { return GetInt("COINS_PER_LEVEL"); } }
    public static int HINT_COST { get { return GetInt("HINT_COST"); } }
    public static int REWARDED_COINS { get { return GetInt("REWARDED_COINS"); } }
}
