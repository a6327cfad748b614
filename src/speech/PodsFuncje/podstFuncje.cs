/*
 * Base helpers for index mappings between curves: averaging several mappings, applying one to a
 * curve, and filling unset slots by interpolation.
 */
namespace DORDANOR.speech.PodsFuncje {
    class podstFuncje : MaximaClass {
        /// <summary>
        /// Element-wise mean using integer division; every row must be at least as long as the
        /// first.
        /// </summary>
        public short[] UsrednijTranformacje(short[][] TabTransform) {
            short[] result = new short[TabTransform[0].Length];
            int IleMiejsc = TabTransform.GetLength(0);
            for (int i = 0; i < result.Length; i++) {
                int wynik = 0;
                for (int j = 0; j < IleMiejsc; j++)
                    wynik = wynik + TabTransform[j][i];
                result[i] = (short)(wynik / IleMiejsc);
            }
            return result;
        }
        /// <summary>
        /// ret[i] takes the input sample the mapping points at; an index of zero or past the end
        /// leaves 0.
        /// </summary>
        public short[] ZlozFunkcje(short[] FunkcjaIn, short[] FunkcjaTransformujaca) {
            short[] ret = new short[FunkcjaIn.Length];

            for (int i = 0; i < FunkcjaIn.Length; i++) {
                if (FunkcjaTransformujaca[i] > 0 && FunkcjaTransformujaca[i] < FunkcjaIn.Length)
                    ret[i] = FunkcjaIn[FunkcjaTransformujaca[i]];
            }
            return ret;

        }
        /// <summary>
        /// Zero marks an unset slot. Each slot gets a linear blend of the nearest set value before
        /// it and the next set value after it. For example, [1,0,0,7] becomes [1,2,4,4], with the
        /// last slot copying the one before.
        /// </summary>
        public short[] WygladzTransformacje(short[] wejscie) {
            short[] Transformacja = new short[wejscie.Length];
            int lewy = 0;
            for (int prawy = 0; prawy < wejscie.Length - 1; prawy++) {
                if (wejscie[prawy] != 0) lewy = prawy;
                int hop = prawy + 1;
                if (hop < wejscie.Length - 1)
                    while (wejscie[hop] == 0) hop++;
                Transformacja[prawy] = (short)((wejscie[lewy] * (hop - prawy) / (hop - lewy)) + (wejscie[hop] * (prawy - lewy) / (hop - lewy)));
            }
            Transformacja[Transformacja.Length - 1] = Transformacja[Transformacja.Length - 2];
            return Transformacja;

        }

    }

}
