/*
 * Prepares short-valued chart data. An input series is copied into internal storage and normalised
 * with NormalizerWykresow, with or without a prior Wygladzacz smoothing pass.
 * TransformujSieIStworzDane then optionally composes it with a transformation through ZlozFunkcje
 * and smooths it into a separate result that Zwroc_Wygladz_ returns. One of the two ZgrajSie
 * methods must run first, because TransformujSieIStworzDane reads the stored series. Helper
 * routines compute a logarithmic scaling, local extrema with plateau handling and a step-based
 * difference series.
 */
using System;
using DORDANOR.speech.ObrabiaczeWykresow;
using DORDANOR.speech.PodsFuncje;

namespace DORDANOR.speech.DawaczeWykresow
{
    class ProducentDanychWykresu : podstFuncje
    {
        

        /// <summary>
        /// Stored series after normalisation; set by ZgrajSie or ZgrajSieINormalizuj and read by
        /// TransformujSieIStworzDane.
        /// </summary>
        short[] wejscieOrginal;
        /// <summary>
        /// Final smoothed output; null until TransformujSieIStworzDane has run.
        /// </summary>
        short[] Wygladz_;

        #region interfejs

        // jako parametry wejscia przyjmuje wykres o dowolnej dlugosci 
        // i o dowolnej amplitudzie, jako parametry wyjscia daje wygladzony, 
        // znormalizowany wykres o maksymalnej amplitudzie 250
        public void ZgrajSie(short[] PlikIn)
        {
        // copy input data to inner var
            wejscieOrginal = new short[PlikIn.Length];
            // Copying leaves the caller's array untouched, since the result is later written over
            // the stored copy.
            for (int i = 0; i < PlikIn.Length; i++)
            {
                    wejscieOrginal[i] = PlikIn[i];
            }

            // tworzenie i wygladzanie wykresu
            NormalizerWykresow NW = new NormalizerWykresow();
            Wygladzacz WYG = new Wygladzacz();
            short[] wyjscie = WYG.WygladzaWykres(wejscieOrginal, 6, 2);
            // normalizowanie wygladu wykresu
            short[] wyjscie2 = NW.NormalizujWykres(wyjscie, 55);
            short[] wyjscie3 = NW.DajDoMaximum(wyjscie2, 250);

            
            // Written back element by element over the stored copy, so its length stays that of
            // the input.
            for (int i = 0; i < wejscieOrginal.Length; i++)
            {
                wejscieOrginal[i] = wyjscie3[i];   
            }
            
        }

        // jako parametry wejscia przyjmuje wykres o dowolnej dlugosci 
        // i o dowolnej amplitudzie, jako parametry wyjscia daje 
        // znormalizowany wykres o maksymalnej amplitudzie 256
        public void ZgrajSieINormalizuj(short[] PlikIn)
        {
            // copy input data to inner var
                wejscieOrginal = new short[PlikIn.Length];
                for (int i = 0; i < PlikIn.Length; i++)
                {
                    wejscieOrginal[i] = PlikIn[i];
                }

            // tworzenie wykresu
            NormalizerWykresow NW = new NormalizerWykresow();
            Wygladzacz WYG = new Wygladzacz();
          
            
            // normalizowanie wygladu wykresu
            short[] wyjscie2 = NW.NormalizujWykres(wejscieOrginal, 55);
            // Unlike ZgrajSie, no Wygladzacz pass runs before normalisation here.
            short[] wyjscie3 = NW.DajDoMaximumZWygladzaniem(wyjscie2, 256);
            
           
            for (int i = 0; i < wejscieOrginal.Length; i++)
            {
                wejscieOrginal[i] = wyjscie3[i];
            }

        }
        // funckja logarytmuje 
        //w dawaczu wykresu
        private short[] ZlogarytmujSie(short[] plikIn)
        {
            // Non-positive samples stay 0. Positive ones map to 50·ln(0.07x+1) truncated to short;
            // for example, x = 100 gives 50·ln 8 ≈ 103.97, stored as 103.
            short[] wyjscie = new short[plikIn.Length];
            for (int i = 0; i < wyjscie.Length; i++)
            {
                if(plikIn[i]>0)
                    wyjscie[i] =(short) (50.0 * Math.Log(0.07*((double)plikIn[i]) + 1, Math.E));
               
            }
            
            

            return wyjscie;
        }

        // dawacz dla wykresu transformowanego
        public void TransformujSieIStworzDane(short[] transformacja,int GruboscWygladzania)
        {
            // copy input data to inner var

            short[] WyjscieTMP = new short[wejscieOrginal.Length];

            // A transformation of two or fewer entries is treated as none, and the stored series
            // is copied unchanged.
            if (transformacja.Length > 2)
            {
             WyjscieTMP = ZlozFunkcje(wejscieOrginal, transformacja);
            }
            else
            {
                for (int i = 0; i < wejscieOrginal.Length; i++)
                {
                    WyjscieTMP[i] = wejscieOrginal[i];
                }

            }

            Wygladzacz WYG = new Wygladzacz();

            // The smoothing width comes from the caller, while the second argument 2 is the same
            // as in ZgrajSie.
            short[] wygr = WYG.WygladzaWykres(WyjscieTMP, GruboscWygladzania, 2);


            Wygladz_ = wygr;


        }

        public short[] Zwroc_Wygladz_()
        {
            return Wygladz_;
        }

        #endregion
        #region gadzety

        /// <summary>
        /// Tests each point against a window of CoIleMaximum samples before it and CoIleMaximum−1
        /// after it, so the first and last CoIleMaximum positions are never tested. Results collect
        /// in an input-sized buffer and are copied into an exact-size array at the end.
        /// </summary>
        Maxima[] ZnajdzMaxima(short[] wejscie, int CoIleMaximum)
        {
            Maxima[] maximaTMP = new Maxima[wejscie.Length];
            int LaSzamacza = 0;
            int MaxOknoObrazu = -32768;
            int MimOknaObrazu = 32767;


            for (int i = CoIleMaximum; i < wejscie.Length - CoIleMaximum; i++)
            {

                // obliczanie minimum i maksimum okna obrazu

                
                MimOknaObrazu = 32767;
                MaxOknoObrazu = -32768;



                for (int j =(-(CoIleMaximum)); j < (CoIleMaximum); j++)
                {
                    MimOknaObrazu = Math.Min(MimOknaObrazu, wejscie[i + j]);
                    MaxOknoObrazu = Math.Max(MaxOknoObrazu, wejscie[i + j]);
                }

                // if to jest maksimum
                if (wejscie[i] == MaxOknoObrazu)
                {

                    int tmp3 = 0;
                    int tmp4 = i;


                    // Extends over a plateau: each further sample equal to the maximum within
                    // fewer than CoIleMaximum steps moves tmp4 forward. With equal peaks at 10 and
                    // 14 and CoIleMaximum 5, tmp4 ends at 14 and X is 12.
                    for (; tmp3 < CoIleMaximum &&(tmp4 + tmp3)<wejscie.Length; tmp3++)
                    {
                        if (wejscie[tmp4 + tmp3] == MaxOknoObrazu)
                        {
                            tmp4 = tmp4 + tmp3;
                            tmp3 = 0;

                        }
                    }

                    maximaTMP[LaSzamacza].X = (tmp4 + i) / 2;
                    maximaTMP[LaSzamacza].Y = wejscie[i];
                    maximaTMP[LaSzamacza].typ = TypMaximum.Maximum;
                    
                    // Jumping to the plateau end makes the loop's increment continue after it, so
                    // one plateau yields one entry.
                    i = tmp4;

                    LaSzamacza++; ;

                }

                // w przeciwnym wypadku mamy minimum, ktore rozpoznajemy
                // podobnym schematem
                if (wejscie[i] == MimOknaObrazu)
                {
                    // A minimum is found with the same plateau scan, run against the window
                    // minimum.
                    int tmp3 = 0;
                    int tmp4 = i;


                    for (; tmp3 < CoIleMaximum && (tmp4 + tmp3) < wejscie.Length; tmp3++)
                    {
                        if (wejscie[tmp4 + tmp3] == MimOknaObrazu)
                        {
                            tmp4 = tmp4 + tmp3;
                            tmp3 = 0;

                        }
                    }

                    maximaTMP[LaSzamacza].X = (tmp4 + i) / 2;
                    maximaTMP[LaSzamacza].X = i;
                    maximaTMP[LaSzamacza].Y = wejscie[i];
                    maximaTMP[LaSzamacza].typ = TypMaximum.Minimum;

                    i = tmp4;

                    LaSzamacza++; ;
                }

            }

            Maxima[] maxima = new Maxima[LaSzamacza];

            for (int i = 0; i < LaSzamacza; i++)
            {
                maxima[i] = maximaTMP[i];
            }

            return maxima;

        }
        /// <summary>
        /// Takes the difference across krok/2 samples on either side; for example, krok 4 gives
        /// out[i] = in[i+2] − in[i−2]. The first and last krok/2 entries stay 0, and an odd krok
        /// behaves like the next lower even one.
        /// </summary>
        short[] WykresPochodnych(short[] PlikIn,int krok)
        {

            short[] WyjscieTMP = new short[PlikIn.Length];
            for (int i = krok/2; i < (PlikIn.Length - krok/2); i++)
            {
                WyjscieTMP[i] = (short)(PlikIn[i + krok/2] - PlikIn[i - krok/2]);
            }

            return WyjscieTMP;
        }

        

        #endregion

    }
}
