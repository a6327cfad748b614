/*
 * The contract for listing, subscribing to and closing the user's courses, with a course object
 * looked up by its guid.
 */
using DORDANOR.controllers;
using DORDANOR.data.learn.course;

namespace DORDANOR.data.learn.plan.interfaces
{
	/// <summary>
	/// The installed and subscribed courses of the user.
	/// </summary>
	public interface ICourseList
	{
		LearnManager.CoursePath[] getInstalledCourses(bool subscribed);
		LearnManager.CoursePath[] getSubscribedCourses();
		void subscribe(string fullPath, string courseName);
		void subscribe(string fullPath, string courseName, bool checkForUpdate);
		/// <summary>
		/// The guid is the same key that the stats and navigation interfaces pass around.
		/// </summary>
		MemoCourse getMemoCourseByGuid(string guid);
		string selectCourseFromList();
		void closeCourse();
	}
}
