namespace DORDANOR.forms
{
    public partial class MainForm
    {
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DORDANOR.forms.MainForm));
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.mLearn = new System.Windows.Forms.ToolStripMenuItem();
            this.mLearnStart = new System.Windows.Forms.ToolStripMenuItem();
            this.mLearnStop = new System.Windows.Forms.ToolStripMenuItem();
            this.mLearnSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mLearnStatistics = new System.Windows.Forms.ToolStripMenuItem();
            this.mLearnCalendar = new System.Windows.Forms.ToolStripMenuItem();
            this.mLearnPendingQueue = new System.Windows.Forms.ToolStripMenuItem();
            this.mLearnSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.mLearnLearningData = new System.Windows.Forms.ToolStripMenuItem();
            this.mLearnSave = new System.Windows.Forms.ToolStripMenuItem();
            this.mLearnLoad = new System.Windows.Forms.ToolStripMenuItem();
            this.mLearnSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.mLearnExit = new System.Windows.Forms.ToolStripMenuItem();
            this.mCourse = new System.Windows.Forms.ToolStripMenuItem();
            this.mCourseSubscribe = new System.Windows.Forms.ToolStripMenuItem();
            this.mCourseUnsubscribe = new System.Windows.Forms.ToolStripMenuItem();
            this.mCourseSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mCourseActivate = new System.Windows.Forms.ToolStripMenuItem();
            this.mCourseDeactivate = new System.Windows.Forms.ToolStripMenuItem();
            this.mCourseSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.mCourseReset = new System.Windows.Forms.ToolStripMenuItem();
            this.mCourseRepair = new System.Windows.Forms.ToolStripMenuItem();
            this.mCourseResetOptRec = new System.Windows.Forms.ToolStripMenuItem();
            this.mCourseCheckAndRepair = new System.Windows.Forms.ToolStripMenuItem();
            this.mCourseDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.mCourseSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.mCourseSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.mCourseProperties = new System.Windows.Forms.ToolStripMenuItem();
            this.mCourseInformation = new System.Windows.Forms.ToolStripMenuItem();
            this.mCourseSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.mCourseImport = new System.Windows.Forms.ToolStripMenuItem();
            this.mCourseExport = new System.Windows.Forms.ToolStripMenuItem();
            this.mItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mItemCopyMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.mItemCut = new System.Windows.Forms.ToolStripMenuItem();
            this.mItemCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.mItemPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.mItemClone = new System.Windows.Forms.ToolStripMenuItem();
            this.mItemDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.mItemAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.mItemInsert = new System.Windows.Forms.ToolStripMenuItem();
            this.mItemChapterMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.mItemChapterCut = new System.Windows.Forms.ToolStripMenuItem();
            this.mItemChapterCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.mItemChapterSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mItemChapterImportQA = new System.Windows.Forms.ToolStripMenuItem();
            this.mItemSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.mItemAreaPrev = new System.Windows.Forms.ToolStripMenuItem();
            this.mItemAreaNext = new System.Windows.Forms.ToolStripMenuItem();
            this.mItemRename = new System.Windows.Forms.ToolStripMenuItem();
            this.mItemSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.mItemTemplate = new System.Windows.Forms.ToolStripMenuItem();
            this.mItemBugTracker = new System.Windows.Forms.ToolStripMenuItem();
            this.mItemMedia = new System.Windows.Forms.ToolStripMenuItem();
            this.mItemNote = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.mItemVerbose = new System.Windows.Forms.ToolStripMenuItem();
            this.mItemExercisesTypes = new System.Windows.Forms.ToolStripMenuItem();
            this.mItemForget = new System.Windows.Forms.ToolStripMenuItem();
            this.mItemDismiss = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.mItemNavigationMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.mItemFind = new System.Windows.Forms.ToolStripMenuItem();
            this.mItemFindPrev = new System.Windows.Forms.ToolStripMenuItem();
            this.mItemFindNext = new System.Windows.Forms.ToolStripMenuItem();
            this.mItemFindList = new System.Windows.Forms.ToolStripMenuItem();
            this.mItemSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.mItemGoPrev = new System.Windows.Forms.ToolStripMenuItem();
            this.mItemGoNext = new System.Windows.Forms.ToolStripMenuItem();
            this.mItemGoto = new System.Windows.Forms.ToolStripMenuItem();
            this.mView = new System.Windows.Forms.ToolStripMenuItem();
            this.mViewTOC = new System.Windows.Forms.ToolStripMenuItem();
            this.mViewRepsPanel = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.mViewFullScreen = new System.Windows.Forms.ToolStripMenuItem();
            this.mViewEditMode = new System.Windows.Forms.ToolStripMenuItem();
            this.mTools = new System.Windows.Forms.ToolStripMenuItem();
            this.mToolsGlossary = new System.Windows.Forms.ToolStripMenuItem();
            this.mToolSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mToolsOptions = new System.Windows.Forms.ToolStripMenuItem();
            this.mToolsBackup = new System.Windows.Forms.ToolStripMenuItem();
            this.mToolsUpgrade = new System.Windows.Forms.ToolStripMenuItem();
            this.mToolSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.mToolsShowSource = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.mToolsSynchronization = new System.Windows.Forms.ToolStripMenuItem();
            this.mToolsSynchronizationStart = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.mToolsSynchronizationConfiguration = new System.Windows.Forms.ToolStripMenuItem();
            this.resetStateToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mUser = new System.Windows.Forms.ToolStripMenuItem();
            this.mUserSwitch = new System.Windows.Forms.ToolStripMenuItem();
            this.mUserSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mUserCreate = new System.Windows.Forms.ToolStripMenuItem();
            this.mUserChangeDetails = new System.Windows.Forms.ToolStripMenuItem();
            this.mUserChangePwd = new System.Windows.Forms.ToolStripMenuItem();
            this.mUserSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.mUserRemove = new System.Windows.Forms.ToolStripMenuItem();
            this.mHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.mHelpTopics = new System.Windows.Forms.ToolStripMenuItem();
            this.mHelpReportProblem = new System.Windows.Forms.ToolStripMenuItem();
            this.mHelpChangesHistory = new System.Windows.Forms.ToolStripMenuItem();
            this.mHelpSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.mHelpAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.mWindowFullScreen = new System.Windows.Forms.ToolStripMenuItem();
            this.mWindowMinimize = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.web = new AxSHDocVw.AxWebBrowser();
            this.ctxComponent = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ctxCompTitle = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxCompName = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxCompSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.ctxCompEdit = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxItemEdit = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ctxItemEditTitle2 = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxItemEditQuestion = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxItemEditAnswer = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxItemEditCommand = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxItemEditChapter = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxItemEditLesson = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxItemEditTitle = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxItemEditMediaQ = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxItemEditMediaA = new System.Windows.Forms.ToolStripMenuItem();
            this.ToolboxPanel = new System.Windows.Forms.Panel();
            this.toolStripInsert = new System.Windows.Forms.ToolStrip();
            this.sEditBold = new System.Windows.Forms.ToolStripButton();
            this.sEditItalic = new System.Windows.Forms.ToolStripButton();
            this.sEditUnderline = new System.Windows.Forms.ToolStripButton();
            this.sEditStrikeThrough = new System.Windows.Forms.ToolStripButton();
            this.sEditSuperscript = new System.Windows.Forms.ToolStripButton();
            this.sEditSubscript = new System.Windows.Forms.ToolStripButton();
            this.sEditRemoveFormat = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.sInsertOrderedList = new System.Windows.Forms.ToolStripButton();
            this.sInsertUnorderedList = new System.Windows.Forms.ToolStripButton();
            this.sInsertTable = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.sInsertGfx = new System.Windows.Forms.ToolStripButton();
            this.sInsertSfx = new System.Windows.Forms.ToolStripButton();
            this.sInsertSpellpad = new System.Windows.Forms.ToolStripButton();
            this.sInsertSingleSelect = new System.Windows.Forms.ToolStripButton();
            this.sInsertMultiSelect = new System.Windows.Forms.ToolStripButton();
            this.sInsertDropList = new System.Windows.Forms.ToolStripButton();
            this.sInsertTrueFalse = new System.Windows.Forms.ToolStripButton();
            this.sInsertTranslation = new System.Windows.Forms.ToolStripButton();
            this.toolStripEdit = new System.Windows.Forms.ToolStrip();
            this.sItemTemplate = new System.Windows.Forms.ToolStripButton();
            this.sItemSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.sItemAdd = new System.Windows.Forms.ToolStripButton();
            this.sItemInsert = new System.Windows.Forms.ToolStripButton();
            this.sItemSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.sItemCut = new System.Windows.Forms.ToolStripButton();
            this.sItemCopy = new System.Windows.Forms.ToolStripButton();
            this.sItemPaste = new System.Windows.Forms.ToolStripButton();
            this.sItemDelete = new System.Windows.Forms.ToolStripButton();
            this.sItemSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.sMedia = new System.Windows.Forms.ToolStripButton();
            this.sItemQMedia = new System.Windows.Forms.ToolStripButton();
            this.sItemAMedia = new System.Windows.Forms.ToolStripButton();
            this.sItemSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.sCourseProperties = new System.Windows.Forms.ToolStripButton();
            this.ctxTreeItem = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ctxTreeItemTitle = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxTreeItemAdd = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxTreeItemInsert = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxTreeItemCopyMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxTreeItemCut = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxTreeItemCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxTreeItemPaste = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxTreeItemClone = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxTreeItemSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.ctxTreeItemDelete = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxTreeItemSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.ctxTreeItemRename = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxTreeItemChapter = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxTreeItemChapterCut = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxTreeItemChapterCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.ctxTreeItemChapterImportQA = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxTreeItemSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.ctxTreeItemTemplate = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxTreeItemSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.ctxTreeItemVerbose = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxTreeItemExercisesTypes = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxTreeItemForget = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxTreeItemDismiss = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxTreeItemSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.ctxTreeItemGoto = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxSinsSearch = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ctxSinsSearch2 = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxCourse = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ctxCourseTitle = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxCourseProperties = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxCourseInformation = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.ctxCourseTOC = new System.Windows.Forms.ToolStripMenuItem();
            this.ctxCourseRepsPanel = new System.Windows.Forms.ToolStripMenuItem();
            this.panelRepsButtons = new System.Windows.Forms.Panel();
            this.bRepsPlayer = new System.Windows.Forms.Button();
            this.bRepsGraph = new System.Windows.Forms.Button();
            this.bRepsFaces = new System.Windows.Forms.Button();
            this.repsGraphName = new System.Windows.Forms.Label();
            this.ctxExerciseConfiguration = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ctxConfigureExercise_Configure = new System.Windows.Forms.ToolStripMenuItem();
            this.bNote = new DORDANOR.forms.controls.RoundButton();
            this.topPanel = new DORDANOR.forms.controls.ConstPanel();
            this.roundPlan = new DORDANOR.forms.controls.RoundButton();
            this.roundScheduler = new DORDANOR.forms.controls.RoundButton();
            this.roundGlossary = new DORDANOR.forms.controls.RoundButton();
            this.roundUser = new DORDANOR.forms.controls.RoundButton();
            this.roundEdit = new DORDANOR.forms.controls.RoundButton();
            this.roundTools = new DORDANOR.forms.controls.RoundButton();
            this.roundHelp = new DORDANOR.forms.controls.RoundButton();
            this.roundExit = new DORDANOR.forms.controls.RoundButton();
            this.searchPanel = new DORDANOR.forms.controls.ConstPanel();
            this.roundSearchBox = new System.Windows.Forms.TextBox();
            this.roundSearchFront = new DORDANOR.forms.controls.ConstPictureBox();
            this.roundPhrases = new DORDANOR.forms.controls.RoundButton();
            this.roundSearch = new DORDANOR.forms.controls.RoundButton();
            this.filterChange = new DORDANOR.forms.controls.RoundButton();
            this.treePlan = new DORDANOR.data.learn.LearningPlan();
            this.repsGraph = new DORDANOR.forms.controls.RepsGraph();
            this.treeCourse = new DORDANOR.data.course.TreeCourseLearn();
            this.menuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.web)).BeginInit();
            this.ctxComponent.SuspendLayout();
            this.ctxItemEdit.SuspendLayout();
            this.ToolboxPanel.SuspendLayout();
            this.toolStripInsert.SuspendLayout();
            this.toolStripEdit.SuspendLayout();
            this.ctxTreeItem.SuspendLayout();
            this.ctxSinsSearch.SuspendLayout();
            this.ctxCourse.SuspendLayout();
            this.panelRepsButtons.SuspendLayout();
            this.ctxExerciseConfiguration.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bNote)).BeginInit();
            this.topPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.roundPlan)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.roundScheduler)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.roundGlossary)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.roundUser)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.roundEdit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.roundTools)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.roundHelp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.roundExit)).BeginInit();
            this.searchPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.roundSearchFront)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.roundPhrases)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.roundSearch)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.filterChange)).BeginInit();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            resources.ApplyResources(this.menuStrip, "menuStrip");
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mLearn,
            this.mCourse,
            this.mItem,
            this.mView,
            this.mTools,
            this.mUser,
            this.mHelp,
            this.mWindowFullScreen,
            this.mWindowMinimize});
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.ShowItemToolTips = true;
            this.menuStrip.MenuDeactivate += new System.EventHandler(this.menuStrip_MenuDeactivate);
            this.menuStrip.MenuActivate += new System.EventHandler(this.menuStrip_MenuActivate);
            // 
            // mLearn
            // 
            resources.ApplyResources(this.mLearn, "mLearn");
            this.mLearn.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mLearnStart,
            this.mLearnStop,
            this.mLearnSeparator1,
            this.mLearnStatistics,
            this.mLearnCalendar,
            this.mLearnPendingQueue,
            this.mLearnSeparator2,
            this.mLearnLearningData,
            this.mLearnSeparator3,
            this.mLearnExit});
            this.mLearn.Name = "mLearn";
            // 
            // mLearnStart
            // 
            resources.ApplyResources(this.mLearnStart, "mLearnStart");
            this.mLearnStart.Image = global::DORDANOR.Properties.Resources.control;
            this.mLearnStart.Name = "mLearnStart";
            this.mLearnStart.Click += new System.EventHandler(this.mLearnStart_Click);
            // 
            // mLearnStop
            // 
            resources.ApplyResources(this.mLearnStop, "mLearnStop");
            this.mLearnStop.Image = global::DORDANOR.Properties.Resources.control_stop_square_small;
            this.mLearnStop.Name = "mLearnStop";
            this.mLearnStop.Click += new System.EventHandler(this.mLearnStop_Click);
            // 
            // mLearnSeparator1
            // 
            resources.ApplyResources(this.mLearnSeparator1, "mLearnSeparator1");
            this.mLearnSeparator1.Name = "mLearnSeparator1";
            // 
            // mLearnStatistics
            // 
            resources.ApplyResources(this.mLearnStatistics, "mLearnStatistics");
            this.mLearnStatistics.Image = global::DORDANOR.Properties.Resources.chart;
            this.mLearnStatistics.Name = "mLearnStatistics";
            // 
            // mLearnCalendar
            // 
            resources.ApplyResources(this.mLearnCalendar, "mLearnCalendar");
            this.mLearnCalendar.Image = global::DORDANOR.Properties.Resources.calendar_day;
            this.mLearnCalendar.Name = "mLearnCalendar";
            this.mLearnCalendar.Click += new System.EventHandler(this.mLearnCalendar_Click);
            // 
            // mLearnPendingQueue
            // 
            resources.ApplyResources(this.mLearnPendingQueue, "mLearnPendingQueue");
            this.mLearnPendingQueue.Image = global::DORDANOR.Properties.Resources.clipboard_task;
            this.mLearnPendingQueue.Name = "mLearnPendingQueue";
            this.mLearnPendingQueue.Click += new System.EventHandler(this.roundPhrases_Click);
            // 
            // mLearnSeparator2
            // 
            resources.ApplyResources(this.mLearnSeparator2, "mLearnSeparator2");
            this.mLearnSeparator2.Name = "mLearnSeparator2";
            // 
            // mLearnLearningData
            // 
            resources.ApplyResources(this.mLearnLearningData, "mLearnLearningData");
            this.mLearnLearningData.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mLearnSave,
            this.mLearnLoad});
            this.mLearnLearningData.Name = "mLearnLearningData";
            // 
            // mLearnSave
            // 
            resources.ApplyResources(this.mLearnSave, "mLearnSave");
            this.mLearnSave.Image = global::DORDANOR.Properties.Resources.inbox_upload;
            this.mLearnSave.Name = "mLearnSave";
            this.mLearnSave.Click += new System.EventHandler(this.mLearnSave_Click);
            // 
            // mLearnLoad
            // 
            resources.ApplyResources(this.mLearnLoad, "mLearnLoad");
            this.mLearnLoad.Image = global::DORDANOR.Properties.Resources.inbox_download;
            this.mLearnLoad.Name = "mLearnLoad";
            this.mLearnLoad.Click += new System.EventHandler(this.mLearnLoad_Click);
            // 
            // mLearnSeparator3
            // 
            resources.ApplyResources(this.mLearnSeparator3, "mLearnSeparator3");
            this.mLearnSeparator3.Name = "mLearnSeparator3";
            // 
            // mLearnExit
            // 
            resources.ApplyResources(this.mLearnExit, "mLearnExit");
            this.mLearnExit.Image = global::DORDANOR.Properties.Resources.control_power;
            this.mLearnExit.Name = "mLearnExit";
            this.mLearnExit.Click += new System.EventHandler(this.mLearnExit_Click);
            // 
            // mCourse
            // 
            resources.ApplyResources(this.mCourse, "mCourse");
            this.mCourse.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mCourseSubscribe,
            this.mCourseUnsubscribe,
            this.mCourseSeparator1,
            this.mCourseActivate,
            this.mCourseDeactivate,
            this.mCourseSeparator2,
            this.mCourseReset,
            this.mCourseRepair,
            this.mCourseDelete,
            this.mCourseSeparator3,
            this.mCourseSettings,
            this.mCourseProperties,
            this.mCourseInformation,
            this.mCourseSeparator4,
            this.mCourseImport,
            this.mCourseExport});
            this.mCourse.Name = "mCourse";
            // 
            // mCourseSubscribe
            // 
            resources.ApplyResources(this.mCourseSubscribe, "mCourseSubscribe");
            this.mCourseSubscribe.Image = global::DORDANOR.Properties.Resources.quill__plus;
            this.mCourseSubscribe.Name = "mCourseSubscribe";
            this.mCourseSubscribe.Click += new System.EventHandler(this.mCourseSubscribe_Click);
            // 
            // mCourseUnsubscribe
            // 
            resources.ApplyResources(this.mCourseUnsubscribe, "mCourseUnsubscribe");
            this.mCourseUnsubscribe.Image = global::DORDANOR.Properties.Resources.quill__minus;
            this.mCourseUnsubscribe.Name = "mCourseUnsubscribe";
            this.mCourseUnsubscribe.Click += new System.EventHandler(this.mCourseUnsubscribe_Click);
            // 
            // mCourseSeparator1
            // 
            resources.ApplyResources(this.mCourseSeparator1, "mCourseSeparator1");
            this.mCourseSeparator1.Name = "mCourseSeparator1";
            // 
            // mCourseActivate
            // 
            resources.ApplyResources(this.mCourseActivate, "mCourseActivate");
            this.mCourseActivate.Image = global::DORDANOR.Properties.Resources.lock_lock;
            this.mCourseActivate.Name = "mCourseActivate";
            // 
            // mCourseDeactivate
            // 
            resources.ApplyResources(this.mCourseDeactivate, "mCourseDeactivate");
            this.mCourseDeactivate.Image = global::DORDANOR.Properties.Resources.lock_unlock;
            this.mCourseDeactivate.Name = "mCourseDeactivate";
            this.mCourseDeactivate.Click += new System.EventHandler(this.mCourseDeactivate_Click);
            // 
            // mCourseSeparator2
            // 
            resources.ApplyResources(this.mCourseSeparator2, "mCourseSeparator2");
            this.mCourseSeparator2.Name = "mCourseSeparator2";
            // 
            // mCourseReset
            // 
            resources.ApplyResources(this.mCourseReset, "mCourseReset");
            this.mCourseReset.Image = global::DORDANOR.Properties.Resources.lightning;
            this.mCourseReset.Name = "mCourseReset";
            this.mCourseReset.Click += new System.EventHandler(this.mCourseReset_Click);
            // 
            // mCourseRepair
            // 
            resources.ApplyResources(this.mCourseRepair, "mCourseRepair");
            this.mCourseRepair.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mCourseResetOptRec,
            this.mCourseCheckAndRepair});
            this.mCourseRepair.Name = "mCourseRepair";
            // 
            // mCourseResetOptRec
            // 
            resources.ApplyResources(this.mCourseResetOptRec, "mCourseResetOptRec");
            this.mCourseResetOptRec.Image = global::DORDANOR.Properties.Resources.brain__exclamation;
            this.mCourseResetOptRec.Name = "mCourseResetOptRec";
            this.mCourseResetOptRec.Click += new System.EventHandler(this.mCourseResetOptRec_Click);
            // 
            // mCourseCheckAndRepair
            // 
            resources.ApplyResources(this.mCourseCheckAndRepair, "mCourseCheckAndRepair");
            this.mCourseCheckAndRepair.Image = global::DORDANOR.Properties.Resources.broom;
            this.mCourseCheckAndRepair.Name = "mCourseCheckAndRepair";
            this.mCourseCheckAndRepair.Click += new System.EventHandler(this.mCourseCheckAndRepair_Click);
            // 
            // mCourseDelete
            // 
            resources.ApplyResources(this.mCourseDelete, "mCourseDelete");
            this.mCourseDelete.Image = global::DORDANOR.Properties.Resources.cross_script;
            this.mCourseDelete.Name = "mCourseDelete";
            this.mCourseDelete.Click += new System.EventHandler(this.mCourseDelete_Click);
            // 
            // mCourseSeparator3
            // 
            resources.ApplyResources(this.mCourseSeparator3, "mCourseSeparator3");
            this.mCourseSeparator3.Name = "mCourseSeparator3";
            // 
            // mCourseSettings
            // 
            resources.ApplyResources(this.mCourseSettings, "mCourseSettings");
            this.mCourseSettings.Image = global::DORDANOR.Properties.Resources.wrench;
            this.mCourseSettings.Name = "mCourseSettings";
            this.mCourseSettings.Click += new System.EventHandler(this.mCourseSettings_Click);
            // 
            // mCourseProperties
            // 
            resources.ApplyResources(this.mCourseProperties, "mCourseProperties");
            this.mCourseProperties.Image = global::DORDANOR.Properties.Resources.property;
            this.mCourseProperties.Name = "mCourseProperties";
            this.mCourseProperties.Click += new System.EventHandler(this.mCourseProperties_Click);
            // 
            // mCourseInformation
            // 
            resources.ApplyResources(this.mCourseInformation, "mCourseInformation");
            this.mCourseInformation.Image = global::DORDANOR.Properties.Resources.information_white;
            this.mCourseInformation.Name = "mCourseInformation";
            this.mCourseInformation.Click += new System.EventHandler(this.mCourseInformation_Click);
            // 
            // mCourseSeparator4
            // 
            resources.ApplyResources(this.mCourseSeparator4, "mCourseSeparator4");
            this.mCourseSeparator4.Name = "mCourseSeparator4";
            // 
            // mCourseImport
            // 
            resources.ApplyResources(this.mCourseImport, "mCourseImport");
            this.mCourseImport.Name = "mCourseImport";
            // 
            // mCourseExport
            // 
            resources.ApplyResources(this.mCourseExport, "mCourseExport");
            this.mCourseExport.Name = "mCourseExport";
            // 
            // mItem
            // 
            resources.ApplyResources(this.mItem, "mItem");
            this.mItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mItemCopyMenu,
            this.mItemAdd,
            this.mItemInsert,
            this.mItemChapterMenu,
            this.mItemSeparator2,
            this.mItemAreaPrev,
            this.mItemAreaNext,
            this.mItemRename,
            this.mItemSeparator3,
            this.mItemTemplate,
            this.mItemBugTracker,
            this.mItemMedia,
            this.mItemNote,
            this.toolStripSeparator5,
            this.mItemVerbose,
            this.mItemExercisesTypes,
            this.mItemForget,
            this.mItemDismiss,
            this.toolStripSeparator6,
            this.mItemNavigationMenu});
            this.mItem.Name = "mItem";
            // 
            // mItemCopyMenu
            // 
            resources.ApplyResources(this.mItemCopyMenu, "mItemCopyMenu");
            this.mItemCopyMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mItemCut,
            this.mItemCopy,
            this.mItemPaste,
            this.mItemClone,
            this.mItemDelete});
            this.mItemCopyMenu.Name = "mItemCopyMenu";
            // 
            // mItemCut
            // 
            resources.ApplyResources(this.mItemCut, "mItemCut");
            this.mItemCut.Image = global::DORDANOR.Properties.Resources.scissors;
            this.mItemCut.Name = "mItemCut";
            this.mItemCut.Click += new System.EventHandler(this.mItemCut_Click);
            // 
            // mItemCopy
            // 
            resources.ApplyResources(this.mItemCopy, "mItemCopy");
            this.mItemCopy.Image = global::DORDANOR.Properties.Resources.documents_text;
            this.mItemCopy.Name = "mItemCopy";
            this.mItemCopy.Click += new System.EventHandler(this.mItemCopy_Click);
            // 
            // mItemPaste
            // 
            resources.ApplyResources(this.mItemPaste, "mItemPaste");
            this.mItemPaste.Image = global::DORDANOR.Properties.Resources.clipboard_paste_document_text;
            this.mItemPaste.Name = "mItemPaste";
            this.mItemPaste.Click += new System.EventHandler(this.mItemPaste_Click);
            // 
            // mItemClone
            // 
            resources.ApplyResources(this.mItemClone, "mItemClone");
            this.mItemClone.Name = "mItemClone";
            this.mItemClone.Tag = "";
            this.mItemClone.Click += new System.EventHandler(this.mItemClone_Click);
            // 
            // mItemDelete
            // 
            resources.ApplyResources(this.mItemDelete, "mItemDelete");
            this.mItemDelete.Image = global::DORDANOR.Properties.Resources.cross_script;
            this.mItemDelete.Name = "mItemDelete";
            this.mItemDelete.Click += new System.EventHandler(this.mItemDelete_Click);
            // 
            // mItemAdd
            // 
            resources.ApplyResources(this.mItemAdd, "mItemAdd");
            this.mItemAdd.Image = global::DORDANOR.Properties.Resources.node_insert_next;
            this.mItemAdd.Name = "mItemAdd";
            this.mItemAdd.Click += new System.EventHandler(this.mItemAdd_Click);
            // 
            // mItemInsert
            // 
            resources.ApplyResources(this.mItemInsert, "mItemInsert");
            this.mItemInsert.Image = global::DORDANOR.Properties.Resources.node_insert_previous;
            this.mItemInsert.Name = "mItemInsert";
            this.mItemInsert.Click += new System.EventHandler(this.mItemInsert_Click);
            // 
            // mItemChapterMenu
            // 
            resources.ApplyResources(this.mItemChapterMenu, "mItemChapterMenu");
            this.mItemChapterMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mItemChapterCut,
            this.mItemChapterCopy,
            this.mItemChapterSeparator1,
            this.mItemChapterImportQA});
            this.mItemChapterMenu.Name = "mItemChapterMenu";
            // 
            // mItemChapterCut
            // 
            resources.ApplyResources(this.mItemChapterCut, "mItemChapterCut");
            this.mItemChapterCut.Image = global::DORDANOR.Properties.Resources.scissors;
            this.mItemChapterCut.Name = "mItemChapterCut";
            this.mItemChapterCut.Click += new System.EventHandler(this.mItemChapterCut_Click);
            // 
            // mItemChapterCopy
            // 
            resources.ApplyResources(this.mItemChapterCopy, "mItemChapterCopy");
            this.mItemChapterCopy.Image = global::DORDANOR.Properties.Resources.documents_text;
            this.mItemChapterCopy.Name = "mItemChapterCopy";
            this.mItemChapterCopy.Click += new System.EventHandler(this.mItemChapterCopy_Click);
            // 
            // mItemChapterSeparator1
            // 
            resources.ApplyResources(this.mItemChapterSeparator1, "mItemChapterSeparator1");
            this.mItemChapterSeparator1.Name = "mItemChapterSeparator1";
            // 
            // mItemChapterImportQA
            // 
            resources.ApplyResources(this.mItemChapterImportQA, "mItemChapterImportQA");
            this.mItemChapterImportQA.Image = global::DORDANOR.Properties.Resources.document_import;
            this.mItemChapterImportQA.Name = "mItemChapterImportQA";
            this.mItemChapterImportQA.Tag = "off";
            this.mItemChapterImportQA.Click += new System.EventHandler(this.mItemChapterImportQA_Click);
            // 
            // mItemSeparator2
            // 
            resources.ApplyResources(this.mItemSeparator2, "mItemSeparator2");
            this.mItemSeparator2.Name = "mItemSeparator2";
            // 
            // mItemAreaPrev
            // 
            resources.ApplyResources(this.mItemAreaPrev, "mItemAreaPrev");
            this.mItemAreaPrev.Image = global::DORDANOR.Properties.Resources.navigation_180_white;
            this.mItemAreaPrev.Name = "mItemAreaPrev";
            this.mItemAreaPrev.Click += new System.EventHandler(this.mItemAreaPrev_Click);
            // 
            // mItemAreaNext
            // 
            resources.ApplyResources(this.mItemAreaNext, "mItemAreaNext");
            this.mItemAreaNext.Image = global::DORDANOR.Properties.Resources.navigation_000_white;
            this.mItemAreaNext.Name = "mItemAreaNext";
            this.mItemAreaNext.Click += new System.EventHandler(this.mItemAreaNext_Click);
            // 
            // mItemRename
            // 
            resources.ApplyResources(this.mItemRename, "mItemRename");
            this.mItemRename.Name = "mItemRename";
            this.mItemRename.Click += new System.EventHandler(this.mItemRename_Click);
            // 
            // mItemSeparator3
            // 
            resources.ApplyResources(this.mItemSeparator3, "mItemSeparator3");
            this.mItemSeparator3.Name = "mItemSeparator3";
            // 
            // mItemTemplate
            // 
            resources.ApplyResources(this.mItemTemplate, "mItemTemplate");
            this.mItemTemplate.Image = global::DORDANOR.Properties.Resources.zone;
            this.mItemTemplate.Name = "mItemTemplate";
            this.mItemTemplate.Click += new System.EventHandler(this.mItemTemplate_Click);
            // 
            // mItemBugTracker
            // 
            resources.ApplyResources(this.mItemBugTracker, "mItemBugTracker");
            this.mItemBugTracker.Image = global::DORDANOR.Properties.Resources.bug__pencil;
            this.mItemBugTracker.Name = "mItemBugTracker";
            // 
            // mItemMedia
            // 
            resources.ApplyResources(this.mItemMedia, "mItemMedia");
            this.mItemMedia.Image = global::DORDANOR.Properties.Resources.MediaEdit3;
            this.mItemMedia.Name = "mItemMedia";
            this.mItemMedia.Tag = "";
            this.mItemMedia.Click += new System.EventHandler(this.mItemMedia_Click);
            // 
            // mItemNote
            // 
            resources.ApplyResources(this.mItemNote, "mItemNote");
            this.mItemNote.Image = global::DORDANOR.Properties.Resources.sticky_note;
            this.mItemNote.Name = "mItemNote";
            this.mItemNote.Click += new System.EventHandler(this.mItemNote_Click);
            // 
            // toolStripSeparator5
            // 
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            // 
            // mItemVerbose
            // 
            resources.ApplyResources(this.mItemVerbose, "mItemVerbose");
            this.mItemVerbose.Image = global::DORDANOR.Properties.Resources.information_white;
            this.mItemVerbose.Name = "mItemVerbose";
            this.mItemVerbose.Click += new System.EventHandler(this.mItemVerbose_Click);
            // 
            // mItemExercisesTypes
            // 
            resources.ApplyResources(this.mItemExercisesTypes, "mItemExercisesTypes");
            this.mItemExercisesTypes.Image = global::DORDANOR.Properties.Resources.balance_unbalance;
            this.mItemExercisesTypes.Name = "mItemExercisesTypes";
            this.mItemExercisesTypes.Click += new System.EventHandler(this.mItemExercisesTypes_Click);
            // 
            // mItemForget
            // 
            resources.ApplyResources(this.mItemForget, "mItemForget");
            this.mItemForget.Image = global::DORDANOR.Properties.Resources.lightning;
            this.mItemForget.Name = "mItemForget";
            this.mItemForget.Click += new System.EventHandler(this.mItemForget_Click);
            // 
            // mItemDismiss
            // 
            resources.ApplyResources(this.mItemDismiss, "mItemDismiss");
            this.mItemDismiss.Image = global::DORDANOR.Properties.Resources.hand_point;
            this.mItemDismiss.Name = "mItemDismiss";
            this.mItemDismiss.Click += new System.EventHandler(this.mItemDismiss_Click);
            // 
            // toolStripSeparator6
            // 
            resources.ApplyResources(this.toolStripSeparator6, "toolStripSeparator6");
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            // 
            // mItemNavigationMenu
            // 
            resources.ApplyResources(this.mItemNavigationMenu, "mItemNavigationMenu");
            this.mItemNavigationMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mItemFind,
            this.mItemFindPrev,
            this.mItemFindNext,
            this.mItemFindList,
            this.mItemSeparator5,
            this.mItemGoPrev,
            this.mItemGoNext,
            this.mItemGoto});
            this.mItemNavigationMenu.Name = "mItemNavigationMenu";
            // 
            // mItemFind
            // 
            resources.ApplyResources(this.mItemFind, "mItemFind");
            this.mItemFind.Image = global::DORDANOR.Properties.Resources.magnifier;
            this.mItemFind.Name = "mItemFind";
            this.mItemFind.Click += new System.EventHandler(this.mItemFind_Click);
            // 
            // mItemFindPrev
            // 
            resources.ApplyResources(this.mItemFindPrev, "mItemFindPrev");
            this.mItemFindPrev.Name = "mItemFindPrev";
            this.mItemFindPrev.Click += new System.EventHandler(this.mItemFindPrev_Click);
            // 
            // mItemFindNext
            // 
            resources.ApplyResources(this.mItemFindNext, "mItemFindNext");
            this.mItemFindNext.Image = global::DORDANOR.Properties.Resources.magnifier__arrow;
            this.mItemFindNext.Name = "mItemFindNext";
            this.mItemFindNext.Click += new System.EventHandler(this.mItemFindNext_Click);
            // 
            // mItemFindList
            // 
            resources.ApplyResources(this.mItemFindList, "mItemFindList");
            this.mItemFindList.Name = "mItemFindList";
            this.mItemFindList.Click += new System.EventHandler(this.mItemFindList_Click);
            // 
            // mItemSeparator5
            // 
            resources.ApplyResources(this.mItemSeparator5, "mItemSeparator5");
            this.mItemSeparator5.Name = "mItemSeparator5";
            // 
            // mItemGoPrev
            // 
            resources.ApplyResources(this.mItemGoPrev, "mItemGoPrev");
            this.mItemGoPrev.Image = global::DORDANOR.Properties.Resources.navigation_090_button;
            this.mItemGoPrev.Name = "mItemGoPrev";
            this.mItemGoPrev.Click += new System.EventHandler(this.mItemGoPrev_Click);
            // 
            // mItemGoNext
            // 
            resources.ApplyResources(this.mItemGoNext, "mItemGoNext");
            this.mItemGoNext.Image = global::DORDANOR.Properties.Resources.navigation_270_button;
            this.mItemGoNext.Name = "mItemGoNext";
            this.mItemGoNext.Click += new System.EventHandler(this.mItemGoNext_Click);
            // 
            // mItemGoto
            // 
            resources.ApplyResources(this.mItemGoto, "mItemGoto");
            this.mItemGoto.Name = "mItemGoto";
            this.mItemGoto.Click += new System.EventHandler(this.mItemGoto_Click);
            // 
            // mView
            // 
            resources.ApplyResources(this.mView, "mView");
            this.mView.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mViewTOC,
            this.mViewRepsPanel,
            this.toolStripSeparator7,
            this.mViewFullScreen,
            this.mViewEditMode});
            this.mView.Name = "mView";
            // 
            // mViewTOC
            // 
            resources.ApplyResources(this.mViewTOC, "mViewTOC");
            this.mViewTOC.Checked = true;
            this.mViewTOC.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mViewTOC.Image = global::DORDANOR.Properties.Resources.sitemap;
            this.mViewTOC.Name = "mViewTOC";
            this.mViewTOC.Click += new System.EventHandler(this.mViewTOC_Click);
            // 
            // mViewRepsPanel
            // 
            resources.ApplyResources(this.mViewRepsPanel, "mViewRepsPanel");
            this.mViewRepsPanel.Checked = true;
            this.mViewRepsPanel.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mViewRepsPanel.Image = global::DORDANOR.Properties.Resources.system_monitor;
            this.mViewRepsPanel.Name = "mViewRepsPanel";
            this.mViewRepsPanel.Click += new System.EventHandler(this.mViewRepsPanel_Click);
            // 
            // toolStripSeparator7
            // 
            resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            // 
            // mViewFullScreen
            // 
            resources.ApplyResources(this.mViewFullScreen, "mViewFullScreen");
            this.mViewFullScreen.Image = global::DORDANOR.Properties.Resources.projection_screen;
            this.mViewFullScreen.Name = "mViewFullScreen";
            this.mViewFullScreen.Click += new System.EventHandler(this.mViewFullScreen_Click);
            // 
            // mViewEditMode
            // 
            resources.ApplyResources(this.mViewEditMode, "mViewEditMode");
            this.mViewEditMode.Image = global::DORDANOR.Properties.Resources.paint_brush;
            this.mViewEditMode.Name = "mViewEditMode";
            this.mViewEditMode.Click += new System.EventHandler(this.mViewEditMode_Click);
            // 
            // mTools
            // 
            resources.ApplyResources(this.mTools, "mTools");
            this.mTools.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mToolsGlossary,
            this.mToolSeparator1,
            this.mToolsOptions,
            this.mToolsBackup,
            this.mToolsUpgrade,
            this.mToolSeparator2,
            this.mToolsShowSource,
            this.toolStripSeparator4,
            this.mToolsSynchronization});
            this.mTools.Name = "mTools";
            // 
            // mToolsGlossary
            // 
            resources.ApplyResources(this.mToolsGlossary, "mToolsGlossary");
            this.mToolsGlossary.Image = global::DORDANOR.Properties.Resources.address_book_open;
            this.mToolsGlossary.Name = "mToolsGlossary";
            this.mToolsGlossary.Click += new System.EventHandler(this.mToolsGlossary_Click);
            // 
            // mToolSeparator1
            // 
            resources.ApplyResources(this.mToolSeparator1, "mToolSeparator1");
            this.mToolSeparator1.Name = "mToolSeparator1";
            // 
            // mToolsOptions
            // 
            resources.ApplyResources(this.mToolsOptions, "mToolsOptions");
            this.mToolsOptions.Image = global::DORDANOR.Properties.Resources.wrench;
            this.mToolsOptions.Name = "mToolsOptions";
            this.mToolsOptions.Click += new System.EventHandler(this.mToolsOptions_Click);
            // 
            // mToolsBackup
            // 
            resources.ApplyResources(this.mToolsBackup, "mToolsBackup");
            this.mToolsBackup.Image = global::DORDANOR.Properties.Resources.usb_flash_drive_logo;
            this.mToolsBackup.Name = "mToolsBackup";
            this.mToolsBackup.Click += new System.EventHandler(this.mToolsBackup_Click);
            // 
            // mToolsUpgrade
            // 
            resources.ApplyResources(this.mToolsUpgrade, "mToolsUpgrade");
            this.mToolsUpgrade.Image = global::DORDANOR.Properties.Resources.network_cloud;
            this.mToolsUpgrade.Name = "mToolsUpgrade";
            this.mToolsUpgrade.Click += new System.EventHandler(this.mToolsUpgrade_Click);
            // 
            // mToolSeparator2
            // 
            resources.ApplyResources(this.mToolSeparator2, "mToolSeparator2");
            this.mToolSeparator2.Name = "mToolSeparator2";
            // 
            // mToolsShowSource
            // 
            resources.ApplyResources(this.mToolsShowSource, "mToolsShowSource");
            this.mToolsShowSource.Image = global::DORDANOR.Properties.Resources.edit_code;
            this.mToolsShowSource.Name = "mToolsShowSource";
            this.mToolsShowSource.Click += new System.EventHandler(this.mToolsShowSource_Click);
            // 
            // toolStripSeparator4
            // 
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            // 
            // mToolsSynchronization
            // 
            resources.ApplyResources(this.mToolsSynchronization, "mToolsSynchronization");
            this.mToolsSynchronization.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mToolsSynchronizationStart,
            this.toolStripSeparator9,
            this.mToolsSynchronizationConfiguration,
            this.resetStateToolStripMenuItem});
            this.mToolsSynchronization.Name = "mToolsSynchronization";
            // 
            // mToolsSynchronizationStart
            // 
            resources.ApplyResources(this.mToolsSynchronizationStart, "mToolsSynchronizationStart");
            this.mToolsSynchronizationStart.Image = global::DORDANOR.Properties.Resources.arrow_switch;
            this.mToolsSynchronizationStart.Name = "mToolsSynchronizationStart";
            this.mToolsSynchronizationStart.Click += new System.EventHandler(this.mToolsSynchronizationStart_Click);
            // 
            // toolStripSeparator9
            // 
            resources.ApplyResources(this.toolStripSeparator9, "toolStripSeparator9");
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            // 
            // mToolsSynchronizationConfiguration
            // 
            resources.ApplyResources(this.mToolsSynchronizationConfiguration, "mToolsSynchronizationConfiguration");
            this.mToolsSynchronizationConfiguration.Image = global::DORDANOR.Properties.Resources.wrench;
            this.mToolsSynchronizationConfiguration.Name = "mToolsSynchronizationConfiguration";
            this.mToolsSynchronizationConfiguration.Click += new System.EventHandler(this.mToolsSynchronizationConfiguration_Click);
            // 
            // resetStateToolStripMenuItem
            // 
            resources.ApplyResources(this.resetStateToolStripMenuItem, "resetStateToolStripMenuItem");
            this.resetStateToolStripMenuItem.Name = "resetStateToolStripMenuItem";
            this.resetStateToolStripMenuItem.Click += new System.EventHandler(this.resetStateToolStripMenuItem_Click);
            // 
            // mUser
            // 
            resources.ApplyResources(this.mUser, "mUser");
            this.mUser.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mUserSwitch,
            this.mUserSeparator1,
            this.mUserCreate,
            this.mUserChangeDetails,
            this.mUserChangePwd,
            this.mUserSeparator2,
            this.mUserRemove});
            this.mUser.Name = "mUser";
            // 
            // mUserSwitch
            // 
            resources.ApplyResources(this.mUserSwitch, "mUserSwitch");
            this.mUserSwitch.Image = global::DORDANOR.Properties.Resources.user;
            this.mUserSwitch.Name = "mUserSwitch";
            this.mUserSwitch.Click += new System.EventHandler(this.mUserSwitch_Click);
            // 
            // mUserSeparator1
            // 
            resources.ApplyResources(this.mUserSeparator1, "mUserSeparator1");
            this.mUserSeparator1.Name = "mUserSeparator1";
            // 
            // mUserCreate
            // 
            resources.ApplyResources(this.mUserCreate, "mUserCreate");
            this.mUserCreate.Image = global::DORDANOR.Properties.Resources.UserNew;
            this.mUserCreate.Name = "mUserCreate";
            this.mUserCreate.Click += new System.EventHandler(this.mUserCreate_Click);
            // 
            // mUserChangeDetails
            // 
            resources.ApplyResources(this.mUserChangeDetails, "mUserChangeDetails");
            this.mUserChangeDetails.Name = "mUserChangeDetails";
            this.mUserChangeDetails.Click += new System.EventHandler(this.mUserChangeDetails_Click);
            // 
            // mUserChangePwd
            // 
            resources.ApplyResources(this.mUserChangePwd, "mUserChangePwd");
            this.mUserChangePwd.Name = "mUserChangePwd";
            this.mUserChangePwd.Click += new System.EventHandler(this.mUserChangePwd_Click);
            // 
            // mUserSeparator2
            // 
            resources.ApplyResources(this.mUserSeparator2, "mUserSeparator2");
            this.mUserSeparator2.Name = "mUserSeparator2";
            // 
            // mUserRemove
            // 
            resources.ApplyResources(this.mUserRemove, "mUserRemove");
            this.mUserRemove.Image = global::DORDANOR.Properties.Resources.cross_script;
            this.mUserRemove.Name = "mUserRemove";
            this.mUserRemove.Click += new System.EventHandler(this.mUserRemove_Click);
            // 
            // mHelp
            // 
            resources.ApplyResources(this.mHelp, "mHelp");
            this.mHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mHelpTopics,
            this.mHelpReportProblem,
            this.mHelpChangesHistory,
            this.mHelpSeparator1,
            this.mHelpAbout});
            this.mHelp.Name = "mHelp";
            // 
            // mHelpTopics
            // 
            resources.ApplyResources(this.mHelpTopics, "mHelpTopics");
            this.mHelpTopics.Image = global::DORDANOR.Properties.Resources.information_white;
            this.mHelpTopics.Name = "mHelpTopics";
            this.mHelpTopics.Click += new System.EventHandler(this.mHelpTopics_Click);
            // 
            // mHelpReportProblem
            // 
            resources.ApplyResources(this.mHelpReportProblem, "mHelpReportProblem");
            this.mHelpReportProblem.Image = global::DORDANOR.Properties.Resources.lifebuoy;
            this.mHelpReportProblem.Name = "mHelpReportProblem";
            this.mHelpReportProblem.Click += new System.EventHandler(this.mHelpReportProblem_Click);
            // 
            // mHelpChangesHistory
            // 
            resources.ApplyResources(this.mHelpChangesHistory, "mHelpChangesHistory");
            this.mHelpChangesHistory.Image = global::DORDANOR.Properties.Resources.information_balloon;
            this.mHelpChangesHistory.Name = "mHelpChangesHistory";
            this.mHelpChangesHistory.Click += new System.EventHandler(this.mHelpChangesHistory_Click);
            // 
            // mHelpSeparator1
            // 
            resources.ApplyResources(this.mHelpSeparator1, "mHelpSeparator1");
            this.mHelpSeparator1.Name = "mHelpSeparator1";
            // 
            // mHelpAbout
            // 
            resources.ApplyResources(this.mHelpAbout, "mHelpAbout");
            this.mHelpAbout.Name = "mHelpAbout";
            this.mHelpAbout.Click += new System.EventHandler(this.mHelpAbout_Click);
            // 
            // mWindowFullScreen
            // 
            resources.ApplyResources(this.mWindowFullScreen, "mWindowFullScreen");
            this.mWindowFullScreen.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.mWindowFullScreen.AutoToolTip = true;
            this.mWindowFullScreen.Image = global::DORDANOR.Properties.Resources.WindowWindow;
            this.mWindowFullScreen.Name = "mWindowFullScreen";
            this.mWindowFullScreen.Click += new System.EventHandler(this.mViewFullScreen_Click);
            // 
            // mWindowMinimize
            // 
            resources.ApplyResources(this.mWindowMinimize, "mWindowMinimize");
            this.mWindowMinimize.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.mWindowMinimize.AutoToolTip = true;
            this.mWindowMinimize.Image = global::DORDANOR.Properties.Resources.WindowMinimize;
            this.mWindowMinimize.Name = "mWindowMinimize";
            this.mWindowMinimize.Click += new System.EventHandler(this.mWindowMinimize_Click);
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "");
            this.imageList1.Images.SetKeyName(1, "");
            this.imageList1.Images.SetKeyName(2, "");
            this.imageList1.Images.SetKeyName(3, "");
            this.imageList1.Images.SetKeyName(4, "plan.gif");
            this.imageList1.Images.SetKeyName(5, "plan_sel.gif");
            this.imageList1.Images.SetKeyName(6, "plan_off.gif");
            this.imageList1.Images.SetKeyName(7, "plan_sel_off.gif");
            this.imageList1.Images.SetKeyName(8, "");
            this.imageList1.Images.SetKeyName(9, "");
            this.imageList1.Images.SetKeyName(10, "");
            this.imageList1.Images.SetKeyName(11, "");
            this.imageList1.Images.SetKeyName(12, "");
            this.imageList1.Images.SetKeyName(13, "");
            this.imageList1.Images.SetKeyName(14, "");
            this.imageList1.Images.SetKeyName(15, "");
            this.imageList1.Images.SetKeyName(16, "");
            this.imageList1.Images.SetKeyName(17, "");
            this.imageList1.Images.SetKeyName(18, "");
            this.imageList1.Images.SetKeyName(19, "");
            this.imageList1.Images.SetKeyName(20, "");
            this.imageList1.Images.SetKeyName(21, "");
            this.imageList1.Images.SetKeyName(22, "");
            this.imageList1.Images.SetKeyName(23, "");
            this.imageList1.Images.SetKeyName(24, "");
            this.imageList1.Images.SetKeyName(25, "");
            this.imageList1.Images.SetKeyName(26, "");
            this.imageList1.Images.SetKeyName(27, "");
            this.imageList1.Images.SetKeyName(28, "examtime.gif");
            this.imageList1.Images.SetKeyName(29, "examtime_sel.gif");
            this.imageList1.Images.SetKeyName(30, "examtime_off.gif");
            this.imageList1.Images.SetKeyName(31, "examtime_sel_off.gif");
            this.imageList1.Images.SetKeyName(32, "");
            this.imageList1.Images.SetKeyName(33, "");
            this.imageList1.Images.SetKeyName(34, "");
            this.imageList1.Images.SetKeyName(35, "");
            this.imageList1.Images.SetKeyName(36, "examchaptime.gif");
            this.imageList1.Images.SetKeyName(37, "examchaptime_sel.gif");
            this.imageList1.Images.SetKeyName(38, "examchaptime_off.gif");
            this.imageList1.Images.SetKeyName(39, "examchaptime_sel_off.gif");
            this.imageList1.Images.SetKeyName(40, "");
            this.imageList1.Images.SetKeyName(41, "");
            this.imageList1.Images.SetKeyName(42, "");
            this.imageList1.Images.SetKeyName(43, "");
            this.imageList1.Images.SetKeyName(44, "");
            this.imageList1.Images.SetKeyName(45, "");
            this.imageList1.Images.SetKeyName(46, "");
            this.imageList1.Images.SetKeyName(47, "");
            this.imageList1.Images.SetKeyName(48, "plan.gif");
            this.imageList1.Images.SetKeyName(49, "plan_sel.gif");
            this.imageList1.Images.SetKeyName(50, "plan_off.gif");
            this.imageList1.Images.SetKeyName(51, "plan_sel_off.gif");
            this.imageList1.Images.SetKeyName(52, "plan.gif");
            this.imageList1.Images.SetKeyName(53, "plan_sel.gif");
            this.imageList1.Images.SetKeyName(54, "plan_off.gif");
            this.imageList1.Images.SetKeyName(55, "plan_sel_off.gif");
            this.imageList1.Images.SetKeyName(56, "plannew.gif");
            this.imageList1.Images.SetKeyName(57, "plannew_sel.gif");
            this.imageList1.Images.SetKeyName(58, "plannew_off.gif");
            this.imageList1.Images.SetKeyName(59, "plannew_sel_off.gif");
            this.imageList1.Images.SetKeyName(60, "planreps.gif");
            this.imageList1.Images.SetKeyName(61, "planreps_sel.gif");
            this.imageList1.Images.SetKeyName(62, "planreps_off.gif");
            this.imageList1.Images.SetKeyName(63, "planreps_sel_off.gif");
            this.imageList1.Images.SetKeyName(64, "plandrill.gif");
            this.imageList1.Images.SetKeyName(65, "plandrill_sel.gif");
            this.imageList1.Images.SetKeyName(66, "plandrill_off.gif");
            this.imageList1.Images.SetKeyName(67, "plandrill_sel_off.gif");
            this.imageList1.Images.SetKeyName(68, "planedit.gif");
            this.imageList1.Images.SetKeyName(69, "planedit_sel.gif");
            this.imageList1.Images.SetKeyName(70, "planedit_off.gif");
            this.imageList1.Images.SetKeyName(71, "planedit_sel_off.gif");
            // 
            // web
            // 
            resources.ApplyResources(this.web, "web");
            this.web.OcxState = ((System.Windows.Forms.AxHost.State)(resources.GetObject("web.OcxState")));
            // 
            // ctxComponent
            // 
            resources.ApplyResources(this.ctxComponent, "ctxComponent");
            this.ctxComponent.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctxCompTitle,
            this.ctxCompName,
            this.ctxCompSeparator1,
            this.ctxCompEdit});
            this.ctxComponent.Name = "contextMenuStrip1";
            this.ctxComponent.Click += new System.EventHandler(this.ctxCompEdit_Click);
            // 
            // ctxCompTitle
            // 
            resources.ApplyResources(this.ctxCompTitle, "ctxCompTitle");
            this.ctxCompTitle.BackColor = System.Drawing.Color.Navy;
            this.ctxCompTitle.ForeColor = System.Drawing.Color.White;
            this.ctxCompTitle.Name = "ctxCompTitle";
            // 
            // ctxCompName
            // 
            resources.ApplyResources(this.ctxCompName, "ctxCompName");
            this.ctxCompName.Name = "ctxCompName";
            // 
            // ctxCompSeparator1
            // 
            resources.ApplyResources(this.ctxCompSeparator1, "ctxCompSeparator1");
            this.ctxCompSeparator1.Name = "ctxCompSeparator1";
            // 
            // ctxCompEdit
            // 
            resources.ApplyResources(this.ctxCompEdit, "ctxCompEdit");
            this.ctxCompEdit.Image = global::DORDANOR.Properties.Resources.property;
            this.ctxCompEdit.Name = "ctxCompEdit";
            // 
            // ctxItemEdit
            // 
            resources.ApplyResources(this.ctxItemEdit, "ctxItemEdit");
            this.ctxItemEdit.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctxItemEditTitle2,
            this.ctxItemEditQuestion,
            this.ctxItemEditAnswer,
            this.ctxItemEditCommand,
            this.ctxItemEditChapter,
            this.ctxItemEditLesson,
            this.ctxItemEditTitle,
            this.ctxItemEditMediaQ,
            this.ctxItemEditMediaA});
            this.ctxItemEdit.Name = "ctxItemEdit";
            this.ctxItemEdit.Opening += new System.ComponentModel.CancelEventHandler(this.ctxItemEdit_Opening);
            // 
            // ctxItemEditTitle2
            // 
            resources.ApplyResources(this.ctxItemEditTitle2, "ctxItemEditTitle2");
            this.ctxItemEditTitle2.BackColor = System.Drawing.Color.Navy;
            this.ctxItemEditTitle2.ForeColor = System.Drawing.Color.White;
            this.ctxItemEditTitle2.Name = "ctxItemEditTitle2";
            // 
            // ctxItemEditQuestion
            // 
            resources.ApplyResources(this.ctxItemEditQuestion, "ctxItemEditQuestion");
            this.ctxItemEditQuestion.Name = "ctxItemEditQuestion";
            this.ctxItemEditQuestion.Click += new System.EventHandler(this.ctxItemEditQuestion_Click);
            // 
            // ctxItemEditAnswer
            // 
            resources.ApplyResources(this.ctxItemEditAnswer, "ctxItemEditAnswer");
            this.ctxItemEditAnswer.Name = "ctxItemEditAnswer";
            this.ctxItemEditAnswer.Click += new System.EventHandler(this.ctxItemEditAnswer_Click);
            // 
            // ctxItemEditCommand
            // 
            resources.ApplyResources(this.ctxItemEditCommand, "ctxItemEditCommand");
            this.ctxItemEditCommand.Name = "ctxItemEditCommand";
            this.ctxItemEditCommand.Click += new System.EventHandler(this.ctxItemEditCommand_Click);
            // 
            // ctxItemEditChapter
            // 
            resources.ApplyResources(this.ctxItemEditChapter, "ctxItemEditChapter");
            this.ctxItemEditChapter.Name = "ctxItemEditChapter";
            this.ctxItemEditChapter.Click += new System.EventHandler(this.ctxItemEditChapter_Click);
            // 
            // ctxItemEditLesson
            // 
            resources.ApplyResources(this.ctxItemEditLesson, "ctxItemEditLesson");
            this.ctxItemEditLesson.Name = "ctxItemEditLesson";
            this.ctxItemEditLesson.Click += new System.EventHandler(this.ctxItemEditLesson_Click);
            // 
            // ctxItemEditTitle
            // 
            resources.ApplyResources(this.ctxItemEditTitle, "ctxItemEditTitle");
            this.ctxItemEditTitle.Name = "ctxItemEditTitle";
            this.ctxItemEditTitle.Click += new System.EventHandler(this.ctxItemEditTitle_Click);
            // 
            // ctxItemEditMediaQ
            // 
            resources.ApplyResources(this.ctxItemEditMediaQ, "ctxItemEditMediaQ");
            this.ctxItemEditMediaQ.Name = "ctxItemEditMediaQ";
            this.ctxItemEditMediaQ.Click += new System.EventHandler(this.sItemQMedia_Click);
            // 
            // ctxItemEditMediaA
            // 
            resources.ApplyResources(this.ctxItemEditMediaA, "ctxItemEditMediaA");
            this.ctxItemEditMediaA.Name = "ctxItemEditMediaA";
            this.ctxItemEditMediaA.Click += new System.EventHandler(this.sItemAMedia_Click);
            // 
            // ToolboxPanel
            // 
            resources.ApplyResources(this.ToolboxPanel, "ToolboxPanel");
            this.ToolboxPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.ToolboxPanel.Controls.Add(this.toolStripInsert);
            this.ToolboxPanel.Controls.Add(this.toolStripEdit);
            this.ToolboxPanel.Name = "ToolboxPanel";
            // 
            // toolStripInsert
            // 
            resources.ApplyResources(this.toolStripInsert, "toolStripInsert");
            this.toolStripInsert.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripInsert.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sEditBold,
            this.sEditItalic,
            this.sEditUnderline,
            this.sEditStrikeThrough,
            this.sEditSuperscript,
            this.sEditSubscript,
            this.sEditRemoveFormat,
            this.toolStripSeparator2,
            this.sInsertOrderedList,
            this.sInsertUnorderedList,
            this.sInsertTable,
            this.toolStripSeparator3,
            this.sInsertGfx,
            this.sInsertSfx,
            this.sInsertSpellpad,
            this.sInsertSingleSelect,
            this.sInsertMultiSelect,
            this.sInsertDropList,
            this.sInsertTrueFalse,
            this.sInsertTranslation});
            this.toolStripInsert.Name = "toolStripInsert";
            // 
            // sEditBold
            // 
            resources.ApplyResources(this.sEditBold, "sEditBold");
            this.sEditBold.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.sEditBold.Name = "sEditBold";
            this.sEditBold.Click += new System.EventHandler(this.sEditBold_Click);
            // 
            // sEditItalic
            // 
            resources.ApplyResources(this.sEditItalic, "sEditItalic");
            this.sEditItalic.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.sEditItalic.Name = "sEditItalic";
            this.sEditItalic.Click += new System.EventHandler(this.sEditItalic_Click);
            // 
            // sEditUnderline
            // 
            resources.ApplyResources(this.sEditUnderline, "sEditUnderline");
            this.sEditUnderline.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.sEditUnderline.Name = "sEditUnderline";
            this.sEditUnderline.Click += new System.EventHandler(this.sEditUnderline_Click);
            // 
            // sEditStrikeThrough
            // 
            resources.ApplyResources(this.sEditStrikeThrough, "sEditStrikeThrough");
            this.sEditStrikeThrough.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.sEditStrikeThrough.Name = "sEditStrikeThrough";
            this.sEditStrikeThrough.Click += new System.EventHandler(this.sEditStrikeThrough_Click);
            // 
            // sEditSuperscript
            // 
            resources.ApplyResources(this.sEditSuperscript, "sEditSuperscript");
            this.sEditSuperscript.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.sEditSuperscript.Image = global::DORDANOR.Properties.Resources.EditSuperscript;
            this.sEditSuperscript.Name = "sEditSuperscript";
            this.sEditSuperscript.Click += new System.EventHandler(this.sEditSuperscript_Click);
            // 
            // sEditSubscript
            // 
            resources.ApplyResources(this.sEditSubscript, "sEditSubscript");
            this.sEditSubscript.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.sEditSubscript.Image = global::DORDANOR.Properties.Resources.EditSubscript;
            this.sEditSubscript.Name = "sEditSubscript";
            this.sEditSubscript.Click += new System.EventHandler(this.sEditSubscript_Click);
            // 
            // sEditRemoveFormat
            // 
            resources.ApplyResources(this.sEditRemoveFormat, "sEditRemoveFormat");
            this.sEditRemoveFormat.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.sEditRemoveFormat.Image = global::DORDANOR.Properties.Resources.eraser;
            this.sEditRemoveFormat.Name = "sEditRemoveFormat";
            this.sEditRemoveFormat.Click += new System.EventHandler(this.sEditRemoveFormat_Click);
            // 
            // toolStripSeparator2
            // 
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            // 
            // sInsertOrderedList
            // 
            resources.ApplyResources(this.sInsertOrderedList, "sInsertOrderedList");
            this.sInsertOrderedList.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.sInsertOrderedList.Image = global::DORDANOR.Properties.Resources.InsertOrdered;
            this.sInsertOrderedList.Name = "sInsertOrderedList";
            this.sInsertOrderedList.Click += new System.EventHandler(this.mInsertOrderedList_Click);
            // 
            // sInsertUnorderedList
            // 
            resources.ApplyResources(this.sInsertUnorderedList, "sInsertUnorderedList");
            this.sInsertUnorderedList.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.sInsertUnorderedList.Image = global::DORDANOR.Properties.Resources.InsertUnordered;
            this.sInsertUnorderedList.Name = "sInsertUnorderedList";
            this.sInsertUnorderedList.Click += new System.EventHandler(this.mInsertUnorderedList_Click);
            // 
            // sInsertTable
            // 
            resources.ApplyResources(this.sInsertTable, "sInsertTable");
            this.sInsertTable.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.sInsertTable.Image = global::DORDANOR.Properties.Resources.InsertTable;
            this.sInsertTable.Name = "sInsertTable";
            this.sInsertTable.Click += new System.EventHandler(this.mInsertTable_Click);
            // 
            // toolStripSeparator3
            // 
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            // 
            // sInsertGfx
            // 
            resources.ApplyResources(this.sInsertGfx, "sInsertGfx");
            this.sInsertGfx.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.sInsertGfx.Image = global::DORDANOR.Properties.Resources.InsertGfx;
            this.sInsertGfx.Name = "sInsertGfx";
            this.sInsertGfx.Click += new System.EventHandler(this.mInsertGfx_Click);
            // 
            // sInsertSfx
            // 
            resources.ApplyResources(this.sInsertSfx, "sInsertSfx");
            this.sInsertSfx.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.sInsertSfx.Image = global::DORDANOR.Properties.Resources.InsertSfx;
            this.sInsertSfx.Name = "sInsertSfx";
            this.sInsertSfx.Click += new System.EventHandler(this.mInsertSfx_Click);
            // 
            // sInsertSpellpad
            // 
            resources.ApplyResources(this.sInsertSpellpad, "sInsertSpellpad");
            this.sInsertSpellpad.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.sInsertSpellpad.Image = global::DORDANOR.Properties.Resources.InsertSpellpad;
            this.sInsertSpellpad.Name = "sInsertSpellpad";
            this.sInsertSpellpad.Click += new System.EventHandler(this.mInsertSpellpad_Click);
            // 
            // sInsertSingleSelect
            // 
            resources.ApplyResources(this.sInsertSingleSelect, "sInsertSingleSelect");
            this.sInsertSingleSelect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.sInsertSingleSelect.Image = global::DORDANOR.Properties.Resources.InsertRadio;
            this.sInsertSingleSelect.Name = "sInsertSingleSelect";
            this.sInsertSingleSelect.Click += new System.EventHandler(this.mInsertSingleSelect_Click);
            // 
            // sInsertMultiSelect
            // 
            resources.ApplyResources(this.sInsertMultiSelect, "sInsertMultiSelect");
            this.sInsertMultiSelect.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.sInsertMultiSelect.Image = global::DORDANOR.Properties.Resources.InsertCheckbox;
            this.sInsertMultiSelect.Name = "sInsertMultiSelect";
            this.sInsertMultiSelect.Click += new System.EventHandler(this.mInsertMultiSelect_Click);
            // 
            // sInsertDropList
            // 
            resources.ApplyResources(this.sInsertDropList, "sInsertDropList");
            this.sInsertDropList.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.sInsertDropList.Image = global::DORDANOR.Properties.Resources.InsertDropList;
            this.sInsertDropList.Name = "sInsertDropList";
            this.sInsertDropList.Click += new System.EventHandler(this.mInsertDropList_Click);
            // 
            // sInsertTrueFalse
            // 
            resources.ApplyResources(this.sInsertTrueFalse, "sInsertTrueFalse");
            this.sInsertTrueFalse.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.sInsertTrueFalse.Image = global::DORDANOR.Properties.Resources.InsertTrueFalse;
            this.sInsertTrueFalse.Name = "sInsertTrueFalse";
            this.sInsertTrueFalse.Click += new System.EventHandler(this.mInsertTrueFalse_Click);
            // 
            // sInsertTranslation
            // 
            resources.ApplyResources(this.sInsertTranslation, "sInsertTranslation");
            this.sInsertTranslation.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.sInsertTranslation.Image = global::DORDANOR.Properties.Resources.InsertTranslation;
            this.sInsertTranslation.Name = "sInsertTranslation";
            this.sInsertTranslation.Click += new System.EventHandler(this.sInsertTranslation_Click);
            // 
            // toolStripEdit
            // 
            resources.ApplyResources(this.toolStripEdit, "toolStripEdit");
            this.toolStripEdit.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStripEdit.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.sItemTemplate,
            this.sItemSeparator1,
            this.sItemAdd,
            this.sItemInsert,
            this.sItemSeparator2,
            this.sItemCut,
            this.sItemCopy,
            this.sItemPaste,
            this.sItemDelete,
            this.sItemSeparator3,
            this.sMedia,
            this.sItemQMedia,
            this.sItemAMedia,
            this.sItemSeparator4,
            this.sCourseProperties});
            this.toolStripEdit.Name = "toolStripEdit";
            // 
            // sItemTemplate
            // 
            resources.ApplyResources(this.sItemTemplate, "sItemTemplate");
            this.sItemTemplate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.sItemTemplate.Image = global::DORDANOR.Properties.Resources.zone;
            this.sItemTemplate.Name = "sItemTemplate";
            this.sItemTemplate.Click += new System.EventHandler(this.mItemTemplate_Click);
            // 
            // sItemSeparator1
            // 
            resources.ApplyResources(this.sItemSeparator1, "sItemSeparator1");
            this.sItemSeparator1.Name = "sItemSeparator1";
            // 
            // sItemAdd
            // 
            resources.ApplyResources(this.sItemAdd, "sItemAdd");
            this.sItemAdd.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.sItemAdd.Image = global::DORDANOR.Properties.Resources.node_insert_next;
            this.sItemAdd.Name = "sItemAdd";
            this.sItemAdd.Click += new System.EventHandler(this.mItemAdd_Click);
            // 
            // sItemInsert
            // 
            resources.ApplyResources(this.sItemInsert, "sItemInsert");
            this.sItemInsert.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.sItemInsert.Image = global::DORDANOR.Properties.Resources.node_insert_previous;
            this.sItemInsert.Name = "sItemInsert";
            this.sItemInsert.Click += new System.EventHandler(this.mItemInsert_Click);
            // 
            // sItemSeparator2
            // 
            resources.ApplyResources(this.sItemSeparator2, "sItemSeparator2");
            this.sItemSeparator2.Name = "sItemSeparator2";
            // 
            // sItemCut
            // 
            resources.ApplyResources(this.sItemCut, "sItemCut");
            this.sItemCut.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.sItemCut.Image = global::DORDANOR.Properties.Resources.scissors;
            this.sItemCut.Name = "sItemCut";
            this.sItemCut.Click += new System.EventHandler(this.mItemCut_Click);
            // 
            // sItemCopy
            // 
            resources.ApplyResources(this.sItemCopy, "sItemCopy");
            this.sItemCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.sItemCopy.Image = global::DORDANOR.Properties.Resources.documents_text;
            this.sItemCopy.Name = "sItemCopy";
            this.sItemCopy.Click += new System.EventHandler(this.mItemCopy_Click);
            // 
            // sItemPaste
            // 
            resources.ApplyResources(this.sItemPaste, "sItemPaste");
            this.sItemPaste.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.sItemPaste.Image = global::DORDANOR.Properties.Resources.clipboard_paste_document_text;
            this.sItemPaste.Name = "sItemPaste";
            this.sItemPaste.Click += new System.EventHandler(this.mItemPaste_Click);
            // 
            // sItemDelete
            // 
            resources.ApplyResources(this.sItemDelete, "sItemDelete");
            this.sItemDelete.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.sItemDelete.Image = global::DORDANOR.Properties.Resources.cross_script;
            this.sItemDelete.Name = "sItemDelete";
            this.sItemDelete.Click += new System.EventHandler(this.mItemDelete_Click);
            // 
            // sItemSeparator3
            // 
            resources.ApplyResources(this.sItemSeparator3, "sItemSeparator3");
            this.sItemSeparator3.Name = "sItemSeparator3";
            // 
            // sMedia
            // 
            resources.ApplyResources(this.sMedia, "sMedia");
            this.sMedia.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.sMedia.Image = global::DORDANOR.Properties.Resources.MediaEdit3;
            this.sMedia.Name = "sMedia";
            this.sMedia.Click += new System.EventHandler(this.mItemMedia_Click);
            // 
            // sItemQMedia
            // 
            resources.ApplyResources(this.sItemQMedia, "sItemQMedia");
            this.sItemQMedia.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.sItemQMedia.Image = global::DORDANOR.Properties.Resources.SoundQuestion;
            this.sItemQMedia.Name = "sItemQMedia";
            this.sItemQMedia.Click += new System.EventHandler(this.sItemQMedia_Click);
            // 
            // sItemAMedia
            // 
            resources.ApplyResources(this.sItemAMedia, "sItemAMedia");
            this.sItemAMedia.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.sItemAMedia.Image = global::DORDANOR.Properties.Resources.SoundAnswer;
            this.sItemAMedia.Name = "sItemAMedia";
            this.sItemAMedia.Click += new System.EventHandler(this.sItemAMedia_Click);
            // 
            // sItemSeparator4
            // 
            resources.ApplyResources(this.sItemSeparator4, "sItemSeparator4");
            this.sItemSeparator4.Name = "sItemSeparator4";
            // 
            // sCourseProperties
            // 
            resources.ApplyResources(this.sCourseProperties, "sCourseProperties");
            this.sCourseProperties.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.sCourseProperties.Image = global::DORDANOR.Properties.Resources.property;
            this.sCourseProperties.Name = "sCourseProperties";
            this.sCourseProperties.Click += new System.EventHandler(this.mCourseProperties_Click);
            // 
            // ctxTreeItem
            // 
            resources.ApplyResources(this.ctxTreeItem, "ctxTreeItem");
            this.ctxTreeItem.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctxTreeItemTitle,
            this.ctxTreeItemAdd,
            this.ctxTreeItemInsert,
            this.ctxTreeItemCopyMenu,
            this.ctxTreeItemSeparator3,
            this.ctxTreeItemRename,
            this.ctxTreeItemChapter,
            this.ctxTreeItemSeparator4,
            this.ctxTreeItemTemplate,
            this.ctxTreeItemSeparator5,
            this.ctxTreeItemVerbose,
            this.ctxTreeItemExercisesTypes,
            this.ctxTreeItemForget,
            this.ctxTreeItemDismiss,
            this.ctxTreeItemSeparator6,
            this.ctxTreeItemGoto});
            this.ctxTreeItem.Name = "ctxItemTree";
            this.ctxTreeItem.Opening += new System.ComponentModel.CancelEventHandler(this.ctxTreeItem_Opening);
            // 
            // ctxTreeItemTitle
            // 
            resources.ApplyResources(this.ctxTreeItemTitle, "ctxTreeItemTitle");
            this.ctxTreeItemTitle.BackColor = System.Drawing.Color.Navy;
            this.ctxTreeItemTitle.ForeColor = System.Drawing.Color.White;
            this.ctxTreeItemTitle.Name = "ctxTreeItemTitle";
            // 
            // ctxTreeItemAdd
            // 
            resources.ApplyResources(this.ctxTreeItemAdd, "ctxTreeItemAdd");
            this.ctxTreeItemAdd.Image = global::DORDANOR.Properties.Resources.node_insert_next;
            this.ctxTreeItemAdd.Name = "ctxTreeItemAdd";
            this.ctxTreeItemAdd.Click += new System.EventHandler(this.mItemAdd_Click);
            // 
            // ctxTreeItemInsert
            // 
            resources.ApplyResources(this.ctxTreeItemInsert, "ctxTreeItemInsert");
            this.ctxTreeItemInsert.Image = global::DORDANOR.Properties.Resources.node_insert_previous;
            this.ctxTreeItemInsert.Name = "ctxTreeItemInsert";
            this.ctxTreeItemInsert.Click += new System.EventHandler(this.mItemInsert_Click);
            // 
            // ctxTreeItemCopyMenu
            // 
            resources.ApplyResources(this.ctxTreeItemCopyMenu, "ctxTreeItemCopyMenu");
            this.ctxTreeItemCopyMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctxTreeItemCut,
            this.ctxTreeItemCopy,
            this.ctxTreeItemPaste,
            this.ctxTreeItemClone,
            this.ctxTreeItemSeparator1,
            this.ctxTreeItemDelete});
            this.ctxTreeItemCopyMenu.Name = "ctxTreeItemCopyMenu";
            // 
            // ctxTreeItemCut
            // 
            resources.ApplyResources(this.ctxTreeItemCut, "ctxTreeItemCut");
            this.ctxTreeItemCut.Image = global::DORDANOR.Properties.Resources.scissors;
            this.ctxTreeItemCut.Name = "ctxTreeItemCut";
            this.ctxTreeItemCut.Click += new System.EventHandler(this.mItemCut_Click);
            // 
            // ctxTreeItemCopy
            // 
            resources.ApplyResources(this.ctxTreeItemCopy, "ctxTreeItemCopy");
            this.ctxTreeItemCopy.Image = global::DORDANOR.Properties.Resources.documents_text;
            this.ctxTreeItemCopy.Name = "ctxTreeItemCopy";
            this.ctxTreeItemCopy.Click += new System.EventHandler(this.mItemCopy_Click);
            // 
            // ctxTreeItemPaste
            // 
            resources.ApplyResources(this.ctxTreeItemPaste, "ctxTreeItemPaste");
            this.ctxTreeItemPaste.Image = global::DORDANOR.Properties.Resources.clipboard_paste_document_text;
            this.ctxTreeItemPaste.Name = "ctxTreeItemPaste";
            this.ctxTreeItemPaste.Click += new System.EventHandler(this.mItemPaste_Click);
            // 
            // ctxTreeItemClone
            // 
            resources.ApplyResources(this.ctxTreeItemClone, "ctxTreeItemClone");
            this.ctxTreeItemClone.Name = "ctxTreeItemClone";
            this.ctxTreeItemClone.Click += new System.EventHandler(this.mItemClone_Click);
            // 
            // ctxTreeItemSeparator1
            // 
            resources.ApplyResources(this.ctxTreeItemSeparator1, "ctxTreeItemSeparator1");
            this.ctxTreeItemSeparator1.Name = "ctxTreeItemSeparator1";
            // 
            // ctxTreeItemDelete
            // 
            resources.ApplyResources(this.ctxTreeItemDelete, "ctxTreeItemDelete");
            this.ctxTreeItemDelete.Image = global::DORDANOR.Properties.Resources.cross_script;
            this.ctxTreeItemDelete.Name = "ctxTreeItemDelete";
            this.ctxTreeItemDelete.Click += new System.EventHandler(this.mItemDelete_Click);
            // 
            // ctxTreeItemSeparator3
            // 
            resources.ApplyResources(this.ctxTreeItemSeparator3, "ctxTreeItemSeparator3");
            this.ctxTreeItemSeparator3.Name = "ctxTreeItemSeparator3";
            // 
            // ctxTreeItemRename
            // 
            resources.ApplyResources(this.ctxTreeItemRename, "ctxTreeItemRename");
            this.ctxTreeItemRename.Name = "ctxTreeItemRename";
            this.ctxTreeItemRename.Click += new System.EventHandler(this.mItemRename_Click);
            // 
            // ctxTreeItemChapter
            // 
            resources.ApplyResources(this.ctxTreeItemChapter, "ctxTreeItemChapter");
            this.ctxTreeItemChapter.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctxTreeItemChapterCut,
            this.ctxTreeItemChapterCopy,
            this.toolStripSeparator1,
            this.ctxTreeItemChapterImportQA});
            this.ctxTreeItemChapter.Name = "ctxTreeItemChapter";
            // 
            // ctxTreeItemChapterCut
            // 
            resources.ApplyResources(this.ctxTreeItemChapterCut, "ctxTreeItemChapterCut");
            this.ctxTreeItemChapterCut.Image = global::DORDANOR.Properties.Resources.scissors;
            this.ctxTreeItemChapterCut.Name = "ctxTreeItemChapterCut";
            this.ctxTreeItemChapterCut.Click += new System.EventHandler(this.mItemChapterCut_Click);
            // 
            // ctxTreeItemChapterCopy
            // 
            resources.ApplyResources(this.ctxTreeItemChapterCopy, "ctxTreeItemChapterCopy");
            this.ctxTreeItemChapterCopy.Image = global::DORDANOR.Properties.Resources.documents_text;
            this.ctxTreeItemChapterCopy.Name = "ctxTreeItemChapterCopy";
            this.ctxTreeItemChapterCopy.Click += new System.EventHandler(this.mItemChapterCopy_Click);
            // 
            // toolStripSeparator1
            // 
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            // 
            // ctxTreeItemChapterImportQA
            // 
            resources.ApplyResources(this.ctxTreeItemChapterImportQA, "ctxTreeItemChapterImportQA");
            this.ctxTreeItemChapterImportQA.Image = global::DORDANOR.Properties.Resources.document_import;
            this.ctxTreeItemChapterImportQA.Name = "ctxTreeItemChapterImportQA";
            this.ctxTreeItemChapterImportQA.Click += new System.EventHandler(this.mItemChapterImportQA_Click);
            // 
            // ctxTreeItemSeparator4
            // 
            resources.ApplyResources(this.ctxTreeItemSeparator4, "ctxTreeItemSeparator4");
            this.ctxTreeItemSeparator4.Name = "ctxTreeItemSeparator4";
            // 
            // ctxTreeItemTemplate
            // 
            resources.ApplyResources(this.ctxTreeItemTemplate, "ctxTreeItemTemplate");
            this.ctxTreeItemTemplate.Image = global::DORDANOR.Properties.Resources.zone;
            this.ctxTreeItemTemplate.Name = "ctxTreeItemTemplate";
            this.ctxTreeItemTemplate.Click += new System.EventHandler(this.mItemTemplate_Click);
            // 
            // ctxTreeItemSeparator5
            // 
            resources.ApplyResources(this.ctxTreeItemSeparator5, "ctxTreeItemSeparator5");
            this.ctxTreeItemSeparator5.Name = "ctxTreeItemSeparator5";
            // 
            // ctxTreeItemVerbose
            // 
            resources.ApplyResources(this.ctxTreeItemVerbose, "ctxTreeItemVerbose");
            this.ctxTreeItemVerbose.Image = global::DORDANOR.Properties.Resources.information_white;
            this.ctxTreeItemVerbose.Name = "ctxTreeItemVerbose";
            this.ctxTreeItemVerbose.Click += new System.EventHandler(this.mItemVerbose_Click);
            // 
            // ctxTreeItemExercisesTypes
            // 
            resources.ApplyResources(this.ctxTreeItemExercisesTypes, "ctxTreeItemExercisesTypes");
            this.ctxTreeItemExercisesTypes.Image = global::DORDANOR.Properties.Resources.balance_unbalance;
            this.ctxTreeItemExercisesTypes.Name = "ctxTreeItemExercisesTypes";
            this.ctxTreeItemExercisesTypes.Click += new System.EventHandler(this.mItemExercisesTypes_Click);
            // 
            // ctxTreeItemForget
            // 
            resources.ApplyResources(this.ctxTreeItemForget, "ctxTreeItemForget");
            this.ctxTreeItemForget.Image = global::DORDANOR.Properties.Resources.lightning;
            this.ctxTreeItemForget.Name = "ctxTreeItemForget";
            this.ctxTreeItemForget.Click += new System.EventHandler(this.mItemForget_Click);
            // 
            // ctxTreeItemDismiss
            // 
            resources.ApplyResources(this.ctxTreeItemDismiss, "ctxTreeItemDismiss");
            this.ctxTreeItemDismiss.Image = global::DORDANOR.Properties.Resources.hand_point;
            this.ctxTreeItemDismiss.Name = "ctxTreeItemDismiss";
            this.ctxTreeItemDismiss.Click += new System.EventHandler(this.mItemDismiss_Click);
            // 
            // ctxTreeItemSeparator6
            // 
            resources.ApplyResources(this.ctxTreeItemSeparator6, "ctxTreeItemSeparator6");
            this.ctxTreeItemSeparator6.Name = "ctxTreeItemSeparator6";
            // 
            // ctxTreeItemGoto
            // 
            resources.ApplyResources(this.ctxTreeItemGoto, "ctxTreeItemGoto");
            this.ctxTreeItemGoto.Name = "ctxTreeItemGoto";
            this.ctxTreeItemGoto.Click += new System.EventHandler(this.mItemGoto_Click);
            // 
            // ctxSinsSearch
            // 
            resources.ApplyResources(this.ctxSinsSearch, "ctxSinsSearch");
            this.ctxSinsSearch.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctxSinsSearch2});
            this.ctxSinsSearch.Name = "ctxSinsSearch";
            // 
            // ctxSinsSearch2
            // 
            resources.ApplyResources(this.ctxSinsSearch2, "ctxSinsSearch2");
            this.ctxSinsSearch2.Image = global::DORDANOR.Properties.Resources.magnifier;
            this.ctxSinsSearch2.Name = "ctxSinsSearch2";
            this.ctxSinsSearch2.Click += new System.EventHandler(this.ctxSearchSins_Click);
            // 
            // ctxCourse
            // 
            resources.ApplyResources(this.ctxCourse, "ctxCourse");
            this.ctxCourse.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctxCourseTitle,
            this.ctxCourseProperties,
            this.ctxCourseInformation,
            this.toolStripSeparator8,
            this.ctxCourseTOC,
            this.ctxCourseRepsPanel});
            this.ctxCourse.Name = "contextMenuStrip1";
            this.ctxCourse.Opening += new System.ComponentModel.CancelEventHandler(this.ctxCourse_Opening);
            // 
            // ctxCourseTitle
            // 
            resources.ApplyResources(this.ctxCourseTitle, "ctxCourseTitle");
            this.ctxCourseTitle.BackColor = System.Drawing.Color.Navy;
            this.ctxCourseTitle.ForeColor = System.Drawing.Color.White;
            this.ctxCourseTitle.Name = "ctxCourseTitle";
            // 
            // ctxCourseProperties
            // 
            resources.ApplyResources(this.ctxCourseProperties, "ctxCourseProperties");
            this.ctxCourseProperties.Image = global::DORDANOR.Properties.Resources.property;
            this.ctxCourseProperties.Name = "ctxCourseProperties";
            this.ctxCourseProperties.Click += new System.EventHandler(this.mCourseProperties_Click);
            // 
            // ctxCourseInformation
            // 
            resources.ApplyResources(this.ctxCourseInformation, "ctxCourseInformation");
            this.ctxCourseInformation.Image = global::DORDANOR.Properties.Resources.information_white;
            this.ctxCourseInformation.Name = "ctxCourseInformation";
            this.ctxCourseInformation.Click += new System.EventHandler(this.ctxCourseInformation_Click);
            // 
            // toolStripSeparator8
            // 
            resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            // 
            // ctxCourseTOC
            // 
            resources.ApplyResources(this.ctxCourseTOC, "ctxCourseTOC");
            this.ctxCourseTOC.Image = global::DORDANOR.Properties.Resources.sitemap;
            this.ctxCourseTOC.Name = "ctxCourseTOC";
            this.ctxCourseTOC.Click += new System.EventHandler(this.mViewTOC_Click);
            // 
            // ctxCourseRepsPanel
            // 
            resources.ApplyResources(this.ctxCourseRepsPanel, "ctxCourseRepsPanel");
            this.ctxCourseRepsPanel.Image = global::DORDANOR.Properties.Resources.system_monitor;
            this.ctxCourseRepsPanel.Name = "ctxCourseRepsPanel";
            this.ctxCourseRepsPanel.Click += new System.EventHandler(this.mViewRepsPanel_Click);
            // 
            // panelRepsButtons
            // 
            resources.ApplyResources(this.panelRepsButtons, "panelRepsButtons");
            this.panelRepsButtons.BackColor = System.Drawing.Color.Transparent;
            this.panelRepsButtons.Controls.Add(this.bRepsPlayer);
            this.panelRepsButtons.Controls.Add(this.bRepsGraph);
            this.panelRepsButtons.Controls.Add(this.bRepsFaces);
            this.panelRepsButtons.Controls.Add(this.repsGraphName);
            this.panelRepsButtons.Name = "panelRepsButtons";
            // 
            // bRepsPlayer
            // 
            resources.ApplyResources(this.bRepsPlayer, "bRepsPlayer");
            this.bRepsPlayer.BackColor = System.Drawing.Color.Transparent;
            this.bRepsPlayer.BackgroundImage = global::DORDANOR.Properties.Resources.play;
            this.bRepsPlayer.FlatAppearance.BorderSize = 0;
            this.bRepsPlayer.ForeColor = System.Drawing.Color.Transparent;
            this.bRepsPlayer.Name = "bRepsPlayer";
            this.bRepsPlayer.TabStop = false;
            this.bRepsPlayer.UseVisualStyleBackColor = false;
            this.bRepsPlayer.Click += new System.EventHandler(this.bRepsPlayer_Click);
            // 
            // bRepsGraph
            // 
            resources.ApplyResources(this.bRepsGraph, "bRepsGraph");
            this.bRepsGraph.BackColor = System.Drawing.Color.Transparent;
            this.bRepsGraph.BackgroundImage = global::DORDANOR.Properties.Resources.chart;
            this.bRepsGraph.FlatAppearance.BorderSize = 0;
            this.bRepsGraph.ForeColor = System.Drawing.Color.Transparent;
            this.bRepsGraph.Name = "bRepsGraph";
            this.bRepsGraph.TabStop = false;
            this.bRepsGraph.UseVisualStyleBackColor = false;
            this.bRepsGraph.Click += new System.EventHandler(this.bRepsGraph_Click);
            // 
            // bRepsFaces
            // 
            resources.ApplyResources(this.bRepsFaces, "bRepsFaces");
            this.bRepsFaces.BackColor = System.Drawing.Color.Transparent;
            this.bRepsFaces.BackgroundImage = global::DORDANOR.Properties.Resources.system_monitor;
            this.bRepsFaces.FlatAppearance.BorderSize = 0;
            this.bRepsFaces.ForeColor = System.Drawing.Color.Transparent;
            this.bRepsFaces.Name = "bRepsFaces";
            this.bRepsFaces.TabStop = false;
            this.bRepsFaces.UseVisualStyleBackColor = false;
            this.bRepsFaces.Click += new System.EventHandler(this.bRepsFaces_Click);
            // 
            // repsGraphName
            // 
            resources.ApplyResources(this.repsGraphName, "repsGraphName");
            this.repsGraphName.BackColor = System.Drawing.Color.Transparent;
            this.repsGraphName.Name = "repsGraphName";
            // 
            // ctxExerciseConfiguration
            // 
            resources.ApplyResources(this.ctxExerciseConfiguration, "ctxExerciseConfiguration");
            this.ctxExerciseConfiguration.BackColor = System.Drawing.Color.Transparent;
            this.ctxExerciseConfiguration.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ctxConfigureExercise_Configure});
            this.ctxExerciseConfiguration.Name = "ctxExerciseConfiguration";
            // 
            // ctxConfigureExercise_Configure
            // 
            resources.ApplyResources(this.ctxConfigureExercise_Configure, "ctxConfigureExercise_Configure");
            this.ctxConfigureExercise_Configure.Image = global::DORDANOR.Properties.Resources.exercise_config;
            this.ctxConfigureExercise_Configure.Name = "ctxConfigureExercise_Configure";
            this.ctxConfigureExercise_Configure.Click += new System.EventHandler(this.ctxConfigureExercise_Configure_Click);
            // 
            // bNote
            // 
            resources.ApplyResources(this.bNote, "bNote");
            this.bNote.BackColor = System.Drawing.Color.Transparent;
            this.bNote.CheckboxMode = false;
            this.bNote.Checked = false;
            this.bNote.Image = global::DORDANOR.Properties.Resources.note_show_normal;
            this.bNote.imageCheckedHover = global::DORDANOR.Properties.Resources.note_show_hover;
            this.bNote.imageDisabled = global::DORDANOR.Properties.Resources.note_show_hover;
            this.bNote.imageDown = global::DORDANOR.Properties.Resources.note_show_hover;
            this.bNote.imageHover = global::DORDANOR.Properties.Resources.note_show_hover;
            this.bNote.imageNormal = global::DORDANOR.Properties.Resources.note_show_normal;
            this.bNote.Name = "bNote";
            this.bNote.TabStop = false;
            this.bNote.Click += new System.EventHandler(this.bNote_Click);
            // 
            // topPanel
            // 
            resources.ApplyResources(this.topPanel, "topPanel");
            this.topPanel.BackColor = System.Drawing.Color.Transparent;
            this.topPanel.Controls.Add(this.roundPlan);
            this.topPanel.Controls.Add(this.roundScheduler);
            this.topPanel.Controls.Add(this.roundGlossary);
            this.topPanel.Controls.Add(this.roundUser);
            this.topPanel.Controls.Add(this.roundEdit);
            this.topPanel.Controls.Add(this.roundTools);
            this.topPanel.Controls.Add(this.roundHelp);
            this.topPanel.Controls.Add(this.roundExit);
            this.topPanel.MaximumSize = new System.Drawing.Size(392, 56);
            this.topPanel.MinimumSize = new System.Drawing.Size(392, 56);
            this.topPanel.Name = "topPanel";
            // 
            // roundPlan
            // 
            resources.ApplyResources(this.roundPlan, "roundPlan");
            this.roundPlan.BackgroundImage = global::DORDANOR.Properties.Resources.zz_round_plan;
            this.roundPlan.CheckboxMode = false;
            this.roundPlan.Checked = false;
            this.roundPlan.Image = global::DORDANOR.Properties.Resources.zz_round_plan;
            this.roundPlan.imageCheckedHover = null;
            this.roundPlan.imageDisabled = global::DORDANOR.Properties.Resources.zz_round_plan_disabled;
            this.roundPlan.imageDown = global::DORDANOR.Properties.Resources.zz_round_plan_down;
            this.roundPlan.imageHover = global::DORDANOR.Properties.Resources.zz_round_plan_hover;
            this.roundPlan.imageNormal = global::DORDANOR.Properties.Resources.zz_round_plan;
            this.roundPlan.MaximumSize = new System.Drawing.Size(40, 40);
            this.roundPlan.MinimumSize = new System.Drawing.Size(40, 40);
            this.roundPlan.Name = "roundPlan";
            this.roundPlan.TabStop = false;
            this.roundPlan.Click += new System.EventHandler(this.mLearnStop_Click);
            // 
            // roundScheduler
            // 
            resources.ApplyResources(this.roundScheduler, "roundScheduler");
            this.roundScheduler.BackgroundImage = global::DORDANOR.Properties.Resources.zz_round_scheduler;
            this.roundScheduler.CheckboxMode = false;
            this.roundScheduler.Checked = false;
            this.roundScheduler.Image = global::DORDANOR.Properties.Resources.zz_round_scheduler;
            this.roundScheduler.imageCheckedHover = null;
            this.roundScheduler.imageDisabled = global::DORDANOR.Properties.Resources.zz_round_scheduler_disabled;
            this.roundScheduler.imageDown = global::DORDANOR.Properties.Resources.zz_round_scheduler_down;
            this.roundScheduler.imageHover = global::DORDANOR.Properties.Resources.zz_round_scheduler_hover;
            this.roundScheduler.imageNormal = global::DORDANOR.Properties.Resources.zz_round_scheduler;
            this.roundScheduler.MaximumSize = new System.Drawing.Size(40, 40);
            this.roundScheduler.MinimumSize = new System.Drawing.Size(40, 40);
            this.roundScheduler.Name = "roundScheduler";
            this.roundScheduler.TabStop = false;
            this.roundScheduler.Click += new System.EventHandler(this.mLearnCalendar_Click);
            // 
            // roundGlossary
            // 
            resources.ApplyResources(this.roundGlossary, "roundGlossary");
            this.roundGlossary.BackgroundImage = global::DORDANOR.Properties.Resources.zz_round_glossary;
            this.roundGlossary.CheckboxMode = false;
            this.roundGlossary.Checked = false;
            this.roundGlossary.Image = global::DORDANOR.Properties.Resources.zz_round_glossary;
            this.roundGlossary.imageCheckedHover = null;
            this.roundGlossary.imageDisabled = global::DORDANOR.Properties.Resources.zz_round_glossary_disabled;
            this.roundGlossary.imageDown = global::DORDANOR.Properties.Resources.zz_round_glossary_down;
            this.roundGlossary.imageHover = global::DORDANOR.Properties.Resources.zz_round_glossary_hover;
            this.roundGlossary.imageNormal = global::DORDANOR.Properties.Resources.zz_round_glossary;
            this.roundGlossary.MaximumSize = new System.Drawing.Size(40, 40);
            this.roundGlossary.MinimumSize = new System.Drawing.Size(40, 40);
            this.roundGlossary.Name = "roundGlossary";
            this.roundGlossary.TabStop = false;
            this.roundGlossary.Click += new System.EventHandler(this.mToolsGlossary_Click);
            // 
            // roundUser
            // 
            resources.ApplyResources(this.roundUser, "roundUser");
            this.roundUser.BackgroundImage = global::DORDANOR.Properties.Resources.zz_round_user;
            this.roundUser.CheckboxMode = false;
            this.roundUser.Checked = false;
            this.roundUser.Image = global::DORDANOR.Properties.Resources.zz_round_user;
            this.roundUser.imageCheckedHover = null;
            this.roundUser.imageDisabled = global::DORDANOR.Properties.Resources.zz_round_user_disabled;
            this.roundUser.imageDown = global::DORDANOR.Properties.Resources.zz_round_user_down;
            this.roundUser.imageHover = global::DORDANOR.Properties.Resources.zz_round_user_hover;
            this.roundUser.imageNormal = global::DORDANOR.Properties.Resources.zz_round_user;
            this.roundUser.MaximumSize = new System.Drawing.Size(40, 40);
            this.roundUser.MinimumSize = new System.Drawing.Size(40, 40);
            this.roundUser.Name = "roundUser";
            this.roundUser.TabStop = false;
            this.roundUser.Click += new System.EventHandler(this.mUserSwitch_Click);
            // 
            // roundEdit
            // 
            resources.ApplyResources(this.roundEdit, "roundEdit");
            this.roundEdit.BackgroundImage = global::DORDANOR.Properties.Resources.zz_round_edit;
            this.roundEdit.CheckboxMode = true;
            this.roundEdit.Checked = false;
            this.roundEdit.Image = global::DORDANOR.Properties.Resources.zz_round_edit;
            this.roundEdit.imageCheckedHover = global::DORDANOR.Properties.Resources.zz_round_edit_down_hover;
            this.roundEdit.imageDisabled = global::DORDANOR.Properties.Resources.zz_round_edit_disabled;
            this.roundEdit.imageDown = global::DORDANOR.Properties.Resources.zz_round_edit_down;
            this.roundEdit.imageHover = global::DORDANOR.Properties.Resources.zz_round_edit_hover;
            this.roundEdit.imageNormal = global::DORDANOR.Properties.Resources.zz_round_edit;
            this.roundEdit.MaximumSize = new System.Drawing.Size(40, 40);
            this.roundEdit.MinimumSize = new System.Drawing.Size(40, 40);
            this.roundEdit.Name = "roundEdit";
            this.roundEdit.TabStop = false;
            this.roundEdit.Click += new System.EventHandler(this.mViewEditMode_Click);
            // 
            // roundTools
            // 
            resources.ApplyResources(this.roundTools, "roundTools");
            this.roundTools.BackgroundImage = global::DORDANOR.Properties.Resources.zz_round_tools;
            this.roundTools.CheckboxMode = false;
            this.roundTools.Checked = false;
            this.roundTools.Image = global::DORDANOR.Properties.Resources.zz_round_tools;
            this.roundTools.imageCheckedHover = null;
            this.roundTools.imageDisabled = global::DORDANOR.Properties.Resources.zz_round_tools_disabled;
            this.roundTools.imageDown = global::DORDANOR.Properties.Resources.zz_round_tools_down;
            this.roundTools.imageHover = global::DORDANOR.Properties.Resources.zz_round_tools_hover;
            this.roundTools.imageNormal = global::DORDANOR.Properties.Resources.zz_round_tools;
            this.roundTools.MaximumSize = new System.Drawing.Size(40, 40);
            this.roundTools.MinimumSize = new System.Drawing.Size(40, 40);
            this.roundTools.Name = "roundTools";
            this.roundTools.TabStop = false;
            this.roundTools.Click += new System.EventHandler(this.mToolsOptions_Click);
            // 
            // roundHelp
            // 
            resources.ApplyResources(this.roundHelp, "roundHelp");
            this.roundHelp.BackgroundImage = global::DORDANOR.Properties.Resources.zz_round_help;
            this.roundHelp.CheckboxMode = false;
            this.roundHelp.Checked = false;
            this.roundHelp.Image = global::DORDANOR.Properties.Resources.zz_round_help;
            this.roundHelp.imageCheckedHover = null;
            this.roundHelp.imageDisabled = global::DORDANOR.Properties.Resources.zz_round_help_disabled;
            this.roundHelp.imageDown = global::DORDANOR.Properties.Resources.zz_round_help_down;
            this.roundHelp.imageHover = global::DORDANOR.Properties.Resources.zz_round_help_hover;
            this.roundHelp.imageNormal = global::DORDANOR.Properties.Resources.zz_round_help;
            this.roundHelp.MaximumSize = new System.Drawing.Size(40, 40);
            this.roundHelp.MinimumSize = new System.Drawing.Size(40, 40);
            this.roundHelp.Name = "roundHelp";
            this.roundHelp.TabStop = false;
            this.roundHelp.Click += new System.EventHandler(this.mHelpTopics_Click);
            // 
            // roundExit
            // 
            resources.ApplyResources(this.roundExit, "roundExit");
            this.roundExit.BackColor = System.Drawing.Color.Transparent;
            this.roundExit.BackgroundImage = global::DORDANOR.Properties.Resources.zz_round_exit;
            this.roundExit.CheckboxMode = false;
            this.roundExit.Checked = false;
            this.roundExit.Image = global::DORDANOR.Properties.Resources.zz_round_exit;
            this.roundExit.imageCheckedHover = null;
            this.roundExit.imageDisabled = global::DORDANOR.Properties.Resources.zz_round_exit_disabled;
            this.roundExit.imageDown = global::DORDANOR.Properties.Resources.zz_round_exit_down;
            this.roundExit.imageHover = global::DORDANOR.Properties.Resources.zz_round_exit_hover;
            this.roundExit.imageNormal = global::DORDANOR.Properties.Resources.zz_round_exit;
            this.roundExit.MaximumSize = new System.Drawing.Size(40, 40);
            this.roundExit.MinimumSize = new System.Drawing.Size(40, 40);
            this.roundExit.Name = "roundExit";
            this.roundExit.TabStop = false;
            this.roundExit.Click += new System.EventHandler(this.mLearnExit_Click);
            // 
            // searchPanel
            // 
            resources.ApplyResources(this.searchPanel, "searchPanel");
            this.searchPanel.BackColor = System.Drawing.Color.Transparent;
            this.searchPanel.Controls.Add(this.roundSearchBox);
            this.searchPanel.Controls.Add(this.roundSearchFront);
            this.searchPanel.Controls.Add(this.roundPhrases);
            this.searchPanel.Controls.Add(this.roundSearch);
            this.searchPanel.MaximumSize = new System.Drawing.Size(240, 56);
            this.searchPanel.MinimumSize = new System.Drawing.Size(240, 56);
            this.searchPanel.Name = "searchPanel";
            // 
            // roundSearchBox
            // 
            resources.ApplyResources(this.roundSearchBox, "roundSearchBox");
            this.roundSearchBox.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(174)))), ((int)(((byte)(174)))), ((int)(((byte)(185)))));
            this.roundSearchBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.roundSearchBox.Name = "roundSearchBox";
            this.roundSearchBox.Click += new System.EventHandler(this.roundSearchBox_Click);
            this.roundSearchBox.KeyUp += new System.Windows.Forms.KeyEventHandler(this.TextBox_KeyUp);
            // 
            // roundSearchFront
            // 
            resources.ApplyResources(this.roundSearchFront, "roundSearchFront");
            this.roundSearchFront.BackgroundImage = global::DORDANOR.Properties.Resources.zz_round_search_front;
            this.roundSearchFront.Image = global::DORDANOR.Properties.Resources.zz_round_search_front;
            this.roundSearchFront.MaximumSize = new System.Drawing.Size(131, 40);
            this.roundSearchFront.MinimumSize = new System.Drawing.Size(131, 40);
            this.roundSearchFront.Name = "roundSearchFront";
            this.roundSearchFront.TabStop = false;
            // 
            // roundPhrases
            // 
            resources.ApplyResources(this.roundPhrases, "roundPhrases");
            this.roundPhrases.BackgroundImage = global::DORDANOR.Properties.Resources.zz_round_phrases;
            this.roundPhrases.CheckboxMode = true;
            this.roundPhrases.Checked = false;
            this.roundPhrases.Image = global::DORDANOR.Properties.Resources.zz_round_phrases;
            this.roundPhrases.imageCheckedHover = global::DORDANOR.Properties.Resources.zz_round_phrases_down;
            this.roundPhrases.imageDisabled = global::DORDANOR.Properties.Resources.zz_round_phrases_disabled;
            this.roundPhrases.imageDown = global::DORDANOR.Properties.Resources.zz_round_phrases_down;
            this.roundPhrases.imageHover = global::DORDANOR.Properties.Resources.zz_round_phrases_hover;
            this.roundPhrases.imageNormal = global::DORDANOR.Properties.Resources.zz_round_phrases;
            this.roundPhrases.MaximumSize = new System.Drawing.Size(40, 40);
            this.roundPhrases.MinimumSize = new System.Drawing.Size(40, 40);
            this.roundPhrases.Name = "roundPhrases";
            this.roundPhrases.TabStop = false;
            this.roundPhrases.Click += new System.EventHandler(this.roundPhrases_Click);
            // 
            // roundSearch
            // 
            resources.ApplyResources(this.roundSearch, "roundSearch");
            this.roundSearch.BackgroundImage = global::DORDANOR.Properties.Resources.zz_round_search;
            this.roundSearch.CheckboxMode = false;
            this.roundSearch.Checked = false;
            this.roundSearch.Image = global::DORDANOR.Properties.Resources.zz_round_search;
            this.roundSearch.imageCheckedHover = null;
            this.roundSearch.imageDisabled = global::DORDANOR.Properties.Resources.zz_round_search_disabled;
            this.roundSearch.imageDown = global::DORDANOR.Properties.Resources.zz_round_search_down;
            this.roundSearch.imageHover = global::DORDANOR.Properties.Resources.zz_round_search_hover;
            this.roundSearch.imageNormal = global::DORDANOR.Properties.Resources.zz_round_search;
            this.roundSearch.MaximumSize = new System.Drawing.Size(44, 40);
            this.roundSearch.MinimumSize = new System.Drawing.Size(44, 40);
            this.roundSearch.Name = "roundSearch";
            this.roundSearch.TabStop = false;
            this.roundSearch.Click += new System.EventHandler(this.roundSearch_Click);
            // 
            // filterChange
            // 
            resources.ApplyResources(this.filterChange, "filterChange");
            this.filterChange.BackColor = System.Drawing.Color.Transparent;
            this.filterChange.CheckboxMode = false;
            this.filterChange.Checked = false;
            this.filterChange.Image = global::DORDANOR.Properties.Resources.select_topic;
            this.filterChange.imageCheckedHover = global::DORDANOR.Properties.Resources.select_topic;
            this.filterChange.imageDisabled = global::DORDANOR.Properties.Resources.select_topic;
            this.filterChange.imageDown = global::DORDANOR.Properties.Resources.select_topic;
            this.filterChange.imageHover = global::DORDANOR.Properties.Resources.select_topic;
            this.filterChange.imageNormal = global::DORDANOR.Properties.Resources.select_topic;
            this.filterChange.Name = "filterChange";
            this.filterChange.TabStop = false;
            this.filterChange.Click += new System.EventHandler(this.filterChange_Click);
            // 
            // treePlan
            // 
            resources.ApplyResources(this.treePlan, "treePlan");
            this.treePlan.ContextMenuStrip = this.ctxCourse;
            this.treePlan.data = null;
            this.treePlan.ImageList = this.imageList1;
            this.treePlan.InactiveColor = System.Drawing.Color.Silver;
            this.treePlan.Name = "treePlan";
            // 
            // repsGraph
            // 
            resources.ApplyResources(this.repsGraph, "repsGraph");
            this.repsGraph.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
            this.repsGraph.ContextMenuStrip = this.ctxCourse;
            this.repsGraph.data = null;
            this.repsGraph.GraphMode = DORDANOR.forms.controls.RepsGraph.MODE.FACES;
            this.repsGraph.Name = "repsGraph";
            this.repsGraph.Player = null;
            // 
            // treeCourse
            // 
            resources.ApplyResources(this.treeCourse, "treeCourse");
            this.treeCourse.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(250)))), ((int)(((byte)(250)))), ((int)(((byte)(250)))));
            this.treeCourse.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treeCourse.ContextMenuStrip = this.ctxTreeItem;
            this.treeCourse.data = null;
            this.treeCourse.DismissedColor = System.Drawing.Color.DarkRed;
            this.treeCourse.DrillColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
            this.treeCourse.FilteredColor = System.Drawing.Color.DarkGoldenrod;
            this.treeCourse.HideSelection = false;
            this.treeCourse.ImageList = this.imageList1;
            this.treeCourse.Name = "treeCourse";
            this.treeCourse.Nodes.AddRange(new System.Windows.Forms.TreeNode[] {
            ((System.Windows.Forms.TreeNode)(resources.GetObject("treeCourse.Nodes")))});
            this.treeCourse.readOnly = false;
            this.treeCourse.TaughtColor = System.Drawing.Color.Silver;
            // 
            // MainForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelRepsButtons);
            this.Controls.Add(this.ToolboxPanel);
            this.Controls.Add(this.web);
            this.Controls.Add(this.bNote);
            this.Controls.Add(this.searchPanel);
            this.Controls.Add(this.filterChange);
            this.Controls.Add(this.topPanel);
            this.Controls.Add(this.treeCourse);
            this.Controls.Add(this.menuStrip);
            this.Controls.Add(this.treePlan);
            this.Controls.Add(this.repsGraph);
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuStrip;
            this.Name = "MainForm";
            this.ResizeBegin += new System.EventHandler(this.MainForm_ResizeBegin);
            this.MouseClick += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseClick);
            this.SizeChanged += new System.EventHandler(this.MainForm_SizeChanged);
            this.Shown += new System.EventHandler(this.MainForm_Shown);
            this.DoubleClick += new System.EventHandler(this.mViewFullScreen_Click);
            this.Activated += new System.EventHandler(this.MainForm_Activated);
            this.Move += new System.EventHandler(this.MainForm_Move);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.MainForm_MouseMove);
            this.ResizeEnd += new System.EventHandler(this.MainForm_ResizeEnd);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.web)).EndInit();
            this.ctxComponent.ResumeLayout(false);
            this.ctxItemEdit.ResumeLayout(false);
            this.ToolboxPanel.ResumeLayout(false);
            this.ToolboxPanel.PerformLayout();
            this.toolStripInsert.ResumeLayout(false);
            this.toolStripInsert.PerformLayout();
            this.toolStripEdit.ResumeLayout(false);
            this.toolStripEdit.PerformLayout();
            this.ctxTreeItem.ResumeLayout(false);
            this.ctxSinsSearch.ResumeLayout(false);
            this.ctxCourse.ResumeLayout(false);
            this.panelRepsButtons.ResumeLayout(false);
            this.panelRepsButtons.PerformLayout();
            this.ctxExerciseConfiguration.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.bNote)).EndInit();
            this.topPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.roundPlan)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.roundScheduler)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.roundGlossary)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.roundUser)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.roundEdit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.roundTools)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.roundHelp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.roundExit)).EndInit();
            this.searchPanel.ResumeLayout(false);
            this.searchPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.roundSearchFront)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.roundPhrases)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.roundSearch)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.filterChange)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem mLearn;
        private System.Windows.Forms.ToolStripMenuItem mLearnStart;
        private System.Windows.Forms.ToolStripMenuItem mLearnStop;
        private System.Windows.Forms.ToolStripSeparator mLearnSeparator1;
        private System.Windows.Forms.ToolStripMenuItem mLearnStatistics;
        private System.Windows.Forms.ToolStripMenuItem mLearnCalendar;
        private System.Windows.Forms.ToolStripMenuItem mLearnPendingQueue;
        private System.Windows.Forms.ToolStripSeparator mLearnSeparator2;
        private System.Windows.Forms.ToolStripMenuItem mLearnLearningData;
        private System.Windows.Forms.ToolStripMenuItem mLearnSave;
        private System.Windows.Forms.ToolStripMenuItem mLearnLoad;
        private System.Windows.Forms.ToolStripSeparator mLearnSeparator3;
        private System.Windows.Forms.ToolStripMenuItem mLearnExit;
        private System.Windows.Forms.ToolStripMenuItem mCourse;
        private System.Windows.Forms.ToolStripMenuItem mCourseSubscribe;
        private System.Windows.Forms.ToolStripMenuItem mCourseUnsubscribe;
        private System.Windows.Forms.ToolStripSeparator mCourseSeparator1;
        private System.Windows.Forms.ToolStripMenuItem mCourseActivate;
        private System.Windows.Forms.ToolStripMenuItem mCourseDeactivate;
        private System.Windows.Forms.ToolStripSeparator mCourseSeparator2;
        private System.Windows.Forms.ToolStripMenuItem mCourseReset;
        private System.Windows.Forms.ToolStripMenuItem mCourseRepair;
        private System.Windows.Forms.ToolStripMenuItem mCourseResetOptRec;
        private System.Windows.Forms.ToolStripMenuItem mCourseCheckAndRepair;
        private System.Windows.Forms.ToolStripMenuItem mCourseDelete;
        private System.Windows.Forms.ToolStripSeparator mCourseSeparator3;
        private System.Windows.Forms.ToolStripMenuItem mCourseSettings;
        private System.Windows.Forms.ToolStripMenuItem mCourseProperties;
        private System.Windows.Forms.ToolStripMenuItem mCourseInformation;
        private System.Windows.Forms.ToolStripSeparator mCourseSeparator4;
        private System.Windows.Forms.ToolStripMenuItem mCourseImport;
        private System.Windows.Forms.ToolStripMenuItem mCourseExport;
        private System.Windows.Forms.ToolStripMenuItem mItem;
        private System.Windows.Forms.ToolStripMenuItem mItemCopyMenu;
        private System.Windows.Forms.ToolStripMenuItem mItemCut;
        private System.Windows.Forms.ToolStripMenuItem mItemCopy;
        private System.Windows.Forms.ToolStripMenuItem mItemPaste;
        private System.Windows.Forms.ToolStripMenuItem mItemClone;
        private System.Windows.Forms.ToolStripMenuItem mItemDelete;
        private System.Windows.Forms.ToolStripMenuItem mItemAdd;
        private System.Windows.Forms.ToolStripMenuItem mItemInsert;
        private System.Windows.Forms.ToolStripMenuItem mItemChapterMenu;
        private System.Windows.Forms.ToolStripMenuItem mItemChapterCut;
        private System.Windows.Forms.ToolStripMenuItem mItemChapterCopy;
        private System.Windows.Forms.ToolStripSeparator mItemChapterSeparator1;
        private System.Windows.Forms.ToolStripMenuItem mItemChapterImportQA;
        private System.Windows.Forms.ToolStripSeparator mItemSeparator2;
        private System.Windows.Forms.ToolStripMenuItem mItemAreaPrev;
        private System.Windows.Forms.ToolStripMenuItem mItemAreaNext;
        private System.Windows.Forms.ToolStripMenuItem mItemRename;
        private System.Windows.Forms.ToolStripSeparator mItemSeparator3;
        private System.Windows.Forms.ToolStripMenuItem mItemTemplate;
        private System.Windows.Forms.ToolStripMenuItem mItemBugTracker;
        private System.Windows.Forms.ToolStripMenuItem mItemMedia;
        private System.Windows.Forms.ToolStripMenuItem mItemNote;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem mItemVerbose;
        private System.Windows.Forms.ToolStripMenuItem mItemExercisesTypes;
        private System.Windows.Forms.ToolStripMenuItem mItemForget;
        private System.Windows.Forms.ToolStripMenuItem mItemDismiss;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem mItemNavigationMenu;
        private System.Windows.Forms.ToolStripMenuItem mItemFind;
        private System.Windows.Forms.ToolStripMenuItem mItemFindPrev;
        private System.Windows.Forms.ToolStripMenuItem mItemFindNext;
        private System.Windows.Forms.ToolStripMenuItem mItemFindList;
        private System.Windows.Forms.ToolStripSeparator mItemSeparator5;
        private System.Windows.Forms.ToolStripMenuItem mItemGoPrev;
        private System.Windows.Forms.ToolStripMenuItem mItemGoNext;
        private System.Windows.Forms.ToolStripMenuItem mItemGoto;
        private System.Windows.Forms.ToolStripMenuItem mView;
        private System.Windows.Forms.ToolStripMenuItem mViewTOC;
        private System.Windows.Forms.ToolStripMenuItem mViewRepsPanel;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem mViewFullScreen;
        private System.Windows.Forms.ToolStripMenuItem mViewEditMode;
        private System.Windows.Forms.ToolStripMenuItem mTools;
        private System.Windows.Forms.ToolStripMenuItem mToolsGlossary;
        private System.Windows.Forms.ToolStripSeparator mToolSeparator1;
        private System.Windows.Forms.ToolStripMenuItem mToolsOptions;
        private System.Windows.Forms.ToolStripMenuItem mToolsBackup;
        private System.Windows.Forms.ToolStripMenuItem mToolsUpgrade;
        private System.Windows.Forms.ToolStripSeparator mToolSeparator2;
        private System.Windows.Forms.ToolStripMenuItem mToolsShowSource;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem mToolsSynchronization;
        private System.Windows.Forms.ToolStripMenuItem mToolsSynchronizationStart;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripMenuItem mToolsSynchronizationConfiguration;
        private System.Windows.Forms.ToolStripMenuItem resetStateToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mUser;
        private System.Windows.Forms.ToolStripMenuItem mUserSwitch;
        private System.Windows.Forms.ToolStripSeparator mUserSeparator1;
        private System.Windows.Forms.ToolStripMenuItem mUserCreate;
        private System.Windows.Forms.ToolStripMenuItem mUserChangeDetails;
        private System.Windows.Forms.ToolStripMenuItem mUserChangePwd;
        private System.Windows.Forms.ToolStripSeparator mUserSeparator2;
        private System.Windows.Forms.ToolStripMenuItem mUserRemove;
        private System.Windows.Forms.ToolStripMenuItem mHelp;
        private System.Windows.Forms.ToolStripMenuItem mHelpTopics;
        private System.Windows.Forms.ToolStripMenuItem mHelpReportProblem;
        private System.Windows.Forms.ToolStripMenuItem mHelpChangesHistory;
        private System.Windows.Forms.ToolStripSeparator mHelpSeparator1;
        private System.Windows.Forms.ToolStripMenuItem mHelpAbout;
        private System.Windows.Forms.ToolStripMenuItem mWindowFullScreen;
        private System.Windows.Forms.ToolStripMenuItem mWindowMinimize;
        private System.Windows.Forms.ImageList imageList1;
        private AxSHDocVw.AxWebBrowser web;
        private System.Windows.Forms.ContextMenuStrip ctxComponent;
        private System.Windows.Forms.ToolStripMenuItem ctxCompTitle;
        private System.Windows.Forms.ToolStripMenuItem ctxCompName;
        private System.Windows.Forms.ToolStripSeparator ctxCompSeparator1;
        private System.Windows.Forms.ToolStripMenuItem ctxCompEdit;
        private System.Windows.Forms.ContextMenuStrip ctxItemEdit;
        private System.Windows.Forms.ToolStripMenuItem ctxItemEditTitle2;
        private System.Windows.Forms.ToolStripMenuItem ctxItemEditQuestion;
        private System.Windows.Forms.ToolStripMenuItem ctxItemEditAnswer;
        private System.Windows.Forms.ToolStripMenuItem ctxItemEditCommand;
        private System.Windows.Forms.ToolStripMenuItem ctxItemEditChapter;
        private System.Windows.Forms.ToolStripMenuItem ctxItemEditLesson;
        private System.Windows.Forms.ToolStripMenuItem ctxItemEditTitle;
        private System.Windows.Forms.ToolStripMenuItem ctxItemEditMediaQ;
        private System.Windows.Forms.ToolStripMenuItem ctxItemEditMediaA;
        private System.Windows.Forms.Panel ToolboxPanel;
        private System.Windows.Forms.ToolStrip toolStripInsert;
        private System.Windows.Forms.ToolStripButton sEditBold;
        private System.Windows.Forms.ToolStripButton sEditItalic;
        private System.Windows.Forms.ToolStripButton sEditUnderline;
        private System.Windows.Forms.ToolStripButton sEditStrikeThrough;
        private System.Windows.Forms.ToolStripButton sEditSuperscript;
        private System.Windows.Forms.ToolStripButton sEditSubscript;
        private System.Windows.Forms.ToolStripButton sEditRemoveFormat;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripButton sInsertOrderedList;
        private System.Windows.Forms.ToolStripButton sInsertUnorderedList;
        private System.Windows.Forms.ToolStripButton sInsertTable;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripButton sInsertGfx;
        private System.Windows.Forms.ToolStripButton sInsertSfx;
        private System.Windows.Forms.ToolStripButton sInsertSpellpad;
        private System.Windows.Forms.ToolStripButton sInsertSingleSelect;
        private System.Windows.Forms.ToolStripButton sInsertMultiSelect;
        private System.Windows.Forms.ToolStripButton sInsertDropList;
        private System.Windows.Forms.ToolStripButton sInsertTrueFalse;
        private System.Windows.Forms.ToolStripButton sInsertTranslation;
        private System.Windows.Forms.ToolStrip toolStripEdit;
        private System.Windows.Forms.ToolStripButton sItemTemplate;
        private System.Windows.Forms.ToolStripSeparator sItemSeparator1;
        private System.Windows.Forms.ToolStripButton sItemAdd;
        private System.Windows.Forms.ToolStripButton sItemInsert;
        private System.Windows.Forms.ToolStripSeparator sItemSeparator2;
        private System.Windows.Forms.ToolStripButton sItemCut;
        private System.Windows.Forms.ToolStripButton sItemCopy;
        private System.Windows.Forms.ToolStripButton sItemPaste;
        private System.Windows.Forms.ToolStripButton sItemDelete;
        private System.Windows.Forms.ToolStripSeparator sItemSeparator3;
        private System.Windows.Forms.ToolStripButton sMedia;
        private System.Windows.Forms.ToolStripButton sItemQMedia;
        private System.Windows.Forms.ToolStripButton sItemAMedia;
        private System.Windows.Forms.ToolStripSeparator sItemSeparator4;
        private System.Windows.Forms.ToolStripButton sCourseProperties;
        private System.Windows.Forms.ContextMenuStrip ctxTreeItem;
        private System.Windows.Forms.ToolStripMenuItem ctxTreeItemTitle;
        private System.Windows.Forms.ToolStripMenuItem ctxTreeItemAdd;
        private System.Windows.Forms.ToolStripMenuItem ctxTreeItemInsert;
        private System.Windows.Forms.ToolStripMenuItem ctxTreeItemCopyMenu;
        private System.Windows.Forms.ToolStripMenuItem ctxTreeItemCut;
        private System.Windows.Forms.ToolStripMenuItem ctxTreeItemCopy;
        private System.Windows.Forms.ToolStripMenuItem ctxTreeItemPaste;
        private System.Windows.Forms.ToolStripMenuItem ctxTreeItemClone;
        private System.Windows.Forms.ToolStripSeparator ctxTreeItemSeparator1;
        private System.Windows.Forms.ToolStripMenuItem ctxTreeItemDelete;
        private System.Windows.Forms.ToolStripSeparator ctxTreeItemSeparator3;
        private System.Windows.Forms.ToolStripMenuItem ctxTreeItemRename;
        private System.Windows.Forms.ToolStripMenuItem ctxTreeItemChapter;
        private System.Windows.Forms.ToolStripMenuItem ctxTreeItemChapterCut;
        private System.Windows.Forms.ToolStripMenuItem ctxTreeItemChapterCopy;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem ctxTreeItemChapterImportQA;
        private System.Windows.Forms.ToolStripSeparator ctxTreeItemSeparator4;
        private System.Windows.Forms.ToolStripMenuItem ctxTreeItemTemplate;
        private System.Windows.Forms.ToolStripSeparator ctxTreeItemSeparator5;
        private System.Windows.Forms.ToolStripMenuItem ctxTreeItemVerbose;
        private System.Windows.Forms.ToolStripMenuItem ctxTreeItemExercisesTypes;
        private System.Windows.Forms.ToolStripMenuItem ctxTreeItemForget;
        private System.Windows.Forms.ToolStripMenuItem ctxTreeItemDismiss;
        private System.Windows.Forms.ToolStripSeparator ctxTreeItemSeparator6;
        private System.Windows.Forms.ToolStripMenuItem ctxTreeItemGoto;
        private System.Windows.Forms.ContextMenuStrip ctxSinsSearch;
        private System.Windows.Forms.ToolStripMenuItem ctxSinsSearch2;
        private System.Windows.Forms.ContextMenuStrip ctxCourse;
        private System.Windows.Forms.ToolStripMenuItem ctxCourseTitle;
        private System.Windows.Forms.ToolStripMenuItem ctxCourseProperties;
        private System.Windows.Forms.ToolStripMenuItem ctxCourseInformation;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem ctxCourseTOC;
        private System.Windows.Forms.ToolStripMenuItem ctxCourseRepsPanel;
        private System.Windows.Forms.Panel panelRepsButtons;
        private System.Windows.Forms.Button bRepsPlayer;
        private System.Windows.Forms.Button bRepsGraph;
        private System.Windows.Forms.Button bRepsFaces;
        private System.Windows.Forms.Label repsGraphName;
        private System.Windows.Forms.ContextMenuStrip ctxExerciseConfiguration;
        private System.Windows.Forms.ToolStripMenuItem ctxConfigureExercise_Configure;
        private DORDANOR.forms.controls.RoundButton bNote;
        private DORDANOR.forms.controls.ConstPanel topPanel;
        private DORDANOR.forms.controls.RoundButton roundPlan;
        private DORDANOR.forms.controls.RoundButton roundScheduler;
        private DORDANOR.forms.controls.RoundButton roundGlossary;
        private DORDANOR.forms.controls.RoundButton roundUser;
        private DORDANOR.forms.controls.RoundButton roundEdit;
        private DORDANOR.forms.controls.RoundButton roundTools;
        private DORDANOR.forms.controls.RoundButton roundHelp;
        private DORDANOR.forms.controls.RoundButton roundExit;
        private DORDANOR.forms.controls.ConstPanel searchPanel;
        private System.Windows.Forms.TextBox roundSearchBox;
        private DORDANOR.forms.controls.ConstPictureBox roundSearchFront;
        private DORDANOR.forms.controls.RoundButton roundPhrases;
        private DORDANOR.forms.controls.RoundButton roundSearch;
        private DORDANOR.forms.controls.RoundButton filterChange;
        private DORDANOR.data.learn.LearningPlan treePlan;
        private DORDANOR.forms.controls.RepsGraph repsGraph;
        private DORDANOR.data.course.TreeCourseLearn treeCourse;
    }
}
