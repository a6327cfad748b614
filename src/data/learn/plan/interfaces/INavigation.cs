namespace DORDANOR.data.learn.plan.interfaces
{
	/// <summary>
	/// What the learning plan page and the navigation panel ask of the learning session.
	/// </summary>
	public interface INavigation
	{
		void startLearn();
		void startLearn(string guid);
		void resumeLearn();
		void resumeLearnFromPhrases();
		void showSettings(string guid);
		void showStats(string guid);
		void setStageStart();
		void nextPage();
		void showAnswer();
		void assessItem(byte grade);
		void assessItemPercent(byte correctness);
		void verboseContinue();
		void examStart();
		void subscribe();
		void changeUserData();
		void playSoundClick();
		void playQuestion();
		void playAnswer();
		void playPause();
		void showTaskDetails(string guid);
		void courseReorder(string guid, int pos);
	}
}
