using System;

namespace DORDANOR.speech.Dzwieki
{
    /// <summary>
    /// Glowna klasa dzwiekowa. Ona sie powinna zajmowac normalizacja. wymiana formatu danych.
    /// I najeniej jednym wywolwaniem ustawic WAVe. Operacja na wejsciu. 
    /// </summary>
    class Dzwiek
    {
        /// <summary>
        /// Ile probek wyciac z przodu dzwieku
        /// </summary>
        private int IleWyciacZPrzodu;

        /// <summary>
        /// Ile probek wyciac z tylu dzwieku
        /// </summary>
        private int IleWyciacZTylu;

        /// <summary>
        /// Probki dzwieku
        /// </summary>
        private short[] TabDziek;

        /// <summary>
        /// Zgrywa sie z tablicy podanej jako parametr;
        /// </summary>
        /// <param name="wejscie"></param>
        public void ZgrajSieZTablicy(short[] wejscie)
        {
            // The array is stored by reference, not copied. ZnormalizujSie and PreAmfaza later
            // change the caller's array in place.
            TabDziek = wejscie;
        }

        /// <summary>
        /// Importuje dzwiek z pliku
        /// </summary>
        /// <param name="Sciezka">scierzka do pliku</param>
        public void ZgrajSieZPliku(String Sciezka)
        {
            String sc = Sciezka;
            WaveLib.WaveFile wf = new WaveLib.WaveFile(sc);
            wf.Read();
            short[] tab = new short[wf.Data.NumSamples];
            for (int i = 0; i < (int)wf.Data.NumSamples; i++)
            {
                tab[i] = wf.Data[i];
            }
            TabDziek = tab;
        }
       
        /// <summary>
        /// Normalizuje wzmocnienie dzwieku. Stara sie go wzmocnic tak aby mial ParamNormalizacji % 
        /// maxa przeciwnego. 
        /// 100% to max * -max.
        /// jednak jezeli dzwiek bylby zbyt cichy to nie siegamy do aby nie powstal szum.
        /// </summary>
        /// <param name="DoIluProcent">Parametr normalizowania. Powinien byc 100 w normalic. 
        /// Podane w procentach jak daleko fala nagrania siega wzgledem maxa i minimum(zmienne maxymalne</param>
        /// <param name="JakiMnoznikJestZaDuzy">Odrzuca meose do ktorych trzeba wzmacniac za mocno.</param>
        /// <param name="JakiMnoznikJestZaMaly">Reakcja na meosa na zbyt miekie</param>
        /// <returns>Zwraca status czy mnoznik nie jest za duzy czy za maly(szum)</returns>
        public ObudowaneDaneDzwieku.STATUS ZnormalizujSie(int DoIluProcent, double JakiMnoznikJestZaDuzy, double JakiMnoznikJestZaMaly)
        {
            int max = 0;

            for (int i = 0; i < TabDziek.Length; i++)
            {
                // Dividing by 10 before Math.Abs keeps the argument an int, so a sample of -32768
                // cannot overflow Math.Abs(short). The peak is rounded down to a multiple of 10,
                // e.g. 12345 becomes 12340, and samples within -9..9 count as 0.
                max = Math.Max(10 * (Math.Abs(TabDziek[i] / 10)), max);
            }

            // The +1 is added to the ratio, not to max. Example: 100 percent with max 16380 gives
            // 32767/16380 ≈ 2.0, plus 1, giving ≈ 3.0. When max is 0 the ratio is infinite, so the
            // limit check below fires.
            double mnoznik = (((double)DoIluProcent / 100) * (double)((double)0x7FFF/(double)max + 1));

            // A multiplier that is too large silences every sample, and the call reports
            // TOO_QUIET.
            if(mnoznik > JakiMnoznikJestZaDuzy){

                mnoznik = 0;
            }

            for (int i = 0; i < TabDziek.Length; i++)
            {
                // The product is cast to short in unchecked context, so out-of-range values wrap
                // instead of clipping.
                TabDziek[i] = (short)(TabDziek[i] * mnoznik);
            }
            if (mnoznik == 0)
            {
                return ObudowaneDaneDzwieku.STATUS.TOO_QUIET;
            }

            // This check comes after the zero check. The samples have already been scaled by the
            // time TOO_LOUD is returned.
            if (mnoznik < JakiMnoznikJestZaMaly )
            {
                return ObudowaneDaneDzwieku.STATUS.TOO_LOUD;
            }
            return ObudowaneDaneDzwieku.STATUS.OK;
        }

        /// <summary>
        /// Zwraca obcieta tablice wejsciowa;
        /// </summary>
        /// <returns></returns>
        public Int16[] ZworocDzwiek()
        {
            // If WytnijCiszePrzodTyl has not run, both trims are 0 and the whole sound is copied.
            // Even then, the percent margin of 10 zeroes the first 10 and the last 9 output
            // samples.
            Int16[] a = new short[TabDziek.Length - this.IleWyciacZPrzodu - this.IleWyciacZTylu];
            for (int i = 0; i < a.Length; i++)
            {
                // After trimming, the front cut can be negative because the margin is subtracted
                // from it. Output positions that would read before index 0 stay zero as padding.
                if (i > -IleWyciacZPrzodu && i < TabDziek.Length - this.IleWyciacZPrzodu)
                {
                    a[i] = TabDziek[i + IleWyciacZPrzodu];
                    // The margin samples at both ends are silenced in the output.
                    if (i < this.IleDodacZPrzoduIZTylu)
                    {
                        a[i] = 0;
                    }
                    if (i > a.Length - this.IleDodacZPrzoduIZTylu)
                    {
                        a[i] = 0;
                    }
                }
                else
                {
                    a[i] = 0;
                }
            }

            // Sprawdza czy generoannoa tablica z wndow. kontener dzwieku nie jest za mala wsumie.
            // dla vav przyjmuie ze vav to kontener. przeciez to nadal kontener. ale lepiej wygenerowac wtedy dodatkowy wave.
            if (a.Length < 2048)
            {
                // A result shorter than 2048 samples is replaced by 2048 zero samples, and the
                // trimmed content is discarded.
                a = new short[2048];
            }
            
            return a;
        }

        /// <summary>
        /// Wycina ciszę metoda spektrogramowowo patrzową.
        /// </summary>
        /// <param name="IleNieJestCisza">Ile dzwieku powinien zawierac wykresek aby za niego uznac</param>
        /// <param name="GruboscWygladzenia"> Pogrubienie wygladzenia :D</param>
        /// <param name="CzyDzwiekZMikrofonu">Mowi czy dzwiek jest przechwycony z mikrofonu. Jezeli jest to: 1 wykres ma inną głośność z przodu a z tylu</param>
        public void WytnijCiszePrzodTyl(int IleNieJestCisza,int GruboscWygladzenia,bool CzyDzwiekZMikrofonu)
        {
            DORDANOR.speech.ObrabiaczeWykresow.Wygladzacz  wyg = new DORDANOR.speech.ObrabiaczeWykresow.Wygladzacz();


            int IleNieJestCisza2 = IleNieJestCisza;
            if (CzyDzwiekZMikrofonu)
            {
                IleNieJestCisza2 =(int)(IleNieJestCisza * DORDANOR.speech.Ztablicowane.PoziomSzumu.mnoznikSzumu);
            }


            // Frame count is 300 per 16000 samples, e.g. 48000 samples give 900 frames. Fewer than
            // 54 samples give 0 frames, and then both scans are skipped.
            int smp = 300 * TabDziek.Length / 16000;
            DORDANOR.speech.Spektrogramy.Spektrogram spek = new DORDANOR.speech.Spektrogramy.Spektrogram(TabDziek, smp, 64, 4);
            short[] wyk = spek.DajWykresEnergiiZWycinciemZDolu();
            if ( wyk.Length > 0)
                wyk[0] = 0;

            if (CzyDzwiekZMikrofonu)
            {
                int max = 0;
                short[] wykMalenKosmos = wyg.WygladzaWykres(wyk, GruboscWygladzenia, 2);
                
                for (int g = 0; g < wykMalenKosmos.Length; g++)
                {
                    max = Math.Max(max, wykMalenKosmos[g]);
                }

                // Multiplication comes before division to keep integer precision. The threshold is
                // rescaled to the smoothed peak, so a peak of 4000 doubles it and a peak of 1000
                // halves it.
                IleNieJestCisza2 = IleNieJestCisza2 * max / 2000;
            }

            // The lightly smoothed curve (width 4) refines edges; the heavily smoothed wyk only
            // locates the sound region.
            short[] wykMaleWlosy = wyg.WygladzaWykres(wyk, 4, 2);

            if (CzyDzwiekZMikrofonu)
            {
                wyk = wyg.WygladzanieMedianowe(wyk, 32);
            }
            else
            {
                wyk = wyg.WygladzaWykres(wyk, GruboscWygladzenia , 1);
            }
          
            // Finds the first frame above the threshold in wyk, then moves to the first frame from
            // there that is also above it in the light curve. Setting i or u to smp ends a loop.
            for (int i = 0; i < smp; i++)
            {
                if(Math.Abs(wyk[i]) > IleNieJestCisza2){
                    this.IleWyciacZPrzodu = i;
                    for(int u = i;u < smp;u++)
                    {
                        if(Math.Abs(wykMaleWlosy[u]) > IleNieJestCisza2){
                            this.IleWyciacZPrzodu = u;
                            u = smp;
                        }
                    }
                    i = smp;
                }
            }
           
            // Scans back from the end. It also stops once it reaches the front position plus
            // IleDodacZPrzoduIZTylu, so the tail cut never passes the front cut.
            for (int i = smp-1; i > 0; i--)
            {
                if (wyk[i] > IleNieJestCisza2 || i == this.IleWyciacZPrzodu + IleDodacZPrzoduIZTylu)
                {
                    // The tail cut is counted in frames from the end.
                    this.IleWyciacZTylu = smp - i;
                    for(int u = i;u >	this.IleWyciacZPrzodu + IleDodacZPrzoduIZTylu;u--)
                    {
                        if(Math.Abs( wykMaleWlosy[u] )> IleNieJestCisza2){
                            this.IleWyciacZTylu = smp - u;
                            u = 0; 
                        }
                    }
                    i = 0;
                }
            }
            
            // Frames become samples through the integer factor Length/smp, e.g. 48000/900 = 53, so
            // 100 frames become 5300 samples. The remainder is ignored.
            if (smp > 0)
                IleWyciacZPrzodu = IleWyciacZPrzodu * (TabDziek.Length / smp);
            if (smp > 0)
                IleWyciacZTylu = IleWyciacZTylu * (TabDziek.Length / smp);
            // The percentage becomes a sample count, e.g. 10 percent of 37000 kept samples gives
            // 3700. Because the field is overwritten here, a second call reads this sample count
            // instead of a percentage.
            IleDodacZPrzoduIZTylu = IleDodacZPrzoduIZTylu * (TabDziek.Length - this.IleWyciacZPrzodu - this.IleWyciacZTylu) / 100;
            this.IleWyciacZPrzodu -= IleDodacZPrzoduIZTylu;
            this.IleWyciacZTylu -= IleDodacZPrzoduIZTylu;
        }

        /// <summary>
        /// zwraca dlugosc dzweipieku w probak
        /// </summary>
        /// <returns>int</returns>
        public int dlugoscDzwieku()
        {
            return TabDziek.Length;
        }

        /// <summary>
        /// Przefiltrowuje przez wzor tabDzwiek[n] = tab[n] - wsp * tab[n-1]
        /// </summary>
        /// <param name="wspolczynnik">Im wiekszy tym bardziej odseje tonal w dzwieku</param>
        public void PreAmfaza(double wspolczynnik)
        {
            // With fewer than 2 samples the sound is left unchanged.
            if (TabDziek.Length < 2)
                return;
            // Runs backwards so each step uses the unfiltered previous sample. Example:
            // coefficient 0.95 on 1000 after 1000 gives 50.
            for (int i = TabDziek.Length - 1; i > 0; i--)
            {
                TabDziek[i] = (short)(TabDziek[i] - wspolczynnik * TabDziek[i - 1]);
            }
            // Index 0 has no predecessor, so it copies the filtered second sample.
            TabDziek[0] = TabDziek[1];
        }
      /// <summary>
      /// Ile dodac z przodu dzwieku i z tylu dziekuw procentach
      /// </summary>
      int IleDodacZPrzoduIZTylu = 10;
    }
}
