/*
 * Drives one pronunciation exercise: a single shared instance loads a reference recording, takes a
 * recorded sample as a short array, normalises it against the reference, runs a comparer over
 * both, turns the comparer's results into scores and a status message, and renders bitmaps for the
 * host form. The expected order is ZaldaujPlikIWszystkoInne, DecompressMP3,
 * PorownajWzorzezZeZgranym, NarysujObrazeczki, then the Zwroc getters. Chart series are not held
 * here: they live in the static DORDANOR.speech.Ztablicowane.Wykresy tables, which
 * NarysujObrazeczki reads and WyczyscTablice clears for the whole process. Progress goes to the
 * bound AnalyseSpeech form at 25, 50, 75 (only after a successful normalisation) and 100.
 */
using System;
using System.Drawing;
using DORDANOR.data.files;

namespace DORDANOR.speech
{
    /// <summary>
    /// The end point of the system, is the method called NarysujObrazeczki, which
    /// prepares images accordingly to cahllenge flags, which then are manaaged
    /// somewhere else
    /// </summary>
    public class ObrabiaczYCSI
    {
        /// <summary>
        /// Static variables
        /// </summary>
        private static ObrabiaczYCSI instance;
        private DORDANOR.data.files.Storage storage;

        /// <summary>
        /// Progress Reporting
        /// </summary>
        private DORDANOR.forms.speech.AnalyseSpeech frm;
        private int computeProgress;
        public int ComputeProgess
        {
            set { computeProgress = value; }
            get { return computeProgress; }
        }

        /// <summary>
        /// Instance variables
        /// </summary>
        private class WysokoscISzerokosc
        { // jedna taka webewnetrzna wazna klasa do przchowywania parametrow wielkosci bitmapzy
            public int Width;
            public int Height;
            public WysokoscISzerokosc(int width, int hight)
            {
                Width = width;
                Height = hight;
            }
        }
        /// <summary>
        /// Size of the incorrectness band: 548 pixels wide, one drawn column per pixel, 19 high.
        /// </summary>
        private WysokoscISzerokosc NiepoprawnosciParametry = new WysokoscISzerokosc(548, 19);
        /// <summary>
        /// Size shared by the reference and recording charts; its width also sets the horizontal
        /// scale of overlays and of the text layout in NarysujText.
        /// </summary>
        private WysokoscISzerokosc WzorcowyBitmapParametry = new WysokoscISzerokosc(548, 128);
        private Porownywacz m_porownywacz;
        private System.Drawing.Bitmap WzorzecBitmap;
        private System.Drawing.Bitmap ZgranyBitmap;
        private System.Drawing.Bitmap NiepoprawnosciBitmap;
        /// <summary>
        /// Reference sound, filled by DecompressMP3; PorownajWzorzezZeZgranym passes it to the
        /// recording's normalisation, so the recording is processed relative to it.
        /// </summary>
        public DORDANOR.speech.Dzwieki.ObudowaneDaneDzwieku wzorzec = new DORDANOR.speech.Dzwieki.ObudowaneDaneDzwieku();
        public  DORDANOR.speech.Dzwieki.ObudowaneDaneDzwieku zgrany = new DORDANOR.speech.Dzwieki.ObudowaneDaneDzwieku();
        /// <summary>
        /// Ze sprawdzania zgrania
        /// </summary>
        public string CoRobimy = "amplitude";
        public string CoRobimy2 = " ";
        /// <summary>
        /// Holds the return of PorownajDwaDzwieki after a successful normalisation.
        /// </summary>
        private string OpisCoSieDzieje = "Nic";
        private int DlugoscWzorcaMplayer;
        public string StatusDzwieku;
        public bool wasOK;
        /// <summary>
        /// Path of the last reference loaded by DecompressMP3; it starts as "XXX", so the first
        /// call decodes unless the path is exactly that string.
        /// </summary>
        private string NazwaPoprzedniegoPliku = "XXX";

        /// <summary>
        /// Private, so instances come only from CreateIntance.
        /// </summary>
        private ObrabiaczYCSI(DORDANOR.forms.speech.AnalyseSpeech form, DORDANOR.data.files.Storage storage)
        {
            frm = form;
            this.storage = storage;
        }
        /// <summary>
        /// Returns the one shared instance, creating it on the first call; later calls rebind it to
        /// the given form and storage, so progress goes to the most recent form while loaded
        /// sounds, scores and bitmaps carry over from earlier use.
        /// </summary>
        public static ObrabiaczYCSI CreateIntance(DORDANOR.forms.speech.AnalyseSpeech form, DORDANOR.data.files.Storage storage)
        {
            if (instance == null)
            {
                // create a new intance
                instance = new ObrabiaczYCSI(form, storage);
            }
            else
            {
                // reset the form variable, so the compute progress updates will echo on this form
                if (ObrabiaczYCSI.instance.frm != form) ObrabiaczYCSI.instance.frm = form;
                if (ObrabiaczYCSI.instance.storage != storage) ObrabiaczYCSI.instance.storage = storage;
            }
            return instance;
        }


        /// <summary>
        /// Implementation
        ///
        /// Porownuje wzorzec ze zgranym dzwiekiem.
        /// </summary>
        /// <returns></returns>
        private string PorownajDwaDzwieki()
        {

            // Either sound missing yields an empty description and leaves m_porownywacz as it was.
            if (wzorzec == null || zgrany == null)
            return "";


            // A fresh comparer per comparison, so the results read by WyliczOceny come from this
            // run.
            m_porownywacz = new Porownywacz();

            // This flag is static, so setting it here affects every user of the shared parameters,
            // not only this comparer.
            DORDANOR.speech.Ztablicowane.parametry.razy2Wygladzamy = true;
            // All drawing inside the comparer is turned off; images are built later by
            // NarysujObrazeczki from the shared tables.
            m_porownywacz.rysujemy = false;
            m_porownywacz.rysujemySpekt = false;
            m_porownywacz.rysujemyAmplituda = false;
            m_porownywacz.rysujemyCzestoscPodst = false;
            m_porownywacz.rysyjemyNiepoprawnosci = false;
            m_porownywacz.WygladzenieZadane = 1; // bo tych 100 elementow jest juz porzadnie wygladzonyche a dodatkowo czul moze byc, a i widmo FFTraczej nie potrzebuje juz dalszego wygladzania
            m_porownywacz.WygladzenieZadane2 = 1;
            // The comparer receives this instance as well as both sounds.
            m_porownywacz.Porownaj(this, wzorzec, zgrany);
            return "A";
        }
        /// <summary>
        /// Thin wrapper that builds a new OcenyKoncowe on every call and returns its weighting for
        /// the named score.
        /// </summary>
        private int WagiOcen(string Nazwa, int OcenaIn)
        {
            DORDANOR.speech.Oceniacze.OcenyKoncowe oc = new DORDANOR.speech.Oceniacze.OcenyKoncowe();
            return (oc.WagiOcen(Nazwa, OcenaIn));
        }
        /// <summary>
        /// Oblicza podstawowe milary wzorca i wstępnych danych jedynie
        /// </summary>
        /// <param name="zgranyDzwiek"></param>
        public void PorownajWzorzezZeZgranym(short[] zgranyDzwiek)
        {

            frm.setComputeProgress(25);

            // Normalises the recording against the reference; the status left in
            // WynikNormalizacjiDzwieku decides whether a comparison runs and which message
            // WyliczOceny picks.
            zgrany.ZgrajSieZTablicy(zgranyDzwiek, wzorzec); // wczytuje dane z tablicy i obrabia
            frm.setComputeProgress(50);
            
            // When the status is not OK, no comparison runs and progress jumps from 50 to 100.
            if (zgrany.WynikNormalizacjiDzwieku == DORDANOR.speech.Dzwieki.ObudowaneDaneDzwieku.STATUS.OK)
            {
                OpisCoSieDzieje = PorownajDwaDzwieki();
                frm.setComputeProgress(75);
            }

            // Runs in every case so StatusDzwieku reflects this recording; if no comparison ran,
            // scores come from whatever comparer an earlier call left, or stay unchanged if there
            // is none.
            WyliczOceny();
            frm.setComputeProgress(100);


        }

        /// <summary>
        /// Rysuje wykresy dla różnych kryteriów porównania
        /// </summary>
        /// <param name="CzyZrobicDopasowanie"></param>
        /// <param name="CzyRysowacSpektrogram"></param>
        /// <param name="CzyRysowacAmplitude"></param>
        /// <param name="CzyRysowacAkcent"></param>
        /// <param name="CzyRysowacIntonacje"></param>
        public void NarysujObrazeczki(bool CzyZrobicDopasowanie, bool CzyRysowacSpektrogram, bool CzyRysowacAmplitude,
            bool CzyRysowacAkcent, bool CzyRysowacIntonacje)
        {
            short[] wektorZiliminowany;

            DORDANOR.speech.Ztablicowane.Rysowacz2Bmp.Rysowacz2Bmp r = new DORDANOR.speech.Ztablicowane.Rysowacz2Bmp.Rysowacz2Bmp();
            
            // gorna strefa: wykres niepooprawnosci
            int szerokoscBmp = WzorcowyBitmapParametry.Width;

            // All three images are cleared first, so any image whose inputs are missing or whose
            // flag is off comes back null from the getters.
            NiepoprawnosciBitmap = null;
            ZgranyBitmap = null;
            WzorzecBitmap = null;

            // dolna strefa: wykresy bitmapowe - cos typu standard rysujacego png na bmp
            // i ewentualnie nakladajacego rzeczy na to bmp
            if (DORDANOR.speech.Ztablicowane.Wykresy.Niepoprawnosci != null)
            {
                // With alignment the stored incorrectness series is drawn as is; without it the
                // series is first passed through ZlozFunkcje with the index table built below.
                if (CzyZrobicDopasowanie)
                {
                    NiepoprawnosciBitmap = NarysujWykresNiepoprawnosci(DORDANOR.speech.Ztablicowane.Wykresy.Niepoprawnosci, 150);
                }
                else
                {
                    // One entry per position of Transformacja, which must therefore be non-null
                    // whenever the incorrectness series is.
                    short[] Jedynki = new short[DORDANOR.speech.Ztablicowane.Wykresy.Transformacja.Length];

                    int ss;
                    for (ss = 0; ss < Jedynki.Length; ss++)
                    {
                        // Each entry is 2*ss minus the transformation value, floored at zero; for
                        // ss = 10 and Transformacja[10] = 8 the entry is 12, and for
                        // Transformacja[10] = 25 it is 0.
                        Jedynki[ss] = (short) Math.Max(0, ss + (ss - DORDANOR.speech.Ztablicowane.Wykresy.Transformacja[ss]));
                    }

                    DORDANOR.speech.PodsFuncje.podstFuncje pff = new DORDANOR.speech.PodsFuncje.podstFuncje();
                    short[] niepoprawnosci = pff.ZlozFunkcje(DORDANOR.speech.Ztablicowane.Wykresy.Niepoprawnosci, Jedynki);
                    // 150 is the value that maps to full red in NarysujWykresNiepoprawnosci.
                    NiepoprawnosciBitmap = NarysujWykresNiepoprawnosci(niepoprawnosci, 150);
                }
            }
            
            // Amplitude and spectrogram both write the base images, so when both flags are set the
            // spectrogram, drawn second, replaces the amplitude plot.
            if (CzyRysowacAmplitude)
            {
                if (CzyZrobicDopasowanie)
                {
                    wektorZiliminowany = wzorzec.ZwrocDzwiek();
                    WzorzecBitmap = r.ConvertDataToBitmap(wektorZiliminowany, szerokoscBmp, 128, 256, 0);

                    DORDANOR.speech.Dzwieki.ObrabiaczDzwieku obrab = new DORDANOR.speech.Dzwieki.ObrabiaczDzwieku();
                    wektorZiliminowany = zgrany.ZwrocDzwiek();
                    // Only the recording is passed through Transformacja; the reference is drawn
                    // untouched.
                    wektorZiliminowany = obrab.TransformujDzwiek(wektorZiliminowany, DORDANOR.speech.Ztablicowane.Wykresy.Transformacja);
                    ZgranyBitmap = r.ConvertDataToBitmap(wektorZiliminowany, szerokoscBmp, 128, 256, 0);
                }
                else    // rysujemy surowe dane bez transformacji
                {
                    wektorZiliminowany = wzorzec.ZwrocDzwiek();
                    WzorzecBitmap = r.ConvertDataToBitmap(wektorZiliminowany, szerokoscBmp, 128, 256, 0);
                    wektorZiliminowany = zgrany.ZwrocDzwiek();
                    ZgranyBitmap = r.ConvertDataToBitmap(wektorZiliminowany, szerokoscBmp, 128, 256, 0);
                }
            }

            // Both branches draw the same reference spectrogram and differ only in the recording's
            // source: Zgrany_SpecWygladz with alignment, Zgrany_SpecWygladzOrginalny without.
            if (CzyRysowacSpektrogram)
            {   // ale to jest tylko to z wygladzencmi :-)
                if (CzyZrobicDopasowanie)
                {
                    WzorzecBitmap = r.Tab2D2BmpZeSkalowaniem(DORDANOR.speech.Ztablicowane.Wykresy.Wzorzec_SpecWygladz, szerokoscBmp, 128);
                    ZgranyBitmap = r.Tab2D2BmpZeSkalowaniem(DORDANOR.speech.Ztablicowane.Wykresy.Zgrany_SpecWygladz, szerokoscBmp, 128);
                }
                else
                {
                    WzorzecBitmap = r.Tab2D2BmpZeSkalowaniem(DORDANOR.speech.Ztablicowane.Wykresy.Wzorzec_SpecWygladz, szerokoscBmp, 128);
                    ZgranyBitmap = r.Tab2D2BmpZeSkalowaniem(DORDANOR.speech.Ztablicowane.Wykresy.Zgrany_SpecWygladzOrginalny, szerokoscBmp, 128);
                }
            }

            // Overlays draw onto whatever base image the earlier steps produced; with no base
            // image, or with a null series, the overlay call returns null and the image is lost.
            if (CzyRysowacAkcent)
            {
                System.Drawing.Color kolorWW = System.Drawing.Color.Coral;
                WzorzecBitmap = NarysujNaWykresie(WzorzecBitmap, DORDANOR.speech.Ztablicowane.Wykresy.W_wykresEnergii, kolorWW, "akcent");
                if (CzyZrobicDopasowanie)
                {
                    DORDANOR.speech.PodsFuncje.podstFuncje wybieraczy = new DORDANOR.speech.PodsFuncje.podstFuncje();
                    // With alignment the recording takes the post-transformation energy series.
                    ZgranyBitmap = NarysujNaWykresie(ZgranyBitmap, DORDANOR.speech.Ztablicowane.Wykresy.Z_wykresEnergiiPoTransformacji, kolorWW, "akcent");
                }
                else
                {
                    ZgranyBitmap = NarysujNaWykresie(ZgranyBitmap, DORDANOR.speech.Ztablicowane.Wykresy.Z_wykresEnergii, kolorWW, "akcent");
                }                        
            }

            // Intonation is drawn after accent, so with both set the green pitch line lies over
            // the coral energy line.
            if (CzyRysowacIntonacje)
            {
                System.Drawing.Color kolorWC = System.Drawing.Color.LimeGreen;
                // Passing "czestosci" makes NarysujNaWykresie skip segments touching values of 1
                // or below.
                WzorzecBitmap = NarysujNaWykresie(WzorzecBitmap, DORDANOR.speech.Ztablicowane.Wykresy.W_wykresCzestosci, kolorWC, "czestosci");
                if (CzyZrobicDopasowanie)
                {
                    ZgranyBitmap = NarysujNaWykresie(ZgranyBitmap, DORDANOR.speech.Ztablicowane.Wykresy.Z_wykresCzestosciPoTransformacji, kolorWC, "czestosci");                    
                }
                else
                {
                    ZgranyBitmap = NarysujNaWykresie(ZgranyBitmap, DORDANOR.speech.Ztablicowane.Wykresy.Z_wykresCzestosci, kolorWC, "czestosci"); 
                }
            }
        }

        /// <summary>
        /// API - ta grupa metod prostych przekazuje obiekty graficzne ytp Bitmap dla okienek aplikacji, wypelnianych zewnetrznym kodem
        /// </summary>
        /// <returns></returns>
        public System.Drawing.Bitmap ZwrocWzorzec()
        {
            // Returns the last image NarysujObrazeczki built, or null; the same Bitmap object is
            // handed out on each call.
            return WzorzecBitmap;
        }
        public System.Drawing.Bitmap ZwrocZgrany()
        {
            return ZgranyBitmap;
        }
        public System.Drawing.Bitmap ZwrocNiepoprawnosci()
        {
            return NiepoprawnosciBitmap;
        }
        public void WyczyscTablice()
        {
            // gubienie wszystkich danych wykresow, prosta funkcja
            DORDANOR.speech.Ztablicowane.Wykresy.Clear();
        }

        
        /// <summary>
        /// Draws one vertical line per pixel column, its colour blended from black to red in
        /// proportion to the series value at that column relative to WartoscOczekiwana.
        /// </summary>
        private System.Drawing.Bitmap NarysujWykresNiepoprawnosci(short[] niepoprawnosc, int WartoscOczekiwana)
        {
            // narysuj linie w kolorze od czarnego (brak niepoprawnosci) do czerwonego (duza niepoprawnosc).
            // wykres ma wysokosc 19 px i szerokosc 548 px.

            System.Drawing.Bitmap bitmapaNiepoprawnosci = new System.Drawing.Bitmap(NiepoprawnosciParametry.Width,
                NiepoprawnosciParametry.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            System.Drawing.Graphics graphicsNiep = System.Drawing.Graphics.FromImage(bitmapaNiepoprawnosci);
            System.Drawing.Pen Pero = new System.Drawing.Pen(System.Drawing.Color.Black);

            graphicsNiep.Clear(System.Drawing.Color.White);

            System.Drawing.Color wzorcowyKolorNaNiepoprawnosc = System.Drawing.Color.Red;
            System.Drawing.Color zgranyKolorNapoprawnosc = System.Drawing.Color.Black;

            int szerokoscZeNormalizacja;
            for (szerokoscZeNormalizacja = 0; szerokoscZeNormalizacja < NiepoprawnosciParametry.Width; szerokoscZeNormalizacja++)
            {
                // Maps the pixel column onto the series by integer scaling; with 274 values and
                // width 548, columns 10 and 11 both read index 5. The series must be non-empty.
                int indeksLiniiCzas = (szerokoscZeNormalizacja) * niepoprawnosc.Length / NiepoprawnosciParametry.Width;
                // Value as a percent of WartoscOczekiwana, capped at 100; with 75 and 150 this is
                // 50.
                int wysokoscEUtraznion = 100 * niepoprawnosc[indeksLiniiCzas] / WartoscOczekiwana;
                wysokoscEUtraznion = System.Math.Min(100, wysokoscEUtraznion);
                // Linear blend per channel between red and black; at 50 percent the red channel is
                // (50*255 + 50*0)/100 = 127, green and blue 0. AA, BB and CC hold blue, green and
                // red, so FromArgb receives them as red, green, blue.
                byte AA = (byte)((wysokoscEUtraznion * wzorcowyKolorNaNiepoprawnosc.B + (100 - wysokoscEUtraznion) * zgranyKolorNapoprawnosc.B) / 100);
                byte BB = (byte)((wysokoscEUtraznion * wzorcowyKolorNaNiepoprawnosc.G + (100 - wysokoscEUtraznion) * zgranyKolorNapoprawnosc.G) / 100);
                byte CC = (byte)((wysokoscEUtraznion * wzorcowyKolorNaNiepoprawnosc.R + (100 - wysokoscEUtraznion) * zgranyKolorNapoprawnosc.R) / 100);
                Pero.Color = System.Drawing.Color.FromArgb(CC, BB, AA);


                // Full-height line, so the band reads as a colour strip with no vertical scale.
                graphicsNiep.DrawLine(Pero, szerokoscZeNormalizacja, 0, szerokoscZeNormalizacja, NiepoprawnosciParametry.Height);
            }
            graphicsNiep.Dispose();
            return bitmapaNiepoprawnosci;

        }

        
        /// <summary>
        /// Funckja nakladajaca na bitmapę jakaBitmapa, wykres opisany w "wykres" kolorem kolor. Efektem jest
        /// jakaś bitmapa, albo null. Dodatkowo paramenter funkcji to nazwa wykresu, jeśli jest czestosci wtedy inny efekt
        /// graficzny wykresu (rysowane sa tylko odcinki o dodatnich wartosciach).
        /// </summary>
        /// <param name="jakaBitmapa"></param>
        /// <param name="wykres"></param>
        /// <param name="kolor"></param>
        /// <param name="nazwa"></param>
        /// <returns></returns>
        private System.Drawing.Bitmap NarysujNaWykresie(System.Drawing.Bitmap jakaBitmapa, short[] wykres, System.Drawing.Color kolor, string nazwa)
        {
            // A null series returns null even when a bitmap was given, so the caller's image is
            // replaced by null.
            if (wykres == null) return null;
            System.Drawing.Bitmap wynikowaBitmapa = null;
            if (jakaBitmapa != null)
            {
                System.Drawing.Rectangle r = new System.Drawing.Rectangle(0, 0, WzorcowyBitmapParametry.Width, WzorcowyBitmapParametry.Height);
                System.Drawing.Bitmap bit = jakaBitmapa;
                // rysujemy na istniejacej bitmapie
                System.Drawing.Graphics graph = null;
                bool oki = false;
                // Retries creating the Graphics until it succeeds; any exception from FromImage is
                // swallowed and the call is tried again.
                while (!oki)
                {
                    try
                    {
                        graph = System.Drawing.Graphics.FromImage(bit);
                        oki = true;
                    }
                    catch 
                    {
                    }

                }

                System.Drawing.Pen Pero = new System.Drawing.Pen(System.Drawing.Color.Black);
                Pero.Color = kolor;
                Pero.Width = (float)2.0;

                // Horizontal step per series point; a 100-point series over 548 pixels gives 5.48
                // pixels per step.
                double lamPowW = WzorcowyBitmapParametry.Width / (double)wykres.Length;

                int iii;
                for (iii = 0; iii < wykres.Length - 1; iii++)
                {
                    // Values are halved and measured up from the bottom: with height 128 a value
                    // of 100 lands at y = 78, and values from 0 to 256 span the whole height.
                    int y = WzorcowyBitmapParametry.Height - wykres[iii] / 2;
                    int y2 = WzorcowyBitmapParametry.Height - wykres[iii + 1] / 2;

                    // Other chart names draw every segment; "czestosci" draws a segment only when
                    // both its ends exceed 1, leaving gaps where the series drops to 1 or below.
                    if (nazwa != "czestosci")
                    {
                        graph.DrawLine(Pero, (int)(iii * lamPowW), y, (int)((iii + 1) * lamPowW), y2);
                    }
                    else if (wykres[iii] > 1 && wykres[iii + 1] > 1)
                    {
                        graph.DrawLine(Pero, (int)(iii * lamPowW), y, (int)((iii + 1) * lamPowW), y2);                        
                    }
                }
                graph.Dispose();
                // The same Bitmap is drawn on and returned, so the caller's original image is
                // modified in place.
                wynikowaBitmapa = bit;
            }
            return wynikowaBitmapa;
        }

        /// <summary>
        /// Wczytuje wzorzec z pliku MP3, a gdy sie nie da - z pliku dzwiekowego.
        /// </summary>
        public void DecompressMP3()
        {
            // Decodes only when the path has changed since the last call, so repeated calls for
            // the same exercise keep the already loaded reference.
            if (NazwaPoprzedniegoPliku != SciezkaWzorca)
            {
                try
                {
                    // First tries the file as MP3; any exception, from reading or from loading the
                    // decoded samples, falls back to loading the path as a plain sound file.
                    DORDANOR.speech.MP3Konwerter.DecompressMP3 mp3 = new DORDANOR.speech.MP3Konwerter.DecompressMP3();
                    mp3.ReadFile(SciezkaWzorca);
                    wzorzec.ZgrajSieZTablicy(mp3.result, null);
                }
                catch (Exception)
                {
                    wzorzec.ZgrajSieZPliku(SciezkaWzorca, null);
                }
            }
            // Recorded whether or not MP3 decoding succeeded; an exception from the fallback load
            // leaves the method before this line.
            NazwaPoprzedniegoPliku = SciezkaWzorca;

        }
        /// <summary>
        /// API
        /// </summary>
        /// <param name="SciezkaPliku"></param>
        public void ZaldaujPlikIWszystkoInne(string SciezkaPliku)
        {
            // Must run before DecompressMP3: it sets the path that method reads and takes the
            // length reported by the player for DlugoscWzorca.
            DORDANOR.speech.Ztablicowane.Sinusy.ZrobSie();
            SciezkaWzorca = SciezkaPliku;
            DlugoscWzorcaMplayer = DORDANOR.forms.player.Player.GetAudioLength(SciezkaPliku);
        }
        public int DlugoscWzorca
        {
            get
            {
                return DlugoscWzorcaMplayer;
            }
        }
        public string SciezkaWzorca;
        /// <summary>
        /// Scores filled by WyliczOceny; they keep earlier values when no comparer exists.
        /// </summary>
        public int OcenaCzestosci;
        public int OcenaEnergii;
        public int OcenaTempa;
        public int OcenaPoprawnosci;
        public int OcenaKoncowa;
        public int OcenaSrednia;

        /// <summary>
        /// Wylicza oceny dzwieku i status nagrania
        /// </summary>
        public void WyliczOceny()
        {
            if (m_porownywacz != null)
            {
                DORDANOR.speech.Oceniacze.OcenyKoncowe ocoToj = new DORDANOR.speech.Oceniacze.OcenyKoncowe();
                
                OcenaCzestosci = ocoToj.OcenTo(m_porownywacz.WynikiOcen, "Czestosci", true);
                OcenaEnergii = ocoToj.OcenTo(m_porownywacz.WynikiOcen, "energia", true);
                OcenaTempa = ocoToj.OcenTo(m_porownywacz.WynikiOcen, "Tempo", true);
                OcenaPoprawnosci = ocoToj.OcenTo(m_porownywacz.WynikiOcen, "Spektrogram", true);
                OcenaKoncowa = ocoToj.OcenTo(m_porownywacz.WynikiOcen, "Wszytsko", true);
                // Two parts final score to one part mean of the four partial scores; with a final
                // score of 80 and partials 60, 70, 50 and 80 the mean is 65, giving (160 + 65) / 3
                // = 75 after truncation.
                OcenaSrednia = (int)((2.0 * OcenaKoncowa + (OcenaCzestosci + OcenaEnergii + OcenaTempa + OcenaPoprawnosci) / 4.0) / 3.0);
            }

            // Picks a localised message and the success flag from the normalisation status; any
            // other status leaves both as they were.
            switch (zgrany.WynikNormalizacjiDzwieku)
            {
                case (DORDANOR.speech.Dzwieki.ObudowaneDaneDzwieku.STATUS.OK):
                    StatusDzwieku = DORDANOR.data.Txt.get("learn.speech.record-ok");
                    wasOK = true;
                    break;
                case (DORDANOR.speech.Dzwieki.ObudowaneDaneDzwieku.STATUS.TOO_LOUD):
                    StatusDzwieku = DORDANOR.data.Txt.get("learn.speech.record-too-loud");
                    wasOK = false;
                    break;
                case (DORDANOR.speech.Dzwieki.ObudowaneDaneDzwieku.STATUS.TOO_QUIET):
                    StatusDzwieku = DORDANOR.data.Txt.get("learn.speech.record-too-quiet");
                    wasOK = false;
                    break;
                default:
                    break;
            }



        }
        /// <summary>
        /// Copies the text, turning each space into ileSpacji + 1 spaces: "a b" with 1 becomes "a
        /// b" and with 0 is unchanged. Output passes through a fixed 1000-character buffer.
        /// </summary>
        private string DodajSpacje(string tekst, int ileSpacji)
        {
            char[] res = new char[1000];
            int Dlu = tekst.Length;
            string Spa = " ";
            int ind = 0;
            int ss;
            int iss;
            for (ss = 0; ss < Dlu; ss++)
            {
                if (tekst[ss] != Spa[0])
                {
                    res[ind] = tekst[ss];
                    ind++;

                }
                else
                {
                    for (iss = 0; iss < ileSpacji + 1; iss++)
                    {
                        res[ind] = Spa[0];
                        ind++;
                    }
                }
            }
            string rr = "";
            int si;
            for (si = 0; si < ind; si++)
            {
                rr = rr + res[si];
            }
            return rr;
        }
        /// <summary>
        /// Funkcja rysuje tekst w pozadanym rozmiarze czcionki. Jak ma wysyzkosc 8 ze zwyklym fontem, to bedzie to wygladac w miare kraso
        /// </summary>
        /// <param name="tekst"></param>
        /// <param name="RozmiarCzcionki"></param>
        /// <returns></returns>
        public string NarysujText(string tekst, int RozmiarCzcionki)
        {
            string zawartoscTab = tekst;
            char[] DIN = new char[1000];
            // Cells per source character: with width 548, font size 8 and an 11-character text,
            // 548 / (8 * 10) = 6.85, so character jj ends its slot once the output reaches (jj +
            // 1) * 6.85 cells.
            double szatka = (double)(WzorcowyBitmapParametry.Width)/(double)(RozmiarCzcionki * (zawartoscTab.Length - 1));
            int licz = 0;
            string PUSTY = " ";
            string PODK = "_";
            int DSZ = zawartoscTab.Length;
            string orgTab = zawartoscTab;
            int iii;
            // Two passes over the same buffer, first with the text as is, then with every space
            // doubled; the second pass overwrites DIN from the start, and any cells the first pass
            // reached beyond the second's end keep their first-pass content.
            for (iii = 0; iii < 2; iii++)
            {
              
                string POP = zawartoscTab;
                zawartoscTab = DodajSpacje(orgTab, iii);
                bool BylePodkreslenia = false;
                licz = 0;
                DSZ = zawartoscTab.Length;
                szatka = (double)(WzorcowyBitmapParametry.Width) / (double)(RozmiarCzcionki * (zawartoscTab.Length - 1));

                int jj;
                for (jj = 0; jj < DSZ; jj++)
                {
                    DIN[licz] = zawartoscTab[jj];
                    licz++;
                    // Pads until the output reaches the end of this character's slot; the last
                    // character is padded with spaces only.
                    while (licz < ((jj + 1) * szatka))
                    {

                        if (jj == (DSZ - 1))
                        {
                            DIN[licz] = PUSTY[0];
                            licz++;
                        }
                        else
                        {
                            // An underscore joins two adjacent non-space characters; padding next
                            // to a space stays blank.
                            if ((zawartoscTab[jj] != PUSTY[0]) && (zawartoscTab[jj + 1] != PUSTY[0]))
                            {
                                BylePodkreslenia = true;
                                DIN[licz] = PODK[0];
                                licz++;
                            }
                            else
                            {
                                DIN[licz] = PUSTY[0];
                                licz++;
                            }
                        }
                    }

                }
                if (BylePodkreslenia == false)
                {
                    zawartoscTab = POP;
                }
            }

            string dsds = "";
            int b;
            // All 1000 buffer cells are appended, unfilled ones as the null character, then the
            // line is framed by four leading and eight trailing spaces.
            for (b = 0; b < DIN.Length; b++)
            {
                dsds = dsds + DIN[b];
            }
            dsds = "    " + dsds + "        ";

            return dsds;
        }


    }
}
