/*
 * Holds a computation progress percentage as static state shared across the program.
 */
namespace DORDANOR.speech.Ztablicowane {
    public static class PostepLiczenia {
        public static int procentPostepu;
    }
}
