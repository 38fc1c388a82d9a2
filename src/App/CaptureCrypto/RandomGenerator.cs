using System;

namespace App.CaptureCrypto
{
	public class RandomGenerator
	{
        public static uint SeedHigh = 45656;
        public static uint SeedLow = 62568;

        public RandomGenerator() : this(SeedHigh, SeedLow)
        {
        }

        public RandomGenerator(uint z) : this(z, SeedLow)
        {
        }

        public RandomGenerator(uint z, uint w)
        {
            SeedHigh = z;
            SeedLow = w;
        }


        private uint GetUInt()
        {
            SeedHigh = 36969 * (SeedHigh & 65535) + (SeedHigh >> 16);
            SeedLow = 18000 * (SeedLow & 65535) + (SeedLow >> 16);
            return (SeedHigh << 16) + SeedLow;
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
            return (GetUInt() + 1.0) / (Math.Pow(2.0, 32) + 2.0);
        }
	}
}
