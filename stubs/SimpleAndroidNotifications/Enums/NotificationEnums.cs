/*
 * Declares the choices for scheduling a local Android notification: how precisely it fires, which
 * icon it shows and its importance level.
 */
namespace Assets.SimpleAndroidNotifications.Enums
{
    public enum NotificationExecuteMode
    {
        Inexact,
        Exact,
        ExactAndAllowWhileIdle,
    }

    public enum NotificationIcon
    {
        Bell,
        Biohazard,
        Clock,
        Cloud,
        Coin,
        Crown,
        Diamond,
        Dollar,
        Event,
        Gear,
        Heart,
        Message,
        Power,
        Return,
        Save,
        Search,
        Skull,
        Star,
        Sync,
        Wrench,
    }

    /// <summary>
    /// Unspecified is -1000 and None is 0, then Min to Max count from 1 to 5.
    /// </summary>
    public enum NotificationImportance
    {
        Unspecified = -1000,
        None = 0,
        Min,
        Low,
        Default,
        High,
        Max,
    }
}
