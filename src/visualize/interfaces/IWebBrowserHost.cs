/*
 * Declares host callbacks reachable through COM late binding, covering area and component editing,
 * sound and image preview, file open or save, item grading and several show actions.
 */
using System.Runtime.InteropServices;

namespace DORDANOR.visualize.interfaces
{
    /// <summary>
    /// With IDispatch-only binding, callers resolve members by name at run time, so renaming a
    /// method or changing its parameters breaks them without a compile error.
    /// </summary>
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IWebBrowserHost
    {
        void AreaUpdate(string areaId, int x, int y, int w, int h);
        void AreaEdit(string areaId);
        void ComponentEdit(string elementId);
        void QuitEditing(int x, int y);
        void PlaySound(string fileName, bool hidden);
        void PreviewImage(string fileName);
        void PreviewPage(int pageId);
        void OpenSaveFile(string fileName, string fileId, bool open, bool save);
        void AssessItem(int grade);
        void StartLearn(string guid);
        void ShowSettings(string guid);
        void ShowStats(string guid);
        void Subscribe();
        void ShowLearnPlan();
        void ChangeUserData();
        void ShowTaskDetails(string guid);
    }
}
