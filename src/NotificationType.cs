/*
 * Kinds of notification: a full factory, full lives, seven or fourteen days.
 */
namespace DorlaRia
{
    public enum NotificationType
    {
        FactoryFull,
        LivesFull,
        SevenDays,
        FourteenDays
    }
}
