/*
 * Turns a spectrogram into cepstral-style features: twelve overlapping mel bands are read over
 * fixed frequency ranges, each band is log-compressed, and for each time step twelve coefficients
 * are formed as magnitudes of cosine and sine sums across the bands. DajCepstralne runs this chain
 * and keeps the first requested coefficients; a percent difference between two band signals and an
 * older FFT-based variant sit alongside.
 */
namespace DORDANOR.speech.Oceniacze
{
    internal class FiltryMeloweICepstralne
    {
        /// <summary>
        /// Maps a frequency in Hz from 0 to 8000 onto 0 to 128 with integer division: 310 gives 4,
        /// 1150 gives 18, 8000 gives 128.
        /// </summary>
        int skaluj(int wejscie)
        {
            return (128*wejscie)/8000;
        }

        /// <summary>
        /// Each band's lower edge is the upper edge of the band two places before, so neighbouring
        /// bands overlap, from 0–310 Hz up to 5230–8000 Hz.
        /// </summary>
        private short[][] FiltrowDwanascie(DORDANOR.speech.Spektrogramy.Spektrogram m_spek)
        {
            return new short[][]{
                m_spek.DajFiltrMelowy(skaluj(   0),skaluj( 310)),
                m_spek.DajFiltrMelowy(skaluj( 150),skaluj( 510)),
                m_spek.DajFiltrMelowy(skaluj( 310),skaluj( 800)),
                m_spek.DajFiltrMelowy(skaluj( 510),skaluj( 1150)),
                m_spek.DajFiltrMelowy(skaluj( 800),skaluj( 1550)),
                m_spek.DajFiltrMelowy(skaluj( 1150),skaluj( 2010)),
                m_spek.DajFiltrMelowy(skaluj( 1550),skaluj( 2600)),
                m_spek.DajFiltrMelowy(skaluj( 2010),skaluj( 3310)),
                m_spek.DajFiltrMelowy(skaluj( 2600),skaluj( 4150)),
                m_spek.DajFiltrMelowy(skaluj( 3310),skaluj(5230)),
                m_spek.DajFiltrMelowy(skaluj( 4150),skaluj(6450)),
                m_spek.DajFiltrMelowy(skaluj( 5230),skaluj(8000))
            };

        }

        /// <summary>
        /// Sum of absolute differences as a percent of the summed values; for [10, 20] and [10, 10]
        /// that is 100 * 10 / (50 + 1) = 19. The +1 keeps two all-zero inputs from dividing by
        /// zero, and filtr2 must be at least as long as filtr1.
        /// </summary>
        private long RoznicaDwochFiltrow(short[] filtr1, short[] filtr2)
        {
            long licznik = 0;
            long mianownik = 0;
            for (int a = 0; a < filtr1.Length; a++)
            {
                mianownik += System.Math.Abs(filtr1[a] - filtr2[a]);
                licznik += filtr1[a] + filtr2[a];
            }
            return (100 * mianownik) / (licznik + 1);
        }

        /// <summary>
        /// Zrobienie 12-elementowego cepstrum na podstawie wielkości sygnału z 12-stu filtrów melowych.
        /// </summary>
        /// <param name="wejscie"></param>
        /// <returns></returns>
        private short[][] StworzCepstrum(short[][] wejscie)
        {
            short[][] rezultat = new short[12][];
            for (int w = 0; w < 12; w++)
            {
                rezultat[w] = new short[wejscie[0].Length];
            }

            // Rows are sized by the first band and time is taken from the second, so all bands
            // must have the same length; twelve bands are read.
            for (int czas = 0; czas < wejscie[1].Length; czas++)
            {
                for (int numerKepstralny = 0; numerKepstralny < 12; numerKepstralny++)
                {
                    int cos = 0;
                    int sin = 0;
                    for (int numerFiltra = 0; numerFiltra < 12; numerFiltra++)
                    {
                        // Coefficient k is the magnitude of the sums of band values times cos and
                        // sin of pi/12 * (band + 0.5) * (k + 1), divided by 5; both sums are
                        // truncated to int after every addition.
                        cos = (int)(cos + wejscie[numerFiltra][czas] * System.Math.Cos(System.Math.PI / 12 * (1.0 * numerFiltra + 0.5) * (numerKepstralny + 1)));
                        sin = (int)(sin + wejscie[numerFiltra][czas] * System.Math.Sin(System.Math.PI / 12 * (1.0 * numerFiltra + 0.5) * (numerKepstralny + 1)));
                    }
                    rezultat[numerKepstralny][czas] = (short)(System.Math.Sqrt(cos * cos + sin * sin) / 5.0);
                }
            }
            return rezultat;
        }

        /// <summary>
        /// To tu jest filtracja pasmowa melowa oraz zwrot cepstrum.
        /// </summary>
        /// <param name="m_spektrogram"></param>
        /// <returns></returns>
        public short[][] DajCepstralne(DORDANOR.speech.Spektrogramy.Spektrogram m_spektrogram, int IleDacTychCepstralnych)
        {
            short[][] filtryMelowe = FiltrowDwanascie(m_spektrogram);
            DORDANOR.speech.ObrabiaczeWykresow.Wygladzacz w = new DORDANOR.speech.ObrabiaczeWykresow.Wygladzacz();
            int i;
            for (i = 0; i < filtryMelowe.GetLength(0); i++)
            {
                // Log compression runs before the cepstrum; since it caps each value at 386, the
                // int sums and squares in StworzCepstrum stay well inside range.
                filtryMelowe[i] = Zlogarytmuj(filtryMelowe[i]);
            }

            short[][] cepstrum = StworzCepstrum(filtryMelowe);
            short[][] rezultat = new short[IleDacTychCepstralnych][];

            // IleDacTychCepstralnych must be between 0 and 12; the returned rows are the
            // cepstrum's own arrays.
            for (int i2 = 0; i2 < IleDacTychCepstralnych; i2++)
            {
                rezultat[i2] = cepstrum[i2];
            }

            return rezultat;
        }


        private short[] Zlogarytmuj(short[] plikIn)
        {
            short[] plikOut = new short[plikIn.Length];
            for (int a = 0; a < plikOut.Length; a++)
            {
                // Zero and negative inputs stay 0; 100 becomes 50 * ln(8) = 103, and the largest
                // short gives 386.
                if (plikIn[a] > 0)
                {
                    plikOut[a] = (short)(50 * System.Math.Log(0.07 * plikIn[a] + 1.0));
                }

            }
            return plikOut;

        }


        /// <summary>
        /// Stara wersja cepstrum, liczona transformatą Fouriera z odbitego wektora filtrów.
        /// </summary>
        /// <param name="wejscie"></param>
        /// <returns></returns>
        private short[][] StworzCepstrumOld(short[][] wejscie)
        {
            DORDANOR.speech.Spektrogramy.Fourier fourier = new DORDANOR.speech.Spektrogramy.Fourier();
            DORDANOR.speech.Ztablicowane.Rysowacz2Bmp.Rysowacz2Bmp r = new Ztablicowane.Rysowacz2Bmp.Rysowacz2Bmp();
            short[][] rezultat = new short[16][];

            for (int w = 0; w < 16; w++)
            {
                rezultat[w] = new short[wejscie[0].Length];
            }

            for (int czas = 0; czas < wejscie[1].Length; czas++) // iterujemy po czasie
            {
                // Layout: zeros at 0–1, bands 0 to 11 at 2–13, zeros at 14–15, bands 11 down to 0
                // at 16–27, zeros at 28–31.
                float[] wejscie2 = new float[32]; // pobieramy na wejście 32 liczby, 12 od 0 w 12 i 12 od 11 w 0 itd z wejsccia
                wejscie2[0] = 0;
                wejscie2[1] = 0;
                wejscie2[2] = 0;
                wejscie2[3] = 0;

                int n;
                for (n = 0; n < 12; n++)
                {
                    wejscie2[2+n] = wejscie[n][czas];
                }
                for (n =0; n < 12; n++)
                {
                    wejscie2[16 + n] = wejscie[11 - n][czas];
                }

                wejscie2[28] = 0;
                wejscie2[29] = 0;
                wejscie2[30] = 0;
                wejscie2[31] = 0;
                                
                float[] wyjscie = fourier.fftMag(wejscie2);
                // Bin i is weighted by (2 + i) / 4, so bin 0 is halved and bin 2 kept; only 16
                // rows exist, so at most 16 bins can be written.
                for (int i =   0; i < wyjscie.Length; i++) //iterujemy po numerach czestotliwosci
                    rezultat[i][czas] = (short)((2.0 + 1.0 * i) / 1.0 / 4.0 * wyjscie[i]);
            }
            return rezultat; 
        }        
    }
}
