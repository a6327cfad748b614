using System;
using DORDANOR.speech.DawaczeWykresow;

namespace DORDANOR.speech.Oceniacze
{
    /// <summary>
    /// Ocenia, jak bardzo dwa dopasowane wykresy (wzorca i nagrania) sie roznia.
    /// </summary>
    class ZgodnoscDwochFunkcji
    {
        /// <summary>
        /// Strata: srednia roznica bezwzgledna wygladzonych wykresow (oba w skali do 256), czyli 0
        /// dla wykresow rownych i tym wiecej, im bardziej sie roznia. Nazwa mowi tylko, co sie
        /// porownuje.
        /// </summary>
        public int ZgodnoscFunkcji(ProducentDanychWykresu Wzorzec, ProducentDanychWykresu Zgrany, string Nazwa)
        {
            short[] w = Wzorzec.Zwroc_Wygladz_();
            short[] z = Zgrany.Zwroc_Wygladz_();
            int dlugosc = Math.Min(w.Length, z.Length);
            if (dlugosc == 0)
                return 0;
            long suma = 0;
            for (int i = 0; i < dlugosc; i++)
                suma += Math.Abs(w[i] - z[i]);
            return (int)(suma / dlugosc);
        }
    }
}
