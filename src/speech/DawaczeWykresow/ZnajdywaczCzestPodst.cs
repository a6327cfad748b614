/*
 * Builds a per-window curve of period-like distances, in samples, from a sound array and then
 * reshapes it in place. ZnajdzCzestPodst or the older lag search ZnajdywaczCzestPodstStare must
 * run first, because each fills the shared CzestPodst array. OdbijWpionie, NormalizatorCzestPodst
 * and WyrownywaczZer then rewrite that array, and ZwrocCzestPodst hands it out. A zero in the
 * array marks a window with no usable distance. Only ZnajdzCzestPodst sets DlugoscIn, which
 * NormalizatorCzestPodst reads before updating WartoscSrednia.
 */
using System;
using DORDANOR.speech.PodsFuncje;

namespace DORDANOR.speech.DawaczeWykresow
{
    /// <summary>
    /// Oblicza czestotliwosc podstawowa dzwieku analizujac jego najwieksze maksima.
    /// </summary>
    class ZnajdywaczCzestPodst:MaximaClass
    {
        /// <summary>
        /// Daje klasie poniekad statysytczne ino srednia z czestotliwosci obliczonej do uzytku jak cos
        /// </summary>
        public int WartoscSrednia;

        /// <summary>
        /// Czestotliwsc podstawowa wykresowa
        /// </summary>
        private short[] CzestPodst;

        /// <summary>
        /// Liczba badan ostatniej analizy.
        /// </summary>
        private int DlugoscIn;

        /// <summary>
        /// oblicza okno hamminga
        /// </summary>
        /// <param name="wejscie"></param>
        /// <returns></returns>
        private short[] oknoHamminga(short[] wejscie)
        {
            short[] wyjscie = new short[wejscie.Length];
            int Nh = wejscie.Length;
            float alfa = (float)2 * (float)Math.PI;
            for (int i = 0; i < Nh; i++)
            {
                // Multiplies each sample by 0.54 − 0.46·cos(2π(i−1)/(Nh−1)) and truncates the
                // product back to short, leaving the input array untouched.
                wyjscie[i] = (short)((0.54 - 0.46 * Math.Cos((alfa * (i - 1)) / (Nh - 1)))*(double)wejscie[i]);
            }
            return wyjscie;
        }

        /// <summary>
        /// Znajduje czestotliwasc podstawowa analizujac poszczegolne czesci zdania
        /// </summary>
        /// <param name="PlikIn"></param>
        /// <param name="SzerokoscOkna"></param>
        public void ZnajdzCzestPodst(short[] PlikIn, int SzerokoscOkna,int IleWokolBadamy,int CoIleMaximum,int IleProcentMaksimum)
        {
            // Kept so NormalizatorCzestPodst can require non-zero values in more than a tenth of
            // the windows before updating WartoscSrednia.
            this.DlugoscIn = SzerokoscOkna;
            short[] wyniki = new short[SzerokoscOkna];

            // Rounded down: 16000 samples in 100 windows gives 160 per window, and any remainder
            // at the end is never looked at.
            int IleSampliNaJednoBadanie = PlikIn.Length / SzerokoscOkna;

            // wybiera kolejne badania badania
            for (int i = 0; i < SzerokoscOkna; i++)
            {
                // wybiera okolice danego badania
                short[] wokol = new short[IleWokolBadamy * 2];
                int iter = 0;

                // The neighbourhood is centred on window i and reaches IleWokolBadamy samples each
                // way, clipped to the input. With 160-sample windows and IleWokolBadamy 200,
                // window 0 runs from max(80 − 200, 0) = 0 to 279, so only 280 of the 400 slots are
                // filled and the rest stay zero.
                for (int u = Math.Max(i * IleSampliNaJednoBadanie + IleSampliNaJednoBadanie / 2 - IleWokolBadamy, 0); u < Math.Min(i * IleSampliNaJednoBadanie + IleSampliNaJednoBadanie / 2 + IleWokolBadamy, PlikIn.Length); u++)
                {
                    wokol[iter] = PlikIn[u];
                    iter++;
                }



                int MAX = int.MinValue;
                int min = int.MaxValue;

                DORDANOR.speech.ObrabiaczeWykresow.Wygladzacz wyg = new DORDANOR.speech.ObrabiaczeWykresow.Wygladzacz();

                // Smoothed with Wygladzacz arguments 24 and 2; the range scan below skips 24
                // entries at each end of the result.
                short[] wokol2 = wyg.WygladzaWykres(wokol, 24, 2);



               for(int u = 24; u < wokol2.Length-24; u++)
               {
                    MAX = Math.Max(wokol2[u], MAX);
                    min = Math.Min(wokol2[u], min);
               }

              int odlMaxMaxiamaSamplowania = 0;
              // Extrema are sought only when the scaled peak is positive and the scaled trough
              // negative. MAX 1000, min −800 and 30 percent give thresholds 300 and −240;
              // otherwise the window keeps distance 0.
              if (MAX * IleProcentMaksimum / 100 > 0 && min * IleProcentMaksimum / 100 < 0)
              {
                  Maxima[] maxymalne = this.ZnajdzMaximaZWarunkami(wokol2, CoIleMaximum, MAX * IleProcentMaksimum / 100, min * IleProcentMaksimum / 100);
                  odlMaxMaxiamaSamplowania = OdlegloscPomiedzyMaximami(maxymalne);

              }
                wyniki[i] = (short)odlMaxMaxiamaSamplowania;
                // Distances under 30 samples count as no result.
                if (odlMaxMaxiamaSamplowania < 30)
                {
                    wyniki[i] = 0;
                }
            }
            CzestPodst = wyniki;
        }

        /// <summary>
        /// Turns alternating peaks and troughs into one distance. A run of one type only moves the
        /// reference point forward, and each change of type adds the gap from the last extremum,
        /// grouped by whether it ends on a maximum or a minimum. Peaks at 0, 22, 42 and troughs at
        /// 10, 30 give gaps 10, 12, 8, 12, so (12+8)/2 + 42/4 + (12+10)/2 = 10 + 10 + 11 = 31.
        /// </summary>
        private int OdlegloscPomiedzyMaximami(Maxima[] maxima)
        {
            int wynik = 0;
            int razyIleSprawdzalem = 0;
            int Suma = 0;
            int mniejszeMax = int.MaxValue;
            int MniejszeMin = int.MaxValue ; 
            int wiekszeMax = int.MinValue;
            int WiekszeMun = int.MinValue;
            // With three or fewer extrema, fewer than three type changes, or one type never
            // reached, the result stays 0.
            if(maxima.Length > 3 ){
                Maxima aktualny = maxima[0];
                for(int i = 1;i < maxima.Length;i++){
                    if(maxima[i].typ != aktualny.typ){
                        if(maxima[i].typ == TypMaximum.Maximum){
                            mniejszeMax = Math.Min(mniejszeMax, maxima[i].X - aktualny.X);
                            wiekszeMax = Math.Max(wiekszeMax,   maxima[i].X - aktualny.X);
                        }
                        if(maxima[i].typ == TypMaximum.Minimum){
                            MniejszeMin = Math.Min(MniejszeMin, maxima[i].X - aktualny.X);
                            WiekszeMun = Math.Max(WiekszeMun,   maxima[i].X - aktualny.X);
                        }
                        Suma += maxima[i].X - aktualny.X;
                        aktualny = maxima[i];
                        razyIleSprawdzalem++;

                    }
                    else
                    {
                        aktualny = maxima[i];
                    }
                }
            }

            if( razyIleSprawdzalem > 2 && wiekszeMax != int.MinValue && WiekszeMun != int.MinValue){
                wynik = (mniejszeMax+MniejszeMin)/2 + Suma / razyIleSprawdzalem + (wiekszeMax + WiekszeMun ) / 2;
            }

            return wynik;
        }

        private Maxima[] ZnajdzMaximaZWarunkami(short[] wejscie, int CoIleMaximum, int OdIleMaximum ,int OdIleMinimum)
        {
            Maxima[] wynik = new Maxima[wejscie.Length];
            int it =0;
            // Only positions with a full ±CoIleMaximum neighbourhood are tested, so the first and
            // last CoIleMaximum samples never become extrema.
            for (int i = CoIleMaximum; i < wejscie.Length - CoIleMaximum; i++)
            {
                int MaxWydl = int.MinValue;
                int minWydl = int.MaxValue;
                //sprawdza okolice
                for (int uu = -CoIleMaximum; uu <= CoIleMaximum; uu++)
                {
                    minWydl = Math.Min(minWydl, wejscie[i + uu]);
                    MaxWydl = Math.Max(MaxWydl, wejscie[i + uu]);
                }
                //Jezeli maximum to sprawdza
                if (wejscie[i] == MaxWydl)
                {
                    int j = 0;
                    int g = i;
                    //sprawdza czy zdaze podamienia spyvki ija
                    for (; j < CoIleMaximum && g + j < wejscie.Length; j++)
                    {
                        if (wejscie[g + j] == MaxWydl)
                        {
                            g = g + j;
                            j = 0;
                        }
                    }
                    if (wejscie[i] > OdIleMaximum)
                    {
                        wynik[it].X = (g + i) / 2;
                        wynik[it].Y = wejscie[i];
                        wynik[it].typ = TypMaximum.Maximum;
                        it++;
                    }
                    // Jumping to g skips the rest of the flat top, so a plateau yields a single
                    // extremum.
                    i = g;
                }
                if (wejscie[i] == minWydl)
                {
                    int j = 0;
                    int g = i;
                    //sprawdza czy zdaze podamienia spyvki ija
                    for (; j < CoIleMaximum && g + j < wejscie.Length; j++)
                    {
                        if (wejscie[g + j] == minWydl)
                        {
                            g = g + j;
                            j = 0;
                        }
                    }
                    // Minima end up at index i, the start of their run, because the second
                    // assignment to X replaces the midpoint.
                    if (wejscie[i] < OdIleMinimum)
                    {
                        wynik[it].X = (g + i) / 2;
                        wynik[it].X = i ;
                        wynik[it].Y = wejscie[i];
                        wynik[it].typ = TypMaximum.Minimum;
                        it++;
                    }
                    i = g;
                }
            }
            Maxima[] wynik2 = new Maxima[it];
            for (int i = 0; i < it; i++)
            {
                wynik2[i] = wynik[i];
            }
            return wynik2;
        }




        /// <summary>
        /// Odbija niezerowe wartosci czestotliwosci podstawowej wzgledem wartosci oczekiwanej.
        /// </summary>
        /// <param name="WartoscOczekiwana">Wartosc wzgledem ktorej odbijamy</param>
        public void OdbijWpionie(int WartoscOczekiwana)
        {
            for (int i = 0; i < CzestPodst.Length; i++)
            {
                if (CzestPodst[i] != 0)
                {
                    // With 100 expected, 130 becomes 70 and 250 is floored to 0, which then reads
                    // as no result.
                    CzestPodst[i] = (short)Math.Max((2 * WartoscOczekiwana - CzestPodst[i]), 0);
                }
            }
        }

        /// <summary>
        /// For each block, tries lags 20 to 299 and keeps the one whose summed difference between
        /// the block and its shifted copy, scaled by the block's magnitude, is lowest. Does not set
        /// DlugoscIn.
        /// </summary>
        public void ZnajdywaczCzestPodstStare(short[] PlikIn, int SzerokoscOkna)
        {
            int IleSampliNaJednoBadanie = PlikIn.Length / SzerokoscOkna;
            int ZacznijOd = 20;
            int SkonczNa = 300;

            short[] wyniki = new short[SzerokoscOkna];

            // The bound leaves room for a block plus the largest lag, so the final blocks are
            // skipped and their entries stay 0.
            for (int i = 0; i < PlikIn.Length - IleSampliNaJednoBadanie - SkonczNa; i += IleSampliNaJednoBadanie)
            {

                int ileZlych = 0;
                double Sumator = 0;
                int NajmniejszeWyniki = 0;

                short bylo = PlikIn[i];
                double Min = double.MaxValue;
                for (int u = ZacznijOd; u < SkonczNa; u += 1)
                {
                    long j = 0;
                    long dzielnik18Hz = 0;
                    //przeskakuje i sprawdza czy najlepiej dobrana dolgosc to autokorelacja
                    for (int k = 0; k < IleSampliNaJednoBadanie; k += 5)
                    {
                        dzielnik18Hz += (long)(100d * Math.Abs(0.01 * PlikIn[i + k]));
                        j += (long)Math.Abs(PlikIn[i + k] - PlikIn[u + i + k]);
                    }
                    // Computed in long arithmetic, so the score is a whole number; the +1 keeps a
                    // silent block from dividing by zero.
                    double x = 50 * j / (dzielnik18Hz + 1);
                    Sumator += x;

                    // Counts lags scoring more than twice the best so far. The count resets on
                    // each new best, and more than 15 ends the lag search.
                    if (Min * 2d < x)
                    {
                        ileZlych++;
                    }
                    if (ileZlych > 15)
                    {
                        u = SkonczNa;
                    }
                    // u / SkonczNa is integer division and is 0 for every tested lag, so Min is
                    // simply the lowest score so far.
                    Min = Math.Min(Min, x + u / SkonczNa);
                    // A new best lag goes straight into the block's slot; a best at the last lag,
                    // 299, zeroes it instead.
                    if (x == Min)
                    {
                        ileZlych = 0;
                        if (i / IleSampliNaJednoBadanie < SzerokoscOkna && i / IleSampliNaJednoBadanie < SzerokoscOkna)
                        {
                            wyniki[i / IleSampliNaJednoBadanie] = (short)u;
                        }
                        if (u == SkonczNa - 1 && i / IleSampliNaJednoBadanie < SzerokoscOkna)
                        {
                            wyniki[i / IleSampliNaJednoBadanie] = 0;
                        }
                        NajmniejszeWyniki = u;
                    }
                }

                if (NajmniejszeWyniki < ZacznijOd * 2 && i / IleSampliNaJednoBadanie < SzerokoscOkna)
                {
                    wyniki[i / IleSampliNaJednoBadanie] = 0;
                }

                // A best score above 0.8 of the average means no clear dip. The sum holds only the
                // lags actually tried but is still divided by 280.
                if (Min > 0.8 * Sumator / (SkonczNa - ZacznijOd) && i / IleSampliNaJednoBadanie < SzerokoscOkna)
                {
                    wyniki[i / IleSampliNaJednoBadanie] = 0;
                }

            }

            CzestPodst = wyniki;
        }

        public void NormalizatorCzestPodst(int WartoscOczekiwana)
        {
            int iloscPunktow = 0;
            long sumaCzestotliwosci = 0;
            for (int i = 0; i < CzestPodst.Length; i++)
            {
                if (CzestPodst[i] != 0)
                {
                    iloscPunktow++;
                    sumaCzestotliwosci += CzestPodst[i];
                }
            }
            // Dividing by count + 1 pushes the scaled non-zero mean above WartoscOczekiwana.
            // Values 100 and 120 with 110 expected give 110 / (220 / 3) = 1.5, making them 150 and
            // 180.
            double nMnoznob = WartoscOczekiwana / ((double)sumaCzestotliwosci / (double)(iloscPunktow + 1));
            for (int i = 0; i < CzestPodst.Length; i++)
            {
                CzestPodst[i] = (short)(CzestPodst[i] * nMnoznob);
            }
            // WartoscSrednia takes the mean before scaling, 110 in that example. With too few
            // non-zero windows it keeps its earlier value.
            if (iloscPunktow > this.DlugoscIn / 10)
            {
                WartoscSrednia = (int)(sumaCzestotliwosci / iloscPunktow);
            }
        }

        public void WyrownywaczZer(int ileCzesci, int IleProcentMusiZero)
        {
            int IleSampliNaJednoBadanie = CzestPodst.Length / ileCzesci;

            short[] newCzestPodst = new short[CzestPodst.Length];
            for (int i = 0; i < CzestPodst.Length; i++)
            {
                newCzestPodst[i] = CzestPodst[i];
            }
            long sredniaCzestotliwosci = 0;
            int licznik = 0;
            for (int i = 0; i < CzestPodst.Length; i++)
            {
                if (CzestPodst[i] != 0)
                {
                    licznik++;
                    sredniaCzestotliwosci += CzestPodst[i];
                }
            }

            // Mean of the non-zero values, used to scale the jump limits; 0 if every value is
            // zero.
            int max22 = 0;
            if (licznik > 0)
            {
                max22 = (int)(sredniaCzestotliwosci / licznik);
            }

            for (int i = 1; i < CzestPodst.Length-1; i++)
            {
                int wczesniej = i-1;
                while (CzestPodst[wczesniej] == 0 && wczesniej > 0) { wczesniej--; }
                int pozniej = i + 1;
                while (CzestPodst[pozniej] == 0 && pozniej < CzestPodst.Length -1) { pozniej++; }

                // Uses the nearest non-zero neighbour on each side and reads the unmodified
                // CzestPodst. With a mean of 160, a point is dropped when it jumps more than 20
                // from the previous value or more than 80 from the next.
                if (Math.Abs(CzestPodst[i] - CzestPodst[wczesniej]) > max22/8
                    || Math.Abs(CzestPodst[i] - CzestPodst[pozniej]) > max22/2 )
                    
                {
                    newCzestPodst[i] = 0;
                }
            }

            int mnogosc = 0;
            for (int i = 0; i < CzestPodst.Length; i++)
            {
                if (newCzestPodst[i] != 0)
                {
                    mnogosc++;
                }
                CzestPodst[i] = newCzestPodst[i];
                newCzestPodst[i] = 0;
            }

            // Eliminuje syf z samogloski
            int IleZerBlokujemy = (int)((double)IleSampliNaJednoBadanie * (double)((double)IleProcentMusiZero / 100d));
            // Each position checks the block − 1 values before it, so entries in the first block
            // are never written and end up 0.
            for (int i = IleSampliNaJednoBadanie; i < CzestPodst.Length; i++)
            {
                int ilez = 0;
                //sumuje zera
                for(int j = 1;j < IleSampliNaJednoBadanie;j++){
                    if (CzestPodst[i - j] == 0)
                    {
                        ilez++;
                    }
                }
                //odcina wszystko jezeli ma za malo zer
                if (ilez > IleZerBlokujemy)
                {
                    // Clears the preceding entries, and later steps never rewrite them. A block of
                    // 10 at 50% gives a limit of 5, so 6 zeros among the 9 prior values clear
                    // them.
                    for (int j = 1; j < IleSampliNaJednoBadanie; j++)
                    {
                        newCzestPodst[i - j] = 0;
                    }
                }
                else if(CzestPodst[i] == 0){
                    // Fills a zero with the mean of non-zero values from i − block/2 up to the
                    // smaller of i + block/2 and length − block/2; with none found it stays 0.
                    int srMin = 0;
                    int srNum = 0;
                    for(int j = Math.Max(i - IleSampliNaJednoBadanie/2, 0);j < Math.Min(i+IleSampliNaJednoBadanie/2,CzestPodst.Length - IleSampliNaJednoBadanie/2);j++){
                        if(CzestPodst[j] != 0){
                            srMin+=CzestPodst[j];
                            srNum++;
                        }
                    }
                    if (srNum > 0)
                        newCzestPodst[i] = (short)(srMin / srNum);
                }
                else
                {
                    newCzestPodst[i] = CzestPodst[i];
                }

            }

            // Replaces the reference, so an array handed out earlier by ZwrocCzestPodst no longer
            // tracks later steps.
            CzestPodst = newCzestPodst;
        }

        /// <summary>
        /// Zwraca spektogram Podst
        /// </summary>
        public short[] ZwrocCzestPodst
        {
            // Returns the stored array itself, so changes made by a caller feed later steps. It is
            // null until one of the two finding methods has run.
            get
            {
                return CzestPodst;
            }
        }
    }
}
