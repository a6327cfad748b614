/*
 * Drives the AnalyseSpeech dialog end to end: a model MP3 is decoded and drawn, learner samples
 * are written to WAV files and fed to the recorder through WAVEIN_FILE, and the status text, grade
 * labels and chart bitmaps are checked. Helpers open the dialog and wait for the model chart,
 * press Record or a play button and pump the message loop until the status changes, simulate mouse
 * drags on a chart and count pixels of a colour. Sample MP3s come from a speech folder next to the
 * test assembly.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DORDANOR.data;
using DORDANOR.forms.speech;
using DORDANOR.speech.Dzwieki;
using DORDANOR.speech.MP3Konwerter;
using DORDANOR.speech.ZgywaczOnline;
using Xunit;

namespace DORDANOR.Tests
{
    // The pronunciation trainer. The model is "good morning" spoken by espeak-ng (MP3); the learner
    // speaks, in another voice, either the same phrase or "see you later" into the stand-in
    // microphone (WAVEIN_FILE).
    public class SpeechTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "DORDANOR.Tests." + Guid.NewGuid());
        readonly string model = Data("good_morning.mp3");

        public SpeechTests()
        {
            Txt.init(Language.English);
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("WAVEIN_FILE", null);
            Directory.Delete(dir, true);
        }

        static string Data(string name)
        {
            return Path.Combine(Path.GetDirectoryName(typeof(SpeechTests).Assembly.Location), "speech", name);
        }

        static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true)[0];
        }

        static void PumpUntil(Func<bool> done, int ms)
        {
            Stopwatch sw = Stopwatch.StartNew();
            // done() is asserted once more after the loop, so a timeout fails the test instead of
            // returning quietly.
            while (!done() && sw.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            Assert.True(done());
        }

        static short[] Decode(string mp3)
        {
            DecompressMP3 d = new DecompressMP3();
            d.ReadFile(mp3);
            return d.result;
        }

        static AnalyseSpeech Open(string model)
        {
            AnalyseSpeech form = new AnalyseSpeech();
            form.init(model, null);
            form.Show();
            // Waits up to 10 s until ModelGraph has an image, so callers start from a drawn model.
            PumpUntil(() => Find<PictureBox>(form, "ModelGraph").Image != null, 10000);
            return form;
        }

        /// <summary>Presses Record, says the samples into the microphone and returns the status.</summary>
        string Say(AnalyseSpeech form, short[] samples)
        {
            string wav = Path.Combine(dir, Guid.NewGuid() + ".wav");
            new WaveSound(new WaveFormat(16000, 16, 1), samples).SaveToFile(wav);
            // Each recording gets its own WAV file, and the variable is set before Record is
            // pressed so the recorder reads these samples.
            Environment.SetEnvironmentVariable("WAVEIN_FILE", wav);
            Label info = Find<Label>(form, "InfoLabel");
            Find<Button>(form, "bRecord").PerformClick();
            Assert.Equal(Txt.get("learn.speech.status.recording"), info.Text);
            // Waits up to 20 s for a status beginning "The recording", the prefix shared by the
            // good, too quiet and too loud results checked here.
            PumpUntil(() => info.Text.StartsWith("The recording"), 20000);
            Application.DoEvents();
            return info.Text;
        }

        /// <summary>Plays with the button and returns how long the sound device took.</summary>
        static long Play(AnalyseSpeech form, string button)
        {
            Label info = Find<Label>(form, "InfoLabel");
            Stopwatch sw = Stopwatch.StartNew();
            Find<Button>(form, button).PerformClick();
            Assert.Equal(Txt.get("learn.speech.status.playing"), info.Text);
            Assert.False(Find<Button>(form, "bRecord").Enabled);
            // Playback counts as finished only when the status is cleared and Record is enabled
            // again.
            PumpUntil(() => info.Text == "" && Find<Button>(form, "bRecord").Enabled, 10000);
            return sw.ElapsedMilliseconds;
        }

        static void Drag(PictureBox graph, int x1, int x2)
        {
            // OnMouseDown and OnMouseUp are protected, so they are invoked through reflection to
            // raise the PictureBox's mouse events without real input; x1 and x2 are the press and
            // release positions at y 10.
            MethodInfo down = typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance);
            MethodInfo up = typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance);
            down.Invoke(graph, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x1, 10, 0) });
            up.Invoke(graph, new object[] { new MouseEventArgs(MouseButtons.Left, 1, x2, 10, 0) });
        }

        /// <summary>Pixels of the colour (opaque), or, with Color.Empty, bright opaque pixels.</summary>
        static int Count(Image image, Color colour)
        {
            Bitmap b = (Bitmap)image;
            int n = 0;
            for (int x = 0; x < b.Width; x++)
                for (int y = 0; y < b.Height; y++)
                {
                    Color c = b.GetPixel(x, y);
                    // Only fully opaque pixels count; with Color.Empty a pixel is bright when its
                    // green channel exceeds 200, otherwise its whole ARGB value must match.
                    if (c.A == 255 && (colour.IsEmpty ? c.G > 200 : c.ToArgb() == colour.ToArgb()))
                        n++;
                }
            return n;
        }

        [Fact]
        public void TheModelIsDecodedTrimmedOfSilenceAndDrawn()
        {
            short[] voice = Decode(model);
            Assert.InRange(voice.Length, 15000, 18000);     // 0.95 s of speech at 16 kHz

            // A second of silence before and after: the model keeps its speech and little more.
            short[] padded = new short[voice.Length + 32000];
            Array.Copy(voice, 0, padded, 16000, voice.Length);
            ObudowaneDaneDzwieku trimmed = new ObudowaneDaneDzwieku();
            trimmed.ZgrajSieZTablicy(padded, null);
            // The trimmed sound must keep at least half of the voice and gain at most 8000
            // samples, half a second, of the two seconds of silence added.
            Assert.InRange(trimmed.ZwrocDzwiek().Length, voice.Length / 2, voice.Length + 8000);
            // 548 entries, the same as the chart width checked below.
            Assert.Equal(548, trimmed.m_daneDzwieku.m_Czestosc.Length);

            // A WAV model is refused by the MP3 decoder and read as a wave file instead.
            string wav = Path.Combine(dir, "model.wav");
            new WaveSound(new WaveFormat(16000, 16, 1), padded).SaveToFile(wav);
            Assert.Throws<NotSupportedException>(() => Decode(wav));
            foreach (string file in new[] { model, wav })
                using (AnalyseSpeech form = Open(file))
                {
                    Image chart = Find<PictureBox>(form, "ModelGraph").Image;
                    Assert.Equal(new Size(548, 128), chart.Size);
                    // Between one and 100 bright pixels per column on average over the 548
                    // columns.
                    Assert.InRange(Count(chart, Color.Empty), 548, 548 * 100);
                    Assert.Null(Find<PictureBox>(form, "UserGraph").Image);
                }
        }

        [Fact]
        public void TheModelPlaysWholeOrTheMarkedFragmentAndTheRecordingPlaysBack()
        {
            using (AnalyseSpeech form = Open(model))
            {
                long whole = Play(form, "bPlayModel");
                // The whole model must take 0.5 to 2.5 s; after marking x 100 to 200 the fragment
                // must play in at most two thirds of that time.
                Assert.InRange(whole, 500, 2500);
                Drag(Find<PictureBox>(form, "ModelGraph"), 100, 200);
                long fragment = Play(form, "bPlayModel");
                Assert.InRange(fragment, 0, whole * 2 / 3);
                Drag(Find<PictureBox>(form, "ModelGraph"), 300, 300);   // a click clears the mark
                Assert.InRange(Play(form, "bPlay"), whole * 2 / 3, 2500);

                Assert.Equal("The recording is good.", Say(form, Decode(Data("good_morning_learner.mp3"))));
                Assert.NotNull(Find<PictureBox>(form, "UserGraph").Image);
                Assert.InRange(Play(form, "bPlayUser"), 400, 3000);
            }
        }

        [Fact]
        public void TheSamePhraseScoresClearlyHigherThanAnotherPhrase()
        {
            using (AnalyseSpeech form = Open(model))
            {
                // Parses a label such as "85%" into 85 by dropping the trailing percent sign.
                Func<string, int> grade = name => int.Parse(Find<Label>(form, name).Text.TrimEnd('%'));
                string[] grades = { "TotalGrade", "IntonationGrade", "AccentGrade", "PaceGrade", "CorrectnessGrade" };
                Assert.Equal("The recording is good.", Say(form, Decode(Data("good_morning_learner.mp3"))));
                int[] first = Array.ConvertAll(grades, new Converter<string, int>(grade));
                int same = first[0], sameAccent = first[2], sameCorrectness = first[4];
                Assert.Equal("The recording is good.", Say(form, Decode(Data("see_you_later_learner.mp3"))));
                // Total, correctness and accent of the same phrase must each beat the other
                // phrase's by 40 points or more; a same-phrase total of 90 allows the other phrase
                // at most 50.
                Assert.InRange(same, grade("TotalGrade") + 40, 100);
                Assert.InRange(sameCorrectness, grade("CorrectnessGrade") + 40, 100);
                Assert.InRange(sameAccent, grade("AccentGrade") + 40, 100);
                // The same recording said again is graded as the first time.
                Say(form, Decode(Data("good_morning_learner.mp3")));
                // All five grades must repeat exactly for identical input.
                Assert.Equal(first, Array.ConvertAll(grades, new Converter<string, int>(grade)));
            }
        }

        [Fact]
        public void ATooQuietOrTooLoudRecordingIsNotGraded()
        {
            short[] voice = Decode(Data("good_morning_learner.mp3"));
            short[] loud = new short[voice.Length], quiet = new short[voice.Length];
            for (int i = 0; i < voice.Length; i++)
            {
                // loud is multiplied by 8 and clamped to the short range, so peaks saturate
                // instead of wrapping; quiet divides by 20 with integer division toward zero.
                loud[i] = (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, voice[i] * 8));
                quiet[i] = (short)(voice[i] / 20);
            }
            using (AnalyseSpeech form = Open(model))
            {
                Assert.Equal("The recording is too quiet.", Say(form, quiet));
                Assert.Equal("0%", Find<Label>(form, "TotalGrade").Text);
                // After a too-quiet recording the spectrogram choice stays disabled, and after a
                // too-loud one Record remains enabled for another try.
                Assert.False(Find<RadioButton>(form, "bSpectrogram").Enabled);
                Assert.Equal("The recording is too loud.", Say(form, loud));
                Assert.Equal("0%", Find<Label>(form, "TotalGrade").Text);
                Assert.True(Find<Button>(form, "bRecord").Enabled);
            }
        }

        [Fact]
        public void TheChartsShowSpectrogramsAccentIntonationAndCorrectness()
        {
            using (AnalyseSpeech form = Open(model))
            {
                Say(form, Decode(Data("good_morning_learner.mp3")));
                PictureBox modelGraph = Find<PictureBox>(form, "ModelGraph"), userGraph = Find<PictureBox>(form, "UserGraph");
                Image correctness = Find<PictureBox>(form, "CorrectnessGraph").Image;
                Assert.Equal(new Size(548, 19), correctness.Size);
                Assert.True(Count(correctness, Color.Black) > 0);

                Find<RadioButton>(form, "bSpectrogram").Checked = true;
                Find<CheckBox>(form, "bAccent").Checked = true;
                Find<CheckBox>(form, "bIntonation").Checked = true;
                foreach (PictureBox graph in new[] { modelGraph, userGraph })
                {
                    // With spectrogram, accent and intonation on, each chart needs 100 to half of
                    // its 548 by 128 pixels bright, over 100 coral and over 50 lime green pixels;
                    // switching intonation off must remove every lime green pixel from the user
                    // chart.
                    Assert.InRange(Count(graph.Image, Color.Empty), 100, 548 * 128 / 2);
                    Assert.True(Count(graph.Image, Color.Coral) > 100);
                    Assert.True(Count(graph.Image, Color.LimeGreen) > 50);
                }
                Find<CheckBox>(form, "bIntonation").Checked = false;
                Assert.Equal(0, Count(userGraph.Image, Color.LimeGreen));

                // Matching the pace warps the recording onto the model's time.
                Bitmap before = new Bitmap(userGraph.Image);
                Find<CheckBox>(form, "bMatchPace").Checked = true;
                Bitmap after = (Bitmap)userGraph.Image;
                int changed = 0;
                for (int x = 0; x < 548; x++)
                    for (int y = 0; y < 128; y++)
                        if (before.GetPixel(x, y) != after.GetPixel(x, y))
                            changed++;
                // More than 548 changed pixels, over one per column on average, counts as a
                // visible warp.
                Assert.True(changed > 548);
            }
        }
    }
}
