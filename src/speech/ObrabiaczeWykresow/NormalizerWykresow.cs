using System;

namespace DORDANOR.speech.ObrabiaczeWykresow
{
    /// <summary>
    /// Sprowadza wykresy do wspolnej skali, tak aby wykres wzorca i nagrania dalo sie porownac.
    /// Wynik ma zawsze dlugosc wejscia.
    /// </summary>
    class NormalizerWykresow
    {
        /// <summary>
        /// Odejmuje minimum wykresu i skaluje go tak, aby jego srednia wynosila Srednia.
        /// Wykres staly daje same zera.
        /// </summary>
        public short[] NormalizujWykres(short[] Wykres, int Srednia)
        {
            short[] wynik = new short[Wykres.Length];
            if (Wykres.Length == 0)
                return wynik;
            int min = short.MaxValue;
            long suma = 0;
            foreach (short w in Wykres)
                min = Math.Min(min, w);
            foreach (short w in Wykres)
                suma += w - min;
            if (suma == 0)
                return wynik;
            double mnoznik = (double)Srednia * Wykres.Length / suma;
            for (int i = 0; i < Wykres.Length; i++)
                wynik[i] = (short)Math.Min(short.MaxValue, (Wykres[i] - min) * mnoznik);
            return wynik;
        }

        /// <summary>
        /// Skaluje wykres tak, aby jego najwieksza wartosc bezwzgledna wynosila Maximum.
        /// </summary>
        public short[] DajDoMaximum(short[] Wykres, int Maximum)
        {
            int max = 0;
            foreach (short w in Wykres)
                max = Math.Max(max, Math.Abs((int)w));
            return Przeskaluj(Wykres, max, Maximum);
        }

        /// <summary>
        /// Jak DajDoMaximum, lecz maksimum bierze z wykresu wygladzonego (okno 10), tak aby
        /// pojedyncze szpilki nie zanizaly calego wykresu; szpilki sa przyciete do Maximum.
        /// </summary>
        public short[] DajDoMaximumZWygladzaniem(short[] Wykres, int Maximum)
        {
            short[] wygladzony = new Wygladzacz().WygladzaWykres(Wykres, 10, 1);
            int max = 0;
            foreach (short w in wygladzony)
                max = Math.Max(max, Math.Abs((int)w));
            short[] wynik = Przeskaluj(Wykres, max, Maximum);
            for (int i = 0; i < wynik.Length; i++)
                wynik[i] = (short)Math.Max(-Maximum, Math.Min(Maximum, (int)wynik[i]));
            return wynik;
        }

        private short[] Przeskaluj(short[] Wykres, int Z, int Do)
        {
            short[] wynik = new short[Wykres.Length];
            if (Z == 0)
                return wynik;
            for (int i = 0; i < Wykres.Length; i++)
                wynik[i] = (short)Math.Max(short.MinValue, Math.Min(short.MaxValue, (long)Wykres[i] * Do / Z));
            return wynik;
        }
    }
}
