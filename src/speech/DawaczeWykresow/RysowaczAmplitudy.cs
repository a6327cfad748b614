/*
 * Reduces a sample array to a fixed-length amplitude curve. The constructor splits the input into
 * equal blocks of at least one sample and stores each block's mean absolute value, which
 * ZwrocWykres then returns.
 */
using System;

namespace DORDANOR.speech.DawaczeWykresow
{
    class RysowaczAmplitudy
    {
        private short[] wykres;

        public RysowaczAmplitudy(short[] Plikin, int  DlugoscWykresu)
        {
            short[] wyjscie = new short[DlugoscWykresu];
            // Input shorter than the curve gives one-sample blocks. 5 samples into 10 points fills
            // points 0–4 and leaves the rest 0. 19 into 10 makes 19 blocks, and the check below
            // drops the last 9.
            int SampliNaBadanie = Math.Max(1, (int)( Plikin.Length / DlugoscWykresu));
            int iter = 0;
            // Walks whole blocks: 1000 samples into 10 points of 100 fills all 10.
            for (int i = 0; i <= Plikin.Length - SampliNaBadanie; i += SampliNaBadanie)
            {
                long suma = 0;
                for (int j = 0; j < SampliNaBadanie; j++)
                {
                    if (i + j < Plikin.Length)
                    {
                        suma += Math.Abs((long)Plikin[i + j]);
                    }
                }
                if (iter < DlugoscWykresu)
                {
                    wyjscie[iter] =(short)(suma / (long)SampliNaBadanie);
                }
                iter++;
            }

            this.wykres = wyjscie;
        }

        public short[] ZwrocWykres()
        {
            return this.wykres;
        }

    }
 }
