using System;
using DORDANOR.speech.DawaczeWykresow;
using DORDANOR.speech.Oceniacze;
using DORDANOR.speech.Spektrogramy;
using DORDANOR.speech.Ztablicowane;

namespace DORDANOR.speech.Dzwieki
{
    /// <summary>
    /// Cechy jednego dzwieku (wzorca albo nagrania), kazda jako wykres o DlugoscWykresow punktach
    /// w czasie: amplituda, energia, czestosc podstawowa, dzwiecznosc, filtry melowe, cepstrum,
    /// jasnosc, zmiany widma, oraz sam spektrogram (DlugoscWykresow ramek po 128 pasm 0-8 kHz).
    /// </summary>
    [Serializable]
    public class DaneDzwieku
    {
        public bool JestWzorcem;
        /// <summary>
        /// Srednia czestosc podstawowa wzorca (okres w probkach, jak ja liczy ZnajdywaczCzestPodst);
        /// nagranie dostaje ja od wzorca.
        /// </summary>
        public int CzestoscPodstawowaWzorca;

        public short[] m_Amplituda;
        public short[] m_Czestosc;
        public short[] m_Dzwiecznosc;
        public short[] m_Ekstrema;
        public short[] m_Energia;
        public string[] m_Obwiednia;
        public short[] m_wyrazy;
        public short[][] m_ZmianyS;
        public short[] m_ZmianySABS;
        public short[][] m_FiltryMelowe;
        public short[][] m_CepstWspolczynniki;
        public short[] m_OdwrotneWyrazy;
        public short[][] m_Jasnosc;
        public Spektrogram m_Spektrogram;

        /// <summary>
        /// Srednia wykresu czestosci podstawowej: okresy sa przeskalowane tak, aby ich srednia
        /// byla ta wartoscia, i odbite wzgledem niej (wyzszy glos wyzej na wykresie).
        /// </summary>
        private const int SredniaCzestoscNaWykresie = 100;

        /// <summary>
        /// Liczy wszystkie cechy dzwieku. Dzwiek powinien miec co najmniej 2048 probek 16 kHz.
        /// </summary>
        public void ZrobSie(short[] Dzwiek, int DlugoscWykresow)
        {
            Sinusy.ZrobSie();

            m_Amplituda = new RysowaczAmplitudy(Dzwiek, DlugoscWykresow).ZwrocWykres();
            m_Ekstrema = PoliczEkstrema(Dzwiek, DlugoscWykresow);
            m_Czestosc = PoliczCzestosc(Dzwiek, DlugoscWykresow);

            // 256-punktowa transformata: 128 pasm po 62,5 Hz, tak jak skaluje FiltryMeloweICepstralne.
            Spektrogram spek = new Spektrogram(Dzwiek, DlugoscWykresow, 256, 1);
            m_Energia = spek.DajWykresEnergii();
            if (parametry.gammaCorectionNapoczatku)
            {
                // PoziomGammaCorection is the level at which the curve bends (half of full scale).
                spek.gammaCorection(short.MaxValue / parametry.PoziomGammaCorection);
            }

            m_Dzwiecznosc = spek.DajWykresZminaDzwi();
            m_wyrazy = spek.DajWykresWyrazow(4);
            m_OdwrotneWyrazy = spek.DajOdwrotnyWykresWyrazow(4);
            m_ZmianyS = new short[][] { spek.ZmianySpektrogramu(2), spek.ZmianySpektrogramu(4), spek.ZmianySpektrogramu(8) };
            m_ZmianySABS = spek.ZmianySpektrogramuABS(4);

            // Five mel bands (Hz): 100-700, 500-1300, 1000-2200, 1800-3500, 3000-6000.
            int[] pasma = { 100, 700, 500, 1300, 1000, 2200, 1800, 3500, 3000, 6000 };
            m_FiltryMelowe = new short[pasma.Length / 2][];
            for (int i = 0; i < m_FiltryMelowe.Length; i++)
                m_FiltryMelowe[i] = spek.DajFiltrMelowy(128 * pasma[2 * i] / 8000, 128 * pasma[2 * i + 1] / 8000);

            m_CepstWspolczynniki = new FiltryMeloweICepstralne().DajCepstralne(spek, 8);

            double[] stosunki = { 0.25, 0.5, 1, 2, 4, 8, 16 };
            m_Jasnosc = new short[stosunki.Length][];
            for (int i = 0; i < stosunki.Length; i++)
                m_Jasnosc[i] = spek.JasnoscDzwieku(stosunki[i]);

            m_Spektrogram = spek;
        }

        /// <summary>
        /// Kontur czestosci podstawowej: okresy z ZnajdywaczCzestPodst, oczyszczone z pojedynczych
        /// skokow, sprowadzone do wspolnej sredniej i odbite, tak ze wyzszy ton to wyzszy wykres;
        /// 0 tam, gdzie dzwiek nie jest dzwieczny.
        /// </summary>
        private short[] PoliczCzestosc(short[] Dzwiek, int DlugoscWykresow)
        {
            ZnajdywaczCzestPodst zn = new ZnajdywaczCzestPodst();
            // 50 ms around each point, extrema at least 20 samples (1.25 ms) apart, above 40% of the peak.
            zn.ZnajdzCzestPodst(Dzwiek, DlugoscWykresow, 400, 20, 40);
            zn.WyrownywaczZer(DlugoscWykresow / 10, 60);
            zn.NormalizatorCzestPodst(SredniaCzestoscNaWykresie);
            if (JestWzorcem)
                CzestoscPodstawowaWzorca = zn.WartoscSrednia;
            zn.OdbijWpionie(SredniaCzestoscNaWykresie);
            return zn.ZwrocCzestPodst;
        }

        /// <summary>
        /// Liczba ekstremow lokalnych przebiegu na kazdy punkt wykresu (duzo przy glosce
        /// szumiacej, malo przy samoglosce).
        /// </summary>
        private short[] PoliczEkstrema(short[] Dzwiek, int DlugoscWykresow)
        {
            short[] wynik = new short[DlugoscWykresow];
            int naPunkt = Dzwiek.Length / DlugoscWykresow;
            for (int p = 0; p < DlugoscWykresow; p++)
            {
                int ile = 0;
                for (int i = Math.Max(1, p * naPunkt); i < (p + 1) * naPunkt && i + 1 < Dzwiek.Length; i++)
                {
                    if ((Dzwiek[i] > Dzwiek[i - 1] && Dzwiek[i] >= Dzwiek[i + 1]) || (Dzwiek[i] < Dzwiek[i - 1] && Dzwiek[i] <= Dzwiek[i + 1]))
                        ile++;
                }
                wynik[p] = (short)ile;
            }
            return wynik;
        }
    }
}
