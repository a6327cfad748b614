/*
 * Reorders a list in place, swapping each position with a randomly chosen one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace DORDANOR.data
{
    public static class Shuffler
    {
        private static Random random = new Random();

        public static void shuffle<T>(List<T> list)
        {
            for(int i=0;i<list.Count;i++)
            {
                // k spans 0 to Count-1 and may equal i, leaving that element where it is.
                int k = random.Next(list.Count);
                T obj = list[i];
                list[i] = list[k];
                list[k] = obj;
            }
        }
    }
}
