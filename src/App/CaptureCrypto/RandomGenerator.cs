/*
 * Produces pseudo-random numbers from two 16-bit multiply-with-carry sequences held in high and
 * low, whose seeds default to the mutable static fields. NextDouble maps each combined 32-bit
 * value into the open interval (0, 1), and Next scales that value to an integer in [min, max).
 */
using System;

namespace App.CaptureCrypto
{
	public class RandomGenerator
	{
        public static uint SeedHigh = 45656;
        public static uint SeedLow = 62568;
        private uint high;
        private uint low;

        public RandomGenerator() : this(SeedHigh, SeedLow)
        {
        }

        public RandomGenerator(uint highSeed) : this(highSeed, SeedLow)
        {
        }

        public RandomGenerator(uint highSeed, uint lowSeed)
        {
            high = highSeed;
            low = lowSeed;
        }


        private uint GetUInt()
        {
            high = 36969 * (high & 65535) + (high >> 16);
            low = 18000 * (low & 65535) + (low >> 16);
            return (high << 16) + low;
        }

        public int Next(int max)
        {
            return Next(0, max);
        }

        public int Next(int min, int max)
        {
            return Convert.ToInt32(Math.Floor((max - min) * NextDouble()) + min);
        }

        public double NextDouble()
        {
            // Adding 1 and dividing by 2^32 + 2 keeps results strictly between 0 and 1.
            return (GetUInt() + 1.0) / (Math.Pow(2.0, 32) + 2.0);
        }
	}
}
