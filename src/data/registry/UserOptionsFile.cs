/*
 * Holds one user's options as plain properties, with defaults set in the constructor. load points
 * the instance at Options.xml in the user's data folder and lets OptionsXml overwrite each
 * property found there. save writes every writable property back to that same file through
 * OptionsXml, so load must run before save on any instance.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using DORDANOR.data.learn;
using DORDANOR.forms.player;

namespace DORDANOR.data.registry
{
    /// <summary>
    /// The options of one user, kept in Options.xml in the user's data folder.
    /// </summary>
    public class UserOptionsFile
    {
        /// <summary>
        /// Set only by load and used by save; it stays null until load has run.
        /// </summary>
        private string path;

        public int uiLang { get; set; }
        public bool customWinBorders { get; set; }
        public bool customBgndRenderer { get; set; }
        public bool showFullScreen { get; set; }
        public bool showGraph { get; set; }
        public bool showTOC { get; set; }
        public bool showTranspNavi { get; set; }
        public FormWindowState windowState { get; set; }
        public Rectangle windowBounds { get; set; }
        public Point buttonsNormal { get; set; }
        public Point buttonsFullScreen { get; set; }
        public int naviBubbleSpeed { get; set; }
        public PLAYER_TYPE mediaPlayer { get; set; }
        public bool playCourseSounds { get; set; }
        public bool playUISounds { get; set; }
        public bool deleteOldDrills { get; set; }
        public bool newsOnLearningPlan { get; set; }
        public bool startAfterUpdate { get; set; }
        public bool firstSynchronization { get; set; }
        public DateTime lastInstallDate { get; set; }
        public string smnetUsername { get; set; }
        public string smnetPassword { get; set; }
        public Keys keyLeft { get; set; }
        public Keys keyMiddle { get; set; }
        public Keys keyRight { get; set; }
        public Keys keyGrade0 { get; set; }
        public Keys keyGrade1 { get; set; }
        public Keys keyGrade2 { get; set; }
        public Keys keyGrade3 { get; set; }
        public Keys keyGrade4 { get; set; }
        public Keys keyGrade5 { get; set; }
        public Keys keyPlayQuestion { get; set; }
        public Keys keyPlayAnswer { get; set; }
        public Keys keyPlayPause { get; set; }

        /// <summary>
        /// Properties not set here keep their type's default: false, zero, Keys.None, an empty
        /// Rectangle or Point, and DateTime.MinValue. Values read from Options.xml replace any of
        /// them, and elements missing from the file leave them as they are.
        /// </summary>
        public UserOptionsFile()
        {
            uiLang = Language.GetCurrentThreadUiLang();
            customWinBorders = true;
            showGraph = true;
            showTOC = true;
            windowState = FormWindowState.Normal;
            naviBubbleSpeed = 10;
            mediaPlayer = PLAYER_TYPE.WMP;
            playCourseSounds = true;
            playUISounds = true;
            newsOnLearningPlan = true;
            firstSynchronization = true;
            smnetUsername = String.Empty;
            smnetPassword = String.Empty;
            keyGrade0 = Keys.D0;
            keyGrade1 = Keys.D1;
            keyGrade2 = Keys.D2;
            keyGrade3 = Keys.D3;
            keyGrade4 = Keys.D4;
            keyGrade5 = Keys.D5;
        }

        public void load(User user)
        {
            // The file name is fixed per user. A missing file keeps the constructor's defaults,
            // and OptionsXml.load logs a file it cannot parse rather than throwing.
            path = Path.Combine(user.dataPath, "Options.xml");
            OptionsXml.load(this, path);
        }

        public void save()
        {
            // Creates the folder when needed and rewrites the whole file from the current property
            // values, not only the ones that changed.
            OptionsXml.save(this, path);
        }
    }
}
