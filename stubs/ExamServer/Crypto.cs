// Stand-in exam server: the client's request/response encryption, copied from src/App/CaptureCrypto/Helper.cs,
// RandomGenerator.cs and ApiClient.ComputeSignature (the server shares no code with the client at compile time).
// The key comes from the account in the request's "Authorization: Bearer <account>" header.
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace ExamServer
{
    public static class Crypto
    {
        public static string KeyFor(string account)
        {
            return Reverse(Sha1Hex(Shuffle(account + account))).Substring(0, 32);
        }

        public static string Encrypt(string text, string key)
        {
            using (var aes = Create(key))
            using (var memory = new MemoryStream())
            {
                using (var crypto = new CryptoStream(memory, aes.CreateEncryptor(), CryptoStreamMode.Write))
                using (var writer = new StreamWriter(crypto))
                {
                    writer.Write(text);
                }
                return Convert.ToBase64String(memory.ToArray());
            }
        }

        public static string Decrypt(string base64, string key)
        {
            using (var aes = Create(key))
            using (var memory = new MemoryStream(Convert.FromBase64String(base64)))
            using (var crypto = new CryptoStream(memory, aes.CreateDecryptor(), CryptoStreamMode.Read))
            using (var reader = new StreamReader(crypto))
            {
                return reader.ReadToEnd();
            }
        }

        static Aes Create(string key)
        {
            var aes = new AesCryptoServiceProvider();
            aes.Mode = CipherMode.CBC;
            aes.Padding = PaddingMode.PKCS7;
            aes.Key = Encoding.ASCII.GetBytes(key);
            aes.IV = Encoding.ASCII.GetBytes(Sha1Hex(key).Substring(0, 16));
            return aes;
        }

        static string Sha1Hex(string text)
        {
            var builder = new StringBuilder();
            using (var sha1 = SHA1.Create())
            {
                foreach (byte b in sha1.ComputeHash(Encoding.UTF8.GetBytes(text)))
                {
                    builder.Append(b.ToString("x2"));
                }
            }
            return builder.ToString();
        }

        static string Reverse(string text)
        {
            char[] chars = text.ToCharArray();
            Array.Reverse(chars);
            return new string(chars);
        }

        static int WeightedCodeSum(string text)
        {
            int sum = 0;
            for (int i = 0; i < text.Length; i++)
            {
                sum += (i + 1) * char.ConvertToUtf32(text, i);
            }
            return sum;
        }

        // StringPermuter.ShuffleByKey: a swap shuffle driven by a multiply-with-carry generator seeded from the text.
        static string Shuffle(string text)
        {
            uint high = Convert.ToUInt32(WeightedCodeSum(text));
            uint low = Convert.ToUInt32(WeightedCodeSum(Reverse(text)));
            string[] chars = new string[text.Length];
            for (int i = 0; i < text.Length; i++)
            {
                chars[i] = text[i].ToString();
            }
            for (int i = 0; i < chars.Length; i++)
            {
                high = 36969 * (high & 65535) + (high >> 16);
                low = 18000 * (low & 65535) + (low >> 16);
                double next = (((high << 16) + low) + 1.0) / (Math.Pow(2.0, 32) + 2.0);
                int index = Convert.ToInt32(Math.Floor((chars.Length - i) * next) + i);
                if (index != i)
                {
                    string swap = chars[i];
                    chars[i] = chars[index];
                    chars[index] = swap;
                }
            }
            return string.Concat(chars);
        }
    }
}
