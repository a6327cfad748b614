/*
 * Drives the static Player through its two display modes, a control docked in a host panel and a
 * floating form, and through course pages and the main window that start it. The constructor
 * writes a WAV and an MP3 into a temporary folder and subscribes to Player.OnPlayStarted, so every
 * test can check which files started and in what order. Dispose unsubscribes, stops playback and
 * deletes the folder. Because Player keeps static state, each test calls Player.Init itself, and
 * the uninitialised case runs in a separate application domain.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using DORDANOR.controllers;
using DORDANOR.data;
using DORDANOR.data.course;
using DORDANOR.data.course.items;
using DORDANOR.data.database;
using DORDANOR.data.files;
using DORDANOR.data.learn;
using DORDANOR.data.learn.plan.interfaces;
using DORDANOR.data.registry;
using DORDANOR.forms;
using DORDANOR.forms.player;
using DORDANOR.forms.speech;
using DORDANOR.visualize;
using Xunit;

namespace DORDANOR.Tests
{
    public class PlayerTests : IDisposable
    {
        /// <summary>
        /// Speech host whose panel is where the docked player control is placed; it records the
        /// files sent for analysis instead of opening a dialog.
        /// </summary>
        class Host : ISpeechHost
        {
            public readonly Panel owner = new Panel();
            public readonly List<string> analysed = new List<string>();
            public Control OwnerCtrl { get { return owner; } }
            public bool IsSpeechAnalyserAvailable() { return true; }
            public void AnalyseSpeech(string file) { analysed.Add(file); }
        }

        readonly string dir = Path.Combine(Path.GetTempPath(), "DORDANOR.Tests." + Guid.NewGuid());
        readonly string wav, mp3;
        readonly Host host = new Host();
        readonly List<string> started = new List<string>();

        public PlayerTests()
        {
            Directory.CreateDirectory(dir);
            Reg.personal = new UserOptionsFile();
            // A new options object with the WMP player type, so the type checks below expect
            // PlayerCtrlWMP and PlayerFormWMP whatever earlier tests left in Reg.personal.
            Reg.personal.mediaPlayer = PLAYER_TYPE.WMP;
            // one second of 16 kHz 16-bit mono silence
            wav = Path.Combine(dir, "page.wav");
            using (BinaryWriter w = new BinaryWriter(File.Create(wav)))
            {
                // A standard RIFF/WAVE PCM header: RIFF size is 36 header bytes plus 32000 data
                // bytes; format 1 (PCM), one channel, 16000 Hz, 32000 bytes per second, 2-byte
                // blocks of 16 bits; then a data chunk of 32000 zero bytes, which is one second.
                w.Write("RIFF".ToCharArray()); w.Write(36 + 32000); w.Write("WAVEfmt ".ToCharArray());
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(16000); w.Write(32000); w.Write((short)2); w.Write((short)16);
                w.Write("data".ToCharArray()); w.Write(32000); w.Write(new byte[32000]);
            }
            // 100 frames of MPEG 1 layer III, 44.1 kHz: 2.612 s
            mp3 = Path.Combine(dir, "glossary.mp3");
            List<byte> b = new List<byte>();
            for (int i = 0; i < 100; i++) MP3HeaderTests.Frame(b, 0xFB, 0x90, 417);
            File.WriteAllBytes(mp3, b.ToArray());
            Player.OnPlayStarted += Started;
        }

        public void Dispose()
        {
            Player.OnPlayStarted -= Started;
            Player.Stop();
            Directory.Delete(dir, true);
        }

        void Started(string file) { started.Add(file); }

        /// <summary>
        /// Waits by running the message loop rather than sleeping outright, so timers and controls
        /// on this UI thread keep working while time passes.
        /// </summary>
        static void Pump(int ms)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < ms) { Application.DoEvents(); Thread.Sleep(10); }
        }

        static Button Find(Control player, string name)
        {
            // Searches nested child controls; indexing [0] throws when no control has that name,
            // which fails the test.
            return (Button)player.Controls.Find(name, true)[0];
        }

        [Fact]
        public void PageSoundStartsControlThenFloatingForm()
        {
            List<Player.MODE> modes = new List<Player.MODE>();
            // Subscribed before Init, so the single FORM entry asserted later shows that Init and
            // PlayHidden raise no mode change and only the Mode assignment does.
            Player.playerModeChangedDelegate changed = m => modes.Add(m);
            Player.OnPlayerModeChanged += changed;
            try
            {
                Player.Init(host, Player.MODE.CONTROL);
                Player.PlayHidden(wav);
                PlayerCtrl ctrl = Assert.IsType<PlayerCtrlWMP>(Player.GetCurrentPlayerInstance);
                Assert.Same(host.owner, ctrl.Parent);
                Assert.Equal(wav, Player.GetCurrentPlayerInstance.CurrentFileName);

                // Assigning Mode replaces the current instance: the docked control is disposed and
                // a PlayerFormWMP takes its place.
                Player.Mode = Player.MODE.FORM;
                PlayerForm form = Assert.IsType<PlayerFormWMP>(Player.GetCurrentPlayerInstance);
                Assert.True(ctrl.IsDisposed);
                Player.Play(mp3, true);
                Assert.True(form.Visible);
                Assert.Equal(mp3, Player.GetCurrentPlayerInstance.CurrentFileName);
                // Both files in order: OnPlayStarted fires for hidden playback in the control as
                // well as for visible playback in the form.
                Assert.Equal(new[] { wav, mp3 }, started);
                Assert.Equal(Player.MODE.FORM, Assert.Single(modes));
                Player.Stop();
                Assert.False(form.Visible);
            }
            finally
            {
                Player.OnPlayerModeChanged -= changed;
            }
        }

        // A course whose pages have their question sound (the Item menu's question media).
        string SoundCourse(string name, int pages)
        {
            // Each page gets an ItemBody with questionAudio set, the MP3 copied into storage under
            // the name Media.getMediaNameNoExtension gives for the page and "q", and a tree node
            // pointing at its page number. The archive is closed before the path to course.smpak
            // is returned, which callers then open or subscribe to.
            using (Storage storage = Storage.create(name, true))
            using (Course course = new Course(null, storage))
            {
                course.title = name;
                course.defTemplateId = 1;
                for (int page = 1; page <= pages; page++)
                {
                    using (ItemBody body = new ItemBody(storage))
                    {
                        body.init(page, 1);
                        body.question = "<p>Say it</p>";
                        body.questionAudio = true;
                        body.save();
                    }
                    storage.copyFile(mp3, Media.getMediaNameNoExtension(page, "q") + ".mp3");
                    ItemNode node = new ItemNode();
                    node.Init();
                    node.pageNum = page;
                    course.items.Nodes.Add(node);
                }
                course.save();
                storage.closeArchive();
                return Path.Combine(storage.openedPath, "course.smpak");
            }
        }

        // A page whose question has its sound: the question shown plays the course's file; the
        // page being edited plays nothing.
        [Fact]
        public void TheQuestionSoundOfAPageStartsThePlayerWithItsFile()
        {
            Txt.init(Language.English);
            // Global options are created only if no earlier code in this process has set them.
            if (Reg.options == null) Reg.options = GlobalOptionsFactory.GetGlobalOptions();
            string name = "Player" + Guid.NewGuid().ToString("N");
            try
            {
                string path = SoundCourse(name, 1);
                Player.Init(host, Player.MODE.CONTROL);
                using (PageHost page = new PageHost())
                {
                    Visualizer vis;
                    using (CourseManager mgr = page.Open(path, out vis))
                    {
                        // Opening the course and going to page 1 must start exactly one file; it
                        // is compared by content because the file played is the course's copy, not
                        // the one written to the temporary folder.
                        string played = Assert.Single(started);
                        Assert.Equal(File.ReadAllBytes(mp3), File.ReadAllBytes(played));
                        Assert.Equal(played, Player.GetCurrentPlayerInstance.CurrentFileName);

                        started.Clear();
                        // started is cleared first so only this re-render in EDIT mode counts, and
                        // it must start nothing.
                        vis.mode = Visualizer.MODE.EDIT;
                        vis.render();
                        Assert.Empty(started);
                    }
                }
            }
            finally
            {
                string dir = Path.Combine(Storage.myCoursesPath, name);
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
            }
        }

        // A new user learns a sound course of the given pages in the main window; run gets the
        // window, its fields and a Timer for closing dialogs.
        void InMainWindow(int pages, Action<MainForm, Func<string, object>, System.Windows.Forms.Timer> run)
        {
            // Each run gets a new user and course name, loads that user's options and points
            // SQLite at a new Repetitions.dat in the user's folder, creating the tables before
            // MainForm is built; finally closes the database before deleting both folders.
            Txt.init(Language.English);
            Reg.options = GlobalOptionsFactory.GetGlobalOptions();
            User user = new User() { login = "player" + Guid.NewGuid().ToString("N") };
            string name = "Player" + Guid.NewGuid().ToString("N");
            Reg.personal.load(user);
            SQLite.Close();
            SQLite.Path = Path.Combine(user.dataPath, "Repetitions.dat");
            DbSchema.checkAndUpdateTables(true);
            try
            {
                using (MainForm main = new MainForm(user))
                using (System.Windows.Forms.Timer close = new System.Windows.Forms.Timer() { Interval = 100 })
                {
                    main.Show();
                    // Reads a private MainForm field by name through reflection; a misspelt name
                    // makes GetField return null and GetValue then throws NullReferenceException.
                    Func<string, object> field = f => typeof(MainForm).GetField(f, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);
                    LearnManager mgr = (LearnManager)field("mgr");
                    mgr.subscribe(SoundCourse(name, pages), name, false);
                    mgr.startLearn();
                    // Lets the window settle and the first page's sound start before run reads
                    // started[0].
                    Pump(100);
                    run(main, field, close);
                    main.Close();
                    Pump(100);
                }
            }
            finally
            {
                SQLite.Close();
                Directory.Delete(user.dataPath, true);
                Directory.Delete(Path.Combine(Storage.myCoursesPath, name), true);
            }
        }

        // From the main window: the question sound of a page being learnt goes to the player on
        // the reps panel's Player page; without the reps panel (View menu) the player is made anew
        // on its line under the contents, where the sound of the next page shows it again; its
        // microphone button opens the pronunciation dialog, which its Close button closes.
        [Fact]
        public void TheMainWindowPlaysPageSoundsInTheRepsPanelOrOnThePlayerLine()
        {
            InMainWindow(2, (main, field, close) =>
                {
                    LearnManager mgr = (LearnManager)field("mgr");
                    Control reps = main.Controls.Find("repsGraph", true)[0];
                    PlayerCtrl panel = Assert.IsAssignableFrom<PlayerCtrl>(Player.GetCurrentPlayerInstance);
                    Assert.Same(reps, panel.Parent);
                    Assert.Equal(File.ReadAllBytes(mp3), File.ReadAllBytes(started[0]));
                    Assert.Equal(started[0], ((IPlayer)panel).CurrentFileName);
                    // Taken before the reps panel is switched off, to check later that another
                    // sound started and that the panel area shrank.
                    int played = started.Count, height = reps.Height;
                    Find(main, "bRepsPlayer").PerformClick();
                    Assert.True(panel.Visible && panel.Enabled);

                    ((ToolStripItem)field("mViewRepsPanel")).PerformClick();
                    Assert.Equal(Player.MODE.CONTROL, Player.Mode);
                    Assert.True(panel.IsDisposed);
                    PlayerCtrl line = (PlayerCtrl)Player.GetCurrentPlayerInstance;
                    Assert.Same(reps, line.Parent);
                    ((INavigation)mgr).showAnswer();
                    ((INavigation)mgr).assessItem(5);
                    Pump(200);
                    Assert.True(started.Count > played);
                    Assert.True(line.Visible && line.Enabled);
                    Assert.True(reps.Visible && reps.Height < height);
                    ComponentFormsTests.Whole(reps);

                    bool drawn = false;
                    int ticks = 0;
                    // The bSpeech click below doesn't return until the pronunciation dialog
                    // closes, so this Timer, ticking inside the dialog's message loop, inspects it
                    // and presses bClose.
                    close.Tick += delegate
                    {
                        foreach (Form open in Application.OpenForms)
                            if (open is AnalyseSpeech && (drawn = ((PictureBox)open.Controls.Find("ModelGraph", true)[0]).Image != null) | ++ticks > 100)
                            {
                                close.Stop();
                                Find(open, "bClose").PerformClick();
                                return;
                            }
                    };
                    close.Start();
                    Find(line, "bSpeech").PerformClick();
                    Assert.True(drawn);
                });
        }

        static void Xdotool(string args)
        {
            // Runs xdotool directly rather than through the shell and waits at most 5 s for it to
            // exit.
            using (Process p = Process.Start(new ProcessStartInfo("xdotool", args) { UseShellExecute = false }))
                p.WaitForExit(5000);
        }

        // Pumps until Mono's keyboard state shows the given modifiers; false after 5 s.
        static bool WaitModifiers(Keys keys)
        {
            Stopwatch sw = Stopwatch.StartNew();
            // Compared for equality, so waiting for Keys.None needs every modifier released, not
            // only Ctrl.
            while (Control.ModifierKeys != keys && sw.ElapsedMilliseconds < 5000) { Application.DoEvents(); Thread.Sleep(10); }
            return Control.ModifierKeys == keys;
        }

        // A page's sound button (the script's sfxClick) hands the file to the pronunciation dialog
        // while Ctrl is held (a real key press through the X server), and plays it without Ctrl.
        [Fact]
        public void CtrlWithTheSoundButtonOfAPageOpensThePronunciationAnalysisWithItsFile()
        {
            InMainWindow(1, (main, field, close) =>
                {
                    string file = started[0];
                    BrowserBridge page = (BrowserBridge)field("browser");
                    List<string> analysed = new List<string>();
                    int ticks = 0;
                    close.Tick += delegate
                    {
                        foreach (Form open in Application.OpenForms)
                            if (open is AnalyseSpeech)
                            {
                                // The private path field shows which file each opened dialog was
                                // given.
                                analysed.Add((string)typeof(AnalyseSpeech).GetField("path", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(open));
                                if (++ticks > 20) open.DialogResult = DialogResult.Cancel; // watchdog: its Close button failed
                                else Find(open, "bClose").PerformClick();
                                return;
                            }
                    };
                    close.Start();
                    IPlayer player = Player.GetCurrentPlayerInstance;
                    // The window is focused so the X server's key events reach it; the key is
                    // released in finally even when an assertion fails, so Ctrl isn't left held
                    // for later tests.
                    Xdotool("windowfocus " + main.Handle);
                    Xdotool("keydown Control_L");
                    try
                    {
                        Assert.True(WaitModifiers(Keys.Control));
                        page.PlaySound(Path.GetFileName(file), true);
                    }
                    finally
                    {
                        Xdotool("keyup Control_L");
                    }
                    Pump(300);
                    Assert.Equal(new[] { file }, analysed);
                    Assert.Equal(0, player.CurrentPosition); // stopped, not played

                    Assert.True(WaitModifiers(Keys.None));
                    page.PlaySound(Path.GetFileName(file), true);
                    Pump(300);
                    // Without Ctrl the same call plays: after 300 ms the position is past zero and
                    // no second file reaches the dialog.
                    Assert.True(player.CurrentPosition > 0);
                    Assert.Equal(file, player.CurrentFileName);
                    Assert.Single(analysed);
                });
        }

        [Fact]
        public void PauseResumeStopAndReplay()
        {
            Player.Init(host, Player.MODE.CONTROL);
            IPlayer player = Player.GetCurrentPlayerInstance;
            Player.PlayHidden(wav);
            Pump(300);
            int playing = player.CurrentPosition;
            // The range around the 300 ms pumped allows for start-up delay and timer granularity.
            Assert.InRange(playing, 150, 700);

            // Pause toggles: the first call freezes the position for 200 ms, the second resumes
            // it.
            Player.Pause();
            int paused = player.CurrentPosition;
            Pump(200);
            Assert.Equal(paused, player.CurrentPosition);
            Player.Pause();
            Pump(200);
            Assert.True(player.CurrentPosition > paused);

            Player.Stop();
            // Stop rewinds to 0; the control's bPlay button then starts the same file from the
            // beginning, reaching 100 to 600 after 200 ms.
            Assert.Equal(0, player.CurrentPosition);
            Find((Control)player, "bPlay").PerformClick();
            Pump(200);
            Assert.InRange(player.CurrentPosition, 100, 600);
        }

        [Fact]
        public void LengthOfPlayedMp3AndMicrophoneSendsItToAnalysis()
        {
            Player.Init(host, Player.MODE.CONTROL);
            Player.PlayHidden(mp3);
            // The WAV, which this test doesn't play, reports length 0, while the MP3's length is
            // read after 300 ms of its playback.
            Assert.Equal(0, Player.GetAudioLength(wav));
            Pump(300);
            Assert.Equal(2612, Player.GetAudioLength(mp3)); // 100 * 1152 / 44.1 ms

            // bSpeech hands the file being played to the host's AnalyseSpeech, which Host records.
            Find((Control)Player.GetCurrentPlayerInstance, "bSpeech").PerformClick();
            Assert.Equal(new[] { mp3 }, host.analysed);
        }

        // A fresh Player (own application domain): with no Init, as with the Flash player, every call is ignored.
        [Fact]
        public void NothingIsPlayedWhenNeverInitialised()
        {
            // The new domain loads its own copy of Player's static state, untouched by Init calls
            // made by other tests in this process; the outcome returns as a string through SetData
            // and GetData.
            AppDomain domain = AppDomain.CreateDomain("uninitialised", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                domain.DoCallBack(CallUninitialised);
                Assert.Equal("ok", domain.GetData("result"));
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        static void CallUninitialised()
        {
            Player.PlayHidden("a.mp3");
            Player.PlayHidden("a.mp3", true);
            Player.Play("a.mp3", true);
            Player.PlayBackground("a.mp3");
            Player.Pause();
            Player.Stop();
            Player.Clear();
            Player.Mode = Player.MODE.CONTROL;
            // ok also requires Mode to read back CONTROL after being set without Init.
            bool ok = !Player.IsInitialized && Player.GetCurrentPlayerInstance == null
                && Player.GetAudioLength("a.mp3") == 0 && Player.Mode == Player.MODE.CONTROL;
            AppDomain.CurrentDomain.SetData("result", ok ? "ok" : "failed");
        }
    }
}
