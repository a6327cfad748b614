/*
 * Holds noise-level settings as static fields that any code can read or change.
 */
namespace DORDANOR.speech.Ztablicowane {
    public static class PoziomSzumu {
        public static int NaKtorejKreseczce = 6;
        public static double mnoznikSzumu = 1;
    }
}
