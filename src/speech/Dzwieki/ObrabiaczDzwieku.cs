/*
 * Resamples a block of 16-bit samples through a sparse index map. The map is stretched to the
 * sample count, the gaps between its knots are filled by linear interpolation, and each output
 * sample is read from the input at its mapped index. TransformujDzwiek runs these steps in that
 * order, while WytnijKawalek separately copies a range of samples.
 */
using System;
using System.Linq;

namespace DORDANOR.speech.Dzwieki
{
    class ObrabiaczDzwieku
    {
        /// <summary>
        /// Copies samples from OdIle up to but not including DoIle; a DoIle below OdIle gives a
        /// negative array size and throws.
        /// </summary>
        public short[] WytnijKawalek(short[] wejscie, int OdIle, int DoIle)
        {
            short[] wyjscie = new short[DoIle - OdIle];

            for (int i = 0; i < wyjscie.Length; i++)
                wyjscie[i] = wejscie[OdIle + i];

            return wyjscie;
        }

        public short[] TransformujDzwiek(short [] data, short [] transform)
        {
            if (data == null || transform == null)
                return null;
                
            // Zero entries in the stretched map mark gaps, which is how the smoothing step tells
            // knots from positions still to be filled.
            long[] LongTransform = PowiekszTransformacje(transform, data.Length);
            LongTransform = WygladzTransformacjeLong(LongTransform);

            short[] newdata = ZlozFunkcjeLong(data, LongTransform);

            for (int i = 0; i < newdata.Length; i++ )
            {
                // For the first ten samples the earlier index is clamped to 0, so sample 0 is the
                // one compared and possibly negated each time.
                if( newdata[Math.Max(0, i - 10)] == newdata[i] )
                    newdata[Math.Max(0, i - 10)] = (short) -newdata[i];
            }
                

            return newdata;
        }

        public long[] PowiekszTransformacje(short [] transformacja, int wyjsciowaDlugosc)
        {
            long[] pom = new long[wyjsciowaDlugosc];

            // With 4 map values and 8 samples the ratio is 2, so value 3 at index 1 becomes 6 at
            // index 2; both the value and the position are clamped to the last index.
            double ratio = (double)wyjsciowaDlugosc / (double)transformacja.Length;

            for (int i = 0; i < transformacja.Length; i++)
            {
                long v = (long) Math.Min(( transformacja[i] * ratio ), wyjsciowaDlugosc - 1);
                pom[(int) Math.Min(i * ratio, wyjsciowaDlugosc - 1)] = v;
            }

            return pom;
        }

        public long[] WygladzTransformacjeLong(long [] wejscie)
        {
            // The ends are pinned in the caller's array itself, so every gap has a knot on both
            // sides and the forward search below stops at the last entry.
            wejscie[0] = 0;
            wejscie[wejscie.Length - 1] = wejscie.Length - 1;
            long[] wyjscie = new long[wejscie.Length];
            int level = 0;

            for (int i =0; i < wejscie.Length-1; i++)
            {
                if (wejscie[i] != 0)
                {
                    level = i;
                }

                int layer = i + 1;
                if (layer < wejscie.Length - 1)
                {
                    while (wejscie[layer] == 0)
                    {
                        layer++;
                    }
                }

                // Integer linear interpolation between the knots: for [0,0,0,0,4], i=1 gives 0*3/4
                // + 4*1/4 = 1, then 2 and 3 follow, and the last entry copies 3.
                wyjscie[i] = ((wejscie[level] * (layer - i)) / (layer - level)) +
                             ((wejscie[layer] * (i - level)) / (layer - level));
            }
            wyjscie[wyjscie.Length - 1] = wyjscie[wyjscie.Length - 2];

            return wyjscie;
        }

        public short[] ZlozFunkcjeLong(short [] FunkcjaIn, long [] FunkcjaTransformujaca)
        {
            short[] zlozone = new short[FunkcjaIn.Length];

            for (int i = 0; i < FunkcjaIn.Length; i++)
            {
                // Index 0 and out-of-range indices are skipped, leaving that output sample at 0.
                if (FunkcjaTransformujaca[i] > 0 && FunkcjaTransformujaca[i] < FunkcjaIn.Length)
                    zlozone[i] = FunkcjaIn[FunkcjaTransformujaca[i]];

            }

            return zlozone;
        }
    }
}
