
namespace DORDANOR.data.task
{
	/// <summary>
	/// State of a user task; a new Task starts as NEW.
	/// </summary>
	public enum TASK_STATUS
	{
		NEW,
		SENT,
		READ,
		DONE
	}
}
