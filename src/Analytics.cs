/*
 * The game's analytics; also remembers the last level played (the level the win panel's rewarded
 * video is reported for).
 */
public class Analytics : Analytics_Template
{
    public static int LastLevelPlayed;
}
