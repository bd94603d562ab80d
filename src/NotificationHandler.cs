using System;

/// <summary>
/// Base class for local reminder notifications. Its virtual methods are left empty, except that
/// ScheduleLocalNotification logs the type, fire time and message through D.Log, so a subclass must
/// override them to do any real scheduling.
/// </summary>
public class NotificationHandler
{
    public enum NotificationType
    {
        DEFAULT = 0,
        ENERGY,
        ONE_DAY,
        SEVEN_DAY,
        MONTH,
        MAX
    }

    public NotificationHandler()
    {
    }

    public virtual void DebugReusableNotification(string message, DateTime fireDate)
    {
    }

    public virtual void ScheduleLocalNotification(NotificationType type, string message, DateTime fireDate)
    {
        D.Log(string.Format("Scheduling notification {0} at {1} : {2}", type, fireDate.ToString(), message), false);
    }

    public virtual void ClearAllLocalNotifications()
    {
    }

    public virtual void ReschedAllLocalNotifications()
    {
        // Both helpers are protected and non-virtual, so a subclass cannot replace them one by
        // one, only through this method.
        ReschedNotificationForEnergyFull();
        ReschedNotificationForComeBackAndPlay();
    }

    protected void ReschedNotificationForComeBackAndPlay()
    {
    }

    protected void ReschedNotificationForEnergyFull()
    {
    }
}
