using System;

namespace DORDANOR.speech.ObrabiaczeWykresow
{
    /// <summary>
    /// Wygladza wykresy: srednia ruchoma i mediana ruchoma. Wynik ma zawsze dlugosc wejscia.
    /// </summary>
    class Wygladzacz
    {
        /// <summary>
        /// Srednia ruchoma z okna o szerokosci GruboscWygladzenia probek wokol kazdego punktu
        /// (1 zostawia wykres bez zmian), powtorzona tyle razy, ile mowi Tryb. Na koncach
        /// wykresu okno obejmuje tylko istniejace probki.
        /// </summary>
        public short[] WygladzaWykres(short[] Wykres, int GruboscWygladzenia, int Tryb)
        {
            short[] wynik = (short[])Wykres.Clone();
            int lewo = (GruboscWygladzenia - 1) / 2;
            int prawo = GruboscWygladzenia / 2;
            for (int przebieg = 0; przebieg < Tryb; przebieg++)
            {
                long[] sumy = new long[wynik.Length + 1];
                for (int i = 0; i < wynik.Length; i++)
                    sumy[i + 1] = sumy[i] + wynik[i];
                short[] nowy = new short[wynik.Length];
                for (int i = 0; i < wynik.Length; i++)
                {
                    int od = Math.Max(0, i - lewo);
                    int doo = Math.Min(wynik.Length - 1, i + prawo);
                    nowy[i] = (short)((sumy[doo + 1] - sumy[od]) / (doo - od + 1));
                }
                wynik = nowy;
            }
            return wynik;
        }

        /// <summary>
        /// Mediana ruchoma z okna o szerokosci Okno probek wokol kazdego punktu.
        /// </summary>
        public short[] WygladzanieMedianowe(short[] Wykres, int Okno)
        {
            short[] wynik = new short[Wykres.Length];
            int lewo = (Okno - 1) / 2;
            int prawo = Okno / 2;
            for (int i = 0; i < Wykres.Length; i++)
            {
                int od = Math.Max(0, i - lewo);
                int doo = Math.Min(Wykres.Length - 1, i + prawo);
                short[] okno = new short[doo - od + 1];
                Array.Copy(Wykres, od, okno, 0, okno.Length);
                Array.Sort(okno);
                wynik[i] = okno[okno.Length / 2];
            }
            return wynik;
        }
    }
}
