/*
 * Enums selecting a notification icon and how notifications are scheduled.
 */
namespace Assets.SimpleAndroidNotifications
{
	public enum NotificationIcon
	{
		BBLL
	}

	public enum NotificationExecuteMode
	{
		Schedule,
		Exact,
		ExactAndAllowWhileIdle
	}
}
