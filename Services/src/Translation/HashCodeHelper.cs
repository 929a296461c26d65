/*
 * Folds any number of hash codes into one by pairing them through a queue. Each pair is combined
 * as h1 * 33 XOR h2. Objects are first reduced to their own hash codes, with null counted as 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Services.Translation
{
    public static class HashCodeHelper
    {
        public static int CombineHashCodes(params int[] hashCodes)
        {
            var codes = new Queue<int>(hashCodes);

            // Example for 1, 2, 3: 1 and 2 give 33 ^ 2 = 35, leaving [3, 35]; then 3 and 35 give
            // 99 ^ 35 = 64.
            while (codes.Count > 1)
            {
                var h1 = codes.Dequeue();
                var h2 = codes.Dequeue();
                codes.Enqueue(CombineHashCodes(h1, h2));
            }

            // An empty input returns 0, and a single code is returned unchanged.
            return codes.Count == 1 ? codes.Dequeue() : default(int);
        }

        /// <summary>
        /// Two-argument calls with non-int values, such as a Guid and a string, resolve to this
        /// overload.
        /// </summary>
        public static int CombineHashCodes(params object[] objects)
        {
            if (objects == null)
                throw new ArgumentNullException("items");

            var hashCodes = new List<int>(objects.Length);

            foreach (var o in objects)
            {
                // Each object may have its own precalculated HashCode
                if (o != null)
                    hashCodes.Add(o.GetHashCode());
                else
                    hashCodes.Add(0); // There is no HashCode. Take as zero.
            }

            return CombineHashCodes(hashCodes.ToArray());
        }

        public static int CombineHashCodes(int h1, int h2)
        {
            // (h1 << 5) + h1 is h1 * 33.
            return (((h1 << 5) + h1) ^ h2);
        }
    }
}
