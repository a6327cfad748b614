/*
 * Holds process-wide static settings any code can read or change at run time: two flags, one
 * integer, two doubles.
 */
namespace DORDANOR.speech.Ztablicowane
{
    public static class parametry
    {
        public static bool razy2Wygladzamy = false;



        public static bool gammaCorectionNapoczatku = true;

        public static int PoziomGammaCorection = 2000;

        public static double KaraZaPierwszeDopasowanie = 0.04;

        public static double KaraZaDrugieDopasowanie = 0.07;

    }

}
