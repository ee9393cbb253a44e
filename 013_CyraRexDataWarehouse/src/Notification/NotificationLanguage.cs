/*
 * The languages one notification set can be written in.
 */
namespace CyraRex.DataWarehouse.Notification
{
    public enum NotificationLanguage
    {
        DEUTSCH,
        ENGLISH
    }
}
