/*
 * Aligns a matched curve to a template curve and returns, for each template sample, the index of
 * the matched sample it corresponds to. DopasujDwieFunkcje takes the smoothed curves from both
 * producers and turns their first and last 60 samples into identical ramps so the ends line up. It
 * then runs the penalised warping search DopasujShorty2 with the first or second penalty from
 * parametry. Other helpers do plain warping with diagonal steps, match lists of extrema and fill
 * the gaps with the inherited WygladzTransformacje, and remap extremum kinds.
 */
namespace DORDANOR.speech.Dopasowywacze {
    using System;
    using System.Linq;
    using DORDANOR.speech.PodsFuncje;
    using DORDANOR.speech.DawaczeWykresow;
    using DORDANOR.speech.Ztablicowane;

    class DopasowywaczFunkcji : podstFuncje {
        /// <summary>
        /// The returned array is a mapping of indices, not a curve; the base class's ZlozFunkcje
        /// applies such a mapping to a curve.
        /// </summary>
        public short[] DopasujDwieFunkcje(ProducentDanychWykresu Wzorzec, ProducentDanychWykresu Zgrany,
            int wygladzanie, bool CzyDrugieWygladzanie) {
            short[] W_Wz = PodniesKonce(Wzorzec.Zwroc_Wygladz_(), 60);
            short[] W_Zg2 = PodniesKonce(Zgrany.Zwroc_Wygladz_(), 60);
            short[] TransFunkcji;
            if (!CzyDrugieWygladzanie)
                TransFunkcji = DopasujShorty2(W_Wz, W_Zg2, parametry.KaraZaPierwszeDopasowanie);
            else
                TransFunkcji = DopasujShorty2(W_Wz, W_Zg2, parametry.KaraZaDrugieDopasowanie);
            return TransFunkcji; //potem trzeba złożyć funkcje
        }

        /// <summary>
        /// Adds to every cell a cost that grows with its distance from the main diagonal, |i - j|
        /// times Kara truncated to long; for example, Kara 2.5 at cell (3,1) adds 5.
        /// </summary>
        private long[,] DajKaryOdleglosciom(long[,] wykres, double Kara) {
            long[,] wynik = new long[wykres.GetLength(0), wykres.GetLength(1)];
            for (int i = 0; i < wykres.GetLength(0); i++)
                for (int j = 0; j < wykres.GetLength(1); j++) {
                    wynik[i, j] = wykres[i, j] + (long)(Math.Abs(i - j) * Kara);
                }
            return wynik;
        }

        /// <summary>
        /// Warping alignment with only horizontal and vertical steps. Each step pays the sample
        /// difference plus the diagonal-distance penalty of the cell it comes from, so paths that
        /// stray far from i == j cost more.
        /// </summary>
        private short[] DopasujShorty2(short[] Wykres_W, short[] Wykres_Z, double KaraDouble) {
            // Scales the penalty to the template length so it weighs the same across lengths: a
            // 512-sample template doubles it and a 2048-sample one halves it.
            KaraDouble *= 1024.0 / Wykres_W.Length;

            long[,] Odleglosci = new long[Wykres_W.Length + 1, Wykres_Z.Length + 1];
            // Built from the still all-zero table, so it holds only the |i - j| penalties and no
            // distances.
            long[,] dajKaryOdleglosciom = DajKaryOdleglosciom(Odleglosci, KaraDouble);
            // Every border cell except (0,0), (1,0) and (0,1) is set to half of long.MaxValue, so
            // no path starts there and adding costs to them cannot overflow.
            for (int i = 2; i < Wykres_W.Length + 1; i++) {
                Odleglosci[i, 0] = long.MaxValue / 2;
            }
            for (int j = 2; j < Wykres_Z.Length + 1; j++) {
                Odleglosci[0, j] = long.MaxValue / 2;
            }
            for (int i = 1; i < Wykres_W.Length + 1; i++) {
                for (int j = 1; j < Wykres_Z.Length + 1; j++) {
                    long minimum = Math.Min(
                        Odleglosci[i, j - 1] + dajKaryOdleglosciom[i, j - 1],
                        Odleglosci[i - 1, j] + dajKaryOdleglosciom[i - 1, j]);
                    Odleglosci[i, j] =
                        minimum + Math.Abs(Wykres_W[i - 1] - Wykres_Z[j - 1]);

                }
            }

            short[] wynik = new short[Wykres_Z.Length];

            int Wi = Wykres_W.Length;
            int Zj = Wykres_Z.Length;
            bool ptrue = false;
            // Backtracks from the bottom-right corner until it reaches one of the start cells
            // (1,0) or (0,1), recomputing the same predecessor costs as the forward pass.
            while ((Wi != 0 || Zj != 1) && (Wi != 1 || Zj != 0)) {
                // Each visited cell writes its matched index into the template slot; while the
                // path moves left the same slot is overwritten, so the smallest matched index on
                // that row remains.
                wynik[Wi - 1] = (short)(Zj - 1);
                long lewo = Odleglosci[Wi, Zj - 1] + dajKaryOdleglosciom[Wi, Zj - 1];
                long gora = Odleglosci[Wi - 1, Zj] + dajKaryOdleglosciom[Wi - 1, Zj];
                long Minimum = Math.Min(lewo, gora);
                // On a tie the step alternates between up and left through ptrue, so long flat
                // stretches give a staircase instead of one straight run.
                if (Minimum == lewo && Minimum == gora) { if (ptrue) { ptrue = false; Zj--; } else { ptrue = true; Wi--; } }
                else {
                    if (Minimum == lewo) Zj--;
                    if (Minimum == gora) Wi--;
                }
            }
            return wynik;

        }

        /// <summary>
        /// Classic warping that also allows a diagonal step and adds no penalty; only (0,0) stays
        /// at zero, so every path begins with a diagonal step from it.
        /// </summary>
        private short[] DopasujShorty(short[] Wykres_W, short[] Wykres_Z) {
            int[,] dopasowywanie = new int[Wykres_W.Length + 1, Wykres_Z.Length + 1];

            for (int i = 1; i < Wykres_W.Length + 1; i++) dopasowywanie[i, 0] = int.MaxValue / 2;
            for (int j = 1; j < Wykres_Z.Length + 1; j++) dopasowywanie[0, j] = int.MaxValue / 2;

            for (int i = 1; i < Wykres_W.Length + 1; i++) {
                for (int j = 1; j < Wykres_Z.Length + 1; j++) {
                    int Minimum = Math.Min(dopasowywanie[i - 1, j - 1], Math.Min(dopasowywanie[i, j - 1], dopasowywanie[i - 1, j]));
                    dopasowywanie[i, j] = Minimum + Math.Abs(Wykres_W[i - 1] - Wykres_Z[j - 1]);
                }
            }
            short[] wynik = new short[Wykres_Z.Length];
            int Wi = Wykres_W.Length;
            int Zj = Wykres_Z.Length;
            bool ptrue = false;
            while (Wi != 0 && Zj != 0) {
                wynik[Wi - 1] = (short)(Zj - 1);
                int Minimum = Math.Min(dopasowywanie[Wi - 1, Zj - 1],
                    Math.Min(dopasowywanie[Wi, Zj - 1], dopasowywanie[Wi - 1, Zj]));

                // Backtracking prefers the diagonal step, alternates between left and up on a tie
                // as above, and stops once either index reaches zero.
                if (Minimum == dopasowywanie[Wi - 1, Zj - 1]) { Wi--; Zj--; } else
                    if (Minimum == dopasowywanie[Wi, Zj - 1] && Minimum == dopasowywanie[Wi - 1, Zj]) { if (ptrue) { ptrue = false; Zj--; } else { ptrue = true; Wi--; } } else {
                        if (Minimum == dopasowywanie[Wi, Zj - 1]) Zj--;
                        if (Minimum == dopasowywanie[Wi - 1, Zj]) Wi--;
                    }
            }

            return wynik;

        }

        /// <summary>
        /// Copies the input and overwrites its first and last IleZBokow samples with a ramp from 0
        /// at the outer end rising inward toward half of short.MaxValue. With 60, index 30 and its
        /// mirror get 16383.5 * 30 / 60 = 8191. The input must hold at least IleZBokow samples or
        /// the writes fall outside it.
        /// </summary>
        private short[] PodniesKonce(short[] wejsce, int IleZBokow) {
            short[] wynik = new short[wejsce.Length];
            for (int i = 0; i < wejsce.Length; i++)
                wynik[i] = wejsce[i];
            for (int i = 0; i < IleZBokow; i++) {
                short LiczbaDoWpisania = (short)((short.MaxValue / 2.0) * i / IleZBokow);
                wynik[i] = LiczbaDoWpisania;
                wynik[wejsce.Length - 1 - i] = LiczbaDoWpisania;
            }
            return wynik;
        }
        /// <summary>
        /// Adds a linear trend i * parametr to each sample and truncates the sum to short.
        /// </summary>
        private short[] DodajFynkceXrazyParametr(short[] wejscie, double parametr) {
            short[] wynik = new short[wejscie.Length];
            for (int i = 0; i < wejscie.Length; i++) {
                wynik[i] = (short)(wejscie[i] + i * parametr);
            }
            return wynik;
        }

        /// <summary>
        /// For each matched extremum, finds the nearest template extremum of the same kind,
        /// weighting height more than position: |dX| + 2|dY| for plain maxima and minima, and |dX|
        /// + 4|dY| for derivative extrema. For example, X 100 Y 50 against X 96 Y 47 gives 4 + 6 =
        /// 10.
        /// </summary>
        private short[] DopasujMaximaOgolne(Maxima[] Wzorzec, Maxima[] Zgrany, int Dlugosc_Wzorca, bool CzyUwzglednicWysokosc, int PromienKrytyczny) {
            short[] Wzor = new short[Dlugosc_Wzorca];
            for (int i = 0; i < Zgrany.Length; i++) {
                int minimaolna = int.MaxValue;
                int pozymalny = 0;
                for (int j = 0; j < Wzorzec.Length; j++) {
                    if (Zgrany[i].typ == Wzorzec[j].typ) {
                        int odleglosc = 0;
                        if (Zgrany[i].typ == TypMaximum.Maximum || Zgrany[i].typ == TypMaximum.Minimum)
                            odleglosc = Math.Abs(Zgrany[i].X - Wzorzec[j].X) + Math.Abs(Zgrany[i].Y - Wzorzec[j].Y) * 2;
                        else
                            odleglosc = Math.Abs(Zgrany[i].X - Wzorzec[j].X) + Math.Abs(Zgrany[i].Y - Wzorzec[j].Y) * 4;
                        minimaolna = Math.Min(minimaolna, odleglosc);
                        // Ties go to the later template extremum, because the index is updated
                        // whenever the running minimum equals the current distance.
                        if (minimaolna == odleglosc) pozymalny = j;
                    }
                }
                // Only pairs closer than PromienKrytyczny become anchors. With no same-kind
                // template extremum the distance stays int.MaxValue and nothing is written. Slots
                // left at zero are filled by interpolation afterwards.
                if (minimaolna < PromienKrytyczny) {
                    Wzor[Wzorzec[pozymalny].X] = (short)Zgrany[i].X;
                }
            }
            // Pinning both ends gives WygladzTransformacje nonzero anchors at the edges, so the
            // interpolation covers the whole length.
            Wzor[0] = 1; Wzor[Wzor.Length - 1] = (short)Dlugosc_Wzorca;
            Wzor = WygladzTransformacje(Wzor);
            return Wzor;
        }

        /// <summary>
        /// Same matching as DopasujMaximaOgolne, but the distance uses position only.
        /// </summary>
        private short[] DopasujMaxima(Maxima[] Wzorzec, Maxima[] Zgrany, int Dlugosc_Wzorca, bool CzyUwzglednicWysokosc, int PromienKrytyczny) {
            short[] Wzor = new short[Dlugosc_Wzorca];
            for (int i = 0; i < Zgrany.Length; i++) {
                int minimaolna = int.MaxValue;
                int pozymalny = 0;
                for (int j = 0; j < Wzorzec.Length; j++) {
                    if (Zgrany[i].typ == Wzorzec[j].typ) {
                        int odleglosc = Math.Abs(Zgrany[i].X - Wzorzec[j].X);
                        minimaolna = Math.Min(minimaolna, odleglosc);
                        if (minimaolna == odleglosc) pozymalny = j;
                    }
                }
                if (minimaolna < PromienKrytyczny) {
                    Wzor[Wzorzec[pozymalny].X] = (short)Zgrany[i].X;
                }
            }
            Wzor[0] = 1; Wzor[Wzor.Length - 1] = (short)Dlugosc_Wzorca;
            Wzor = WygladzTransformacje(Wzor);
            return Wzor;
        }


        /// <summary>
        /// Maps plain maxima and minima to their derivative kinds; any other kind leaves typ at its
        /// default value, Maximum.
        /// </summary>
        private Maxima ZmienZwykleNaPochodne(Maxima wejscie) {
            var wynik = new Maxima();
            wynik.X = wejscie.X;
            wynik.Y = wejscie.Y;
            if (wejscie.typ == TypMaximum.Maximum) wynik.typ = TypMaximum.MaxPochodnej;
            if (wejscie.typ == TypMaximum.Minimum) wynik.typ = TypMaximum.MinPochodnej;
            return wynik;
        }
    }
}
