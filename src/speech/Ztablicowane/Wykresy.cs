/*
 * Holds the charts of the latest comparison as shared static state: the scoring methods store the
 * model and recording contours and spectrograms here, and Clear drops them all.
 */
namespace DORDANOR.speech.Ztablicowane {
    /// <summary>
    /// The charts of the last comparison (model W, recording Z), filled by the analysis and drawn by
    /// ObrabiaczYCSI.
    /// </summary>
    public static class Wykresy {
        public static short[] Niepoprawnosci;
        public static short[] Transformacja;
        public static short[] W_wykresEnergii;
        public static short[] Z_wykresEnergii;
        /// <summary>
        /// The recording's contour after it is warped onto the model's time axis.
        /// </summary>
        public static short[] Z_wykresEnergiiPoTransformacji;
        public static short[] W_wykresCzestosci;
        public static short[] Z_wykresCzestosci;
        public static short[] Z_wykresCzestosciPoTransformacji;
        public static byte[,] Wzorzec_SpecWygladz;
        public static byte[,] Zgrany_SpecWygladz;
        /// <summary>
        /// The recording's spectrogram before the transformation; Zgrany_SpecWygladz holds it
        /// after.
        /// </summary>
        public static byte[,] Zgrany_SpecWygladzOrginalny;

        /// <summary>
        /// After Clear every chart is null, so readers must expect null for any chart the next
        /// comparison does not set.
        /// </summary>
        public static void Clear() {
            Niepoprawnosci = null;
            Transformacja = null;
            W_wykresEnergii = null;
            Z_wykresEnergii = null;
            Z_wykresEnergiiPoTransformacji = null;
            W_wykresCzestosci = null;
            Z_wykresCzestosci = null;
            Z_wykresCzestosciPoTransformacji = null;
            Wzorzec_SpecWygladz = null;
            Zgrany_SpecWygladz = null;
            Zgrany_SpecWygladzOrginalny = null;
        }
    }
}
