using System;
using DORDANOR.speech.DawaczeWykresow;
using DORDANOR.speech.PodsFuncje;
using DORDANOR.speech.Spektrogramy;
using DORDANOR.speech.Ztablicowane;

namespace DORDANOR.speech.Oceniacze
{
    /// <summary>
    /// Oceny, ktore nie sa zwykla zgodnoscia dwoch wykresow: intonacja, dlugosc, spektrogram,
    /// tempo i wykres niepoprawnosci. Kazda jest strata: im mniej, tym lepiej. Odkladaja tez
    /// wykresy do pokazania (Wykresy).
    /// </summary>
    class Oceniacz : podstFuncje
    {
        /// <summary>
        /// Intonacja: srednia roznica konturow czestosci podstawowej po dopasowaniu nagrania do
        /// wzorca; punkt dzwieczny w jednym, a bezdzwieczny w drugim liczy sie jak roznica o
        /// cala srednia (100).
        /// </summary>
        public int OcenCzestosciPodstawowe(short[] Wzorzec, short[] Zgrany, short[] Transformacja, bool Rysuj)
        {
            short[] zgranyPo = ZlozFunkcje(Zgrany, Transformacja);
            Wykresy.W_wykresCzestosci = Wzorzec;
            Wykresy.Z_wykresCzestosci = Zgrany;
            Wykresy.Z_wykresCzestosciPoTransformacji = zgranyPo;
            if (Rysuj)
            {
                Ztablicowane.Rysowacz2Bmp.Rysowacz2Bmp r = new Ztablicowane.Rysowacz2Bmp.Rysowacz2Bmp();
                r.SaveDataAsBitmap(Wzorzec, ScierzkaBmp.sciezka_doBmp + "Czestosci_1.bmp", Wzorzec.Length, 200, 2, -100);
                r.SaveDataAsBitmap(zgranyPo, ScierzkaBmp.sciezka_doBmp + "Czestosci_2.bmp", Wzorzec.Length, 200, 2, -100);
            }

            long suma = 0;
            int ile = 0;
            for (int i = 0; i < Wzorzec.Length && i < zgranyPo.Length; i++)
            {
                if (Wzorzec[i] == 0 && zgranyPo[i] == 0)
                    continue;
                suma += (Wzorzec[i] == 0 || zgranyPo[i] == 0) ? 100 : Math.Abs(Wzorzec[i] - zgranyPo[i]);
                ile++;
            }
            // With no voiced point on either side there is no intonation to compare: the worst score.
            return ile == 0 ? 200 : (int)(suma / ile);
        }

        /// <summary>
        /// Roznica dlugosci wypowiedzi w procentach dlugosci wzorca.
        /// </summary>
        public int OcenDlugoscWypowiedzi(int DlugoscWzorca, int DlugoscZgranego)
        {
            return (int)(100L * Math.Abs(DlugoscWzorca - DlugoscZgranego) / Math.Max(1, DlugoscWzorca));
        }

        /// <summary>
        /// Poprawnosc: spektrogram nagrania dopasowany do wzorca, potem dla kazdej ramki roznica
        /// widm w procentach ich sumy (0 rowne, 100 rozlaczne), srednio po ramkach, w ktorych
        /// ktorys dzwiek cos ma. Spektrogram nagrania zostaje przeksztalcony.
        /// </summary>
        public int OcenSpektrogram(Spektrogram Wzorzec, Spektrogram Zgrany, short[] Transformacja, bool Rysuj)
        {
            byte[,] w = Wzorzec.ZwrocSpektr();
            Wykresy.Wzorzec_SpecWygladz = w;
            Wykresy.Zgrany_SpecWygladzOrginalny = Zgrany.ZwrocSpektr();
            Zgrany.TransformujSie(Transformacja);
            byte[,] z = Zgrany.ZwrocSpektr();
            Wykresy.Zgrany_SpecWygladz = z;
            if (Rysuj)
            {
                Ztablicowane.Rysowacz2Bmp.Rysowacz2Bmp r = new Ztablicowane.Rysowacz2Bmp.Rysowacz2Bmp();
                r.Tab2D2Bmp(w, ScierzkaBmp.sciezka_doBmp + "Spektrogram_1.bmp");
                r.Tab2D2Bmp(z, ScierzkaBmp.sciezka_doBmp + "Spektrogram_2.bmp");
            }

            long suma = 0;
            int ile = 0;
            for (int t = 0; t < w.GetLength(0) && t < z.GetLength(0); t++)
            {
                long rozn = 0, razem = 0;
                for (int f = 0; f < w.GetLength(1); f++)
                {
                    rozn += Math.Abs(w[t, f] - z[t, f]);
                    razem += w[t, f] + z[t, f];
                }
                if (razem == 0)
                    continue;
                suma += 100 * rozn / razem;
                ile++;
            }
            return ile == 0 ? 100 : (int)(suma / ile);
        }

        /// <summary>
        /// Wykres niepoprawnosci jednego kryterium: roznica bezwzgledna wykresu wzorca i
        /// dopasowanego nagrania w kazdym punkcie.
        /// </summary>
        public short[] WykresNiepoprawnosci(ProducentDanychWykresu Wzorzec, ProducentDanychWykresu Zgrany)
        {
            short[] w = Wzorzec.Zwroc_Wygladz_();
            short[] z = Zgrany.Zwroc_Wygladz_();
            short[] wynik = new short[w.Length];
            for (int i = 0; i < w.Length && i < z.Length; i++)
                wynik[i] = (short)Math.Min(short.MaxValue, Math.Abs(w[i] - z[i]));
            return wynik;
        }

        /// <summary>
        /// Tempo: jak daleko srednio dopasowanie odchodzi od rownego tempa (przekatnej), w
        /// punktach wykresu.
        /// </summary>
        public int OcenTransformacje(short[] Transformacja)
        {
            if (Transformacja.Length == 0)
                return 0;
            long suma = 0;
            for (int i = 0; i < Transformacja.Length; i++)
                suma += Math.Abs(Transformacja[i] - i);
            return (int)(suma / Transformacja.Length);
        }
    }
}
