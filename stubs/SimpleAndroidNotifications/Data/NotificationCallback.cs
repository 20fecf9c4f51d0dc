/*
 * Holds the id and string payload of a received notification in two public fields.
 */
namespace Assets.SimpleAndroidNotifications.Data
{
    /// <summary>
    /// Datos de una notificacion recibida. 
    /// </summary>
    public class NotificationCallback
    {
        #region Public Variables

        public int Id;
        public string Data;

        #endregion
    }
}
