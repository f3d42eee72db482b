/*
 * Shuffles a list in place with the Fisher–Yates swap, walking down from the last index.
 */
using System;
using System.Collections.Generic;

namespace DRANOVAN.XNA.Collections
{
    public static class ListExtensions
    {
        /// <summary>Shuffles the list in place.</summary>
        public static void Randomize<T>(this IList<T> list, Random random)
        {
            for (int i = list.Count - 1; i > 0; i--)
            {
                // j ranges over 0..i inclusive, so an item may stay where it is. Lists of zero or
                // one item skip the loop.
                int j = random.Next(i + 1);
                T swap = list[i];
                list[i] = list[j];
                list[j] = swap;
            }
        }
    }
}
