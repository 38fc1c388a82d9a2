namespace App.CaptureCrypto
{
	using App.Strings;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	public static class GeneralExtensions
	{
		public static IEnumerable<TSource> Shuffle<TSource>(this IEnumerable<TSource> source, int seed = 0)
		{
			TSource[] items = source.ToArray();
			int count = items.Count();
			Random random;
			if (seed == 0)
			{
				random = new Random();
			}
			else
			{
				random = new Random(seed);
			}
			for (int index = 0; index < count; index++)
			{
				int swapIndex = random.Next(index, count);
				if (index != swapIndex)
				{
					TSource temp = items[index];
					items[index] = items[swapIndex];
					items[swapIndex] = temp;
				}
			}
			return items;
		}

		public static int IndexOfItem<TSource>(this IEnumerable<TSource> source, TSource value)
		{
			int index = 0;

			foreach (TSource item in source)
			{
				if (Equals(item, value))
				{
					return index;
				}
				index++;
			}
			return -1;
		}

		public static int[] ToRange(this int end)
		{
			return BuildRange(1, end, 1);
		}

		public static int[] ToRange(this int end, int start)
		{
			return BuildRange(start, end, 1);
		}

		public static int[] ToRange(this int end, int start, int step)
		{
			return BuildRange(start, end, step);
		}

		private static int[] BuildRange(int start, int end, int step)
		{
			int count = Math.Abs(end - start) / step + 1;
			int direction = (count == 1) ? 1 : Math.Sign(end - start);
			int[] range = new int[count];
			int index = 0;
			int current = start;
			while (index < count)
			{
				range[index] = current;
				index++;
				current += step * direction;
			}
			return range;
		}

		public static decimal Round(this decimal value, int digits)
		{
			return Convert.ToDecimal(((double)value).Round(digits));
		}

		public static double Round(this double value, int digits)
		{
			string text = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
			int length = text.Length;
			string result = StringTable.GetText0();
			int decimals = 0;
			bool pastPoint = false;
			double increment = 0.0;
			for (int position = 0; position < length; position++)
			{
				int code = char.ConvertToUtf32(text, position);
				if (!pastPoint && code == 46)
				{
					pastPoint = true;
				}
				else
				{
					if (pastPoint && decimals == digits)
					{
						if (code < 53)
						{
							break;
						}
						increment = Math.Pow(10.0, -digits) * Math.Sign(value);
						break;
					}
					if (pastPoint && decimals == 0)
					{
						result += StringTable.GetText17();
					}
					result += text[position].ToString();
					if (pastPoint)
					{
						decimals++;
					}
				}
			}
			return Convert.ToDouble(result, System.Globalization.CultureInfo.InvariantCulture) + increment;
		}
	}
}
