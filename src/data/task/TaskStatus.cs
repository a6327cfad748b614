/*
 * Maps task statuses to text in three ways: a localized description, a fixed lowercase name, and
 * back from that name. toString and fromString are inverses for the four known statuses. Any value
 * that none of the methods recognise falls back to NEW.
 */
using System;

namespace DORDANOR.data.task
{
    public static class TaskStatus
    {
        public static String getDescription(TASK_STATUS status)
        {
            // Any status value outside the four cases gets the localized text for a new task.
            switch (status)
            {
                case TASK_STATUS.NEW: return Txt.get("learn.tasks.status.new");
                case TASK_STATUS.SENT: return Txt.get("learn.tasks.status.sent");
                case TASK_STATUS.READ: return Txt.get("learn.tasks.status.read");
                case TASK_STATUS.DONE: return Txt.get("learn.tasks.status.done");
            }
            return Txt.get("learn.tasks.status.new");
        }
        /// <summary>
        /// These lowercase names are the strings that fromString accepts, so the two methods must
        /// be changed together.
        /// </summary>
        public static String toString(TASK_STATUS status)
        {
            switch (status)
            {
                case TASK_STATUS.NEW: return "new";
                    case TASK_STATUS.SENT: return "sent";
                    case TASK_STATUS.READ: return "read";
                    case TASK_STATUS.DONE: return "done";
            }
            return "new";
        }
        public static TASK_STATUS fromString(string status)
        {
            // Matching is exact and case-sensitive. "Sent", "new", null or any unknown string all
            // give NEW.
            switch (status)
            {
                case "sent":
                    return TASK_STATUS.SENT;
                case "read":
                    return TASK_STATUS.READ;
                case "done":
                    return TASK_STATUS.DONE;
            }
            return TASK_STATUS.NEW;
        }
    }
}
