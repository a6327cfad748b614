/*
 * Computes the magnitude spectrum of a block of real samples with an in-place radix-2 FFT. The
 * stages work on data in natural order and leave the result in bit-reversed order, which a swap
 * pass then undoes. fftMag sets the fields n and nu on each call, and bitrev reads them. The
 * result holds the first n/2 scaled magnitudes.
 */
using System;
using DORDANOR.speech.Ztablicowane;


namespace DORDANOR.speech.Spektrogramy
{
    class Fourier
    {
        /// <summary>
        /// n is the sample count, and nu is its truncated base-2 logarithm, which is the number of
        /// bits bitrev reverses.
        /// </summary>
        int n, nu;

        /// <summary>
        /// Reverses the lowest nu bits of j. Each step takes the low bit (j1 - 2*j2) and appends it
        /// to k. With nu = 3 and j = 6 (110), the bits taken are 0, 1, 1, so k = 3 (011).
        /// </summary>
        private int bitrev(int j)
        {
            int j1, j2;
            int k = 0;

            j1 = j;
            for (int i = 1; i <= nu; ++i)
            {
                j2 = j1 / 2;
                k = 2 * k + j1 - 2 * j2;
                j1 = j2;
            }
            return k;
        }

        public float[] fftMag(float[] x)
        {
            n = x.Length;
            nu = (int)(Math.Log(n) / Math.Log(2));
            int n2 = n / 2;
            // Shifting a position right by l keeps its top bits, which give the twiddle index for
            // the current stage.
            int l = nu - 1;

            float[] real = new float[n];    // cesci reala;
            float[] imag = new float[n];
            float[] mag = new float[n2];    // magnituda;

            float treal, timag, c, s;
            int k, j;

            // The input is real, so every imaginary part starts at zero.
            for (k = 0; k < n; ++k)
            {
                real[k] = x[k];
                imag[k] = 0;
            }

            int i, j1;
            j = 0;

            // The 256-sample branch reads Sinusy.Bitrevy where the general branch calls bitrev;
            // otherwise the two branches are the same.
            if (n == 256)
            {
                for (i = 1; i <= nu; ++i)
                {
                    // Each stage runs groups of n2 butterflies that pair j with j + n2, then skips
                    // the group's upper half. n2 halves and l drops by one after each stage, so
                    // the first stage pairs elements n/2 apart and the last pairs neighbours.
                    while (j < n)
                    {
                        for (k = 1; k <= n2; ++k)
                        {
                            c = Sinusy.Bitrevy[j >> l];
                            timag = (float)(2 * Math.PI * c / n);
                            c = (float)Math.Cos(timag);
                            s = (float)Math.Sin(timag);
                            // The upper element is multiplied by cos − i·sin of the angle 2π·c/n,
                            // and sum and difference are then written back in place. The j++ in
                            // the last line moves on to the next pair.
                            treal = real[j + n2] * c + imag[j + n2] * s;
                            timag = imag[j + n2] * c - real[j + n2] * s;
                            real[j + n2] = real[j] - treal;
                            imag[j + n2] = imag[j] - timag;
                            real[j] += treal;
                            imag[j++] += timag;
                        }
                        j += n2;
                    }
                    j = 0;
                    --l;
                    n2 /= 2;
                }

                // Swapping only when j1 > j exchanges each bit-reversed pair once.
                for (j = 0; j < n; ++j)
                {
                    j1 = Sinusy.Bitrevy[j];
                    if (j1 > j)
                    {
                        treal = real[j];
                        timag = imag[j];
                        real[j] = real[j1];
                        imag[j] = imag[j1];
                        real[j1] = treal;
                        imag[j1] = timag;
                    }
                }
            }
            else
            {
                for (i = 1; i <= nu; ++i)
                {
                    while (j < n)
                    {
                        for (k = 1; k <= n2; ++k)
                        {
                            c = bitrev(j >> l);
                            timag = (float)(2 * Math.PI * c / n);
                            c = (float)Math.Cos(timag);
                            s = (float)Math.Sin(timag);
                            treal = real[j + n2] * c + imag[j + n2] * s;
                            timag = imag[j + n2] * c - real[j + n2] * s;
                            real[j + n2] = real[j] - treal;
                            imag[j + n2] = imag[j] - timag;
                            real[j] += treal;
                            imag[j++] += timag;
                        }
                        j += n2;
                    }
                    j = 0;
                    --l;
                    n2 /= 2;
                }

                for (j = 0; j < n; ++j)
                {
                    j1 = bitrev(j);
                    if (j1 > j)
                    {
                        treal = real[j];
                        timag = imag[j];
                        real[j] = real[j1];
                        imag[j] = imag[j1];
                        real[j1] = treal;
                        imag[j1] = timag;
                    }
                }
            }
            // Values are divided by n. Bins above zero are doubled, which adds in the mirrored
            // half of a real signal's spectrum, while the zero bin is not doubled.
            mag[0] = (float)(Math.Sqrt(real[0] * real[0] + imag[0] * imag[0])) / n;
            for (i = 1; i < n / 2; ++i)
            {
                mag[i] = 2 * (float)Math.Sqrt(real[i] * real[i] + imag[i] * imag[i]) / n;
            }

            return mag;
        }

    }
}
