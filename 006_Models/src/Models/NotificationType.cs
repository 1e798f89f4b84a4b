/*
 * Lists notification kinds; Invalid is -1, so Reminder starts at 0.
 */
namespace Models
{
	public enum NotificationType
	{
		Invalid = -1,
		Reminder,
		Disconnected,
		SystemMessage
	}
}
