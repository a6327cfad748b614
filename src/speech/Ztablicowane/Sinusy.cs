namespace DORDANOR.speech.Ztablicowane {
    /// <summary>
    /// Tables for the 256-point Fourier transform.
    /// </summary>
    public static class Sinusy {
        /// <summary>
        /// Bitrevy[j] is j with its 8 bits reversed, e.g. 1 gives 128.
        /// </summary>
        public static int[] Bitrevy;

        public static void ZrobSie() {
            if (Bitrevy != null) return;
            int[] tab = new int[256];
            for (int j = 0; j < 256; j++) {
                int k = 0;
                for (int i = 0, j1 = j; i < 8; i++, j1 >>= 1)
                    k = (k << 1) | (j1 & 1);
                tab[j] = k;
            }
            Bitrevy = tab;
        }
    }
}
