/*
 * Converts Json.NET values into typed results, scrambles strings using seeds taken from the string
 * itself, captures webcam frames through AForge DirectShow, runs work on BackgroundWorker threads
 * with completion callbacks, and encrypts, decrypts or hashes strings, files and URL content with
 * DES, AES and SHA-1. The only shared state is WebcamCapture's static instance and
 * CryptoUtilities.DefaultKey, which every DES method uses when no key is given. The AES methods
 * derive their IV from Sha1Hex of the key. DesDecryptSource reaches files or URLs through IsUrl
 * and OpenStream.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using AForge.Video;
using AForge.Video.DirectShow;
using Newtonsoft.Json.Linq;
using App.Strings;

namespace App.CaptureCrypto
{
    /// <summary>
    /// Converts values expected to be Json.NET JObject or JArray instances into typed results,
    /// turning every failure into a default or empty value instead of an exception.
    /// </summary>
    class JsonHelper
    {
        /// <summary>
        /// Works only when value is a JObject; a JArray, a primitive or null makes the cast or call
        /// fail, and the catch returns default(T), which is null for reference types and zero for
        /// numbers.
        /// </summary>
        public static T ToObjectOrDefault<T>(object value)
        {
            try
            {
                return ((JObject)value).ToObject<T>();
            }
            catch (Exception)
            {
                return default(T);
            }
        }

        public static T GetValueOrDefault<T>(Dictionary<string, object> data, string key)
        {
            try
            {
                // A missing key and an entry that is not a JObject both yield default(T), so
                // callers cannot tell absence from a bad value.
                return ((data.ContainsKey(key)) == false) ? default(T) : ((JObject)data[key])
                .ToObject<T>();
            }
            catch (Exception)
            {
                return default(T);
            }
        }

        public static List<T> GetList<T>(Dictionary<string, object> data, string key)
        {
            // A missing key returns null, while a value that is not a JArray, or an element that
            // fails to convert, returns an empty list, so callers can tell the two cases apart.
            if (data.ContainsKey(key) == false) { return null; }
            try
            {
                var json = (JArray)data[key];
                var list = new List<T>();
                // Conversion is all-or-nothing: if any element throws, the partly filled list is
                // dropped and the catch returns a new empty list.
                foreach (var jdata in json)
                    list.Add(jdata.ToObject<T>());
                return list;
            }
            catch (Exception)
            {
                return new List<T>();
            }
        }

        /// <summary>
        /// Same conversion as GetList without the dictionary lookup; null or a non-array value
        /// gives an empty list, never null.
        /// </summary>
        public static List<T> ToList<T>(object value)
        {
            try
            {
                var json = (JArray)value;
                var list = new List<T>();
                foreach (var jdata in json)
                    list.Add(jdata.ToObject<T>());
                return list;
            }
            catch (Exception)
            {
                return new List<T>();
            }
        }
    }

    /// <summary>
    /// String extensions that reorder or alter characters using a RandomGenerator seeded from the
    /// string's own weighted code sums.
    /// </summary>
    static class StringPermuter
    {
        public static string ShuffleByKey(this string val)
        {
            char[] chars = val.ToCharArray();
            Array.Reverse(chars);
            string reversedStr = new string(chars);
            // The two seeds are the weighted code sums of the string and of its reverse; for "ab"
            // they are 1*97 + 2*98 = 293 and 1*98 + 2*97 = 292. Convert.ToUInt32 throws
            // OverflowException if a sum is negative.
            uint originalStringHash = Convert.ToUInt32(WeightedCodeSum(val)); uint reversedStringHash = Convert.ToUInt32(WeightedCodeSum(reversedStr));
            RandomGenerator mixer = new RandomGenerator(originalStringHash, reversedStringHash);
            // Walks the positions once, swapping character i with the one at mixer.Next(i,
            // length), in the manner of a Fisher–Yates pass; swaps only exchange entries, so the
            // result holds the same characters as val in a new order.
            int length = val.Length; string[] stringChars = ToStringArray(val); for (int i = 0; i < length; i++)
            {
                // Skipping the swap when index equals i only avoids a no-op exchange.
                int index = mixer.Next(i, length); if (i != index)
                {
                    string temp = stringChars[i]; stringChars[i] = stringChars[index]; stringChars[index] = temp;
                }
            }
            return string.Concat(stringChars);
        }
        public static string[] ToStringArray(this string val)
        {
            // Each UTF-16 code unit becomes its own string, so a surrogate pair is split into two
            // entries.
            int strLength = val.Length; string[] stringChars = new string[strLength]; for (int i = 0; i < strLength; i++) { stringChars[i] = val[i].ToString(); }
            return stringChars;
        }
        /// <summary>
        /// Walks val once and, for each character, asks mixer.Next(0, 2) whether to keep it (0) or
        /// replace it. A replaced character becomes StringTable.GetText1(), unless it already
        /// equals that text, in which case it becomes StringTable.GetText2(). One piece is appended
        /// per input character.
        /// </summary>
        public static string ScrambleChars(this string val)
        {
            char[] chars = val.ToCharArray();
            Array.Reverse(chars);
            string reversedStr = new string(chars);
            uint originalStringHash = Convert.ToUInt32(WeightedCodeSum(val)); uint reversedStringHash = Convert.ToUInt32(WeightedCodeSum(reversedStr));
            RandomGenerator mixer = new RandomGenerator(originalStringHash, reversedStringHash);
            int length = val.Length;
            string result = StringTable.GetText0();
            for (int i = 0; i < length; i++)
            {
                int index = mixer.Next(0, 2);
                var character = val[i].ToString();
                if (index == 0)
                {
                    result += character;
                }
                else
                {
                    if (character == StringTable.GetText1())
                    {
                        result += StringTable.GetText2();
                    }
                    else
                    {
                        result += StringTable.GetText1();
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// Reverses by UTF-16 code unit, so a surrogate pair comes out with its halves swapped.
        /// </summary>
        public static string ReverseString(string val)
        {
            char[] chars = val.ToCharArray();
            Array.Reverse(chars);
            string reversedStr = new string(chars);
            return reversedStr;
        }
        /// <summary>
        /// Sums each code point times its 1-based position; for example, "abc" gives 1*97 + 2*98 +
        /// 3*99 = 590. char.ConvertToUtf32 throws ArgumentException at a low surrogate, and the
        /// loop visits every index, so any string holding a surrogate pair fails here.
        /// </summary>
        public static int WeightedCodeSum(this string val)
        {
            int length = val.Length; int asciiSum = 0; for (int i = 0; i < length; i++) { asciiSum += (i + 1) * char.ConvertToUtf32(val, i); }
            return asciiSum;
        }
    }

    /// <summary>
    /// Grabs frames from the first DirectShow video input device, mirrors each one horizontally,
    /// keeps the newest one and passes it to an optional callback. A static field lets other code
    /// reach a shared capture object.
    /// </summary>
    internal class WebcamCapture
    {
        /// <summary>
        /// Set by the constructor only when a device exists, or by GetInstance(true); cleared by
        /// ReleaseInstance.
        /// </summary>
        private static WebcamCapture instance;

        private FilterInfoCollection videoDevices;
        private VideoCaptureDevice videoSource;
        /// <summary>
        /// Replaced on every frame; the previous bitmap is not disposed here.
        /// </summary>
        private Bitmap latestFrame;
        private Action<Bitmap> frameCallback;

        public Bitmap GetLatestFrame() { return latestFrame; }
        /// <summary>
        /// Set by StartCapture and cleared by StopCapture; Release does not reset it.
        /// </summary>
        private bool isRunning;
        public bool GetIsRunning() { return isRunning; }

        public bool HasDevices()
        {
            // Reads the collection gathered in the constructor, so devices plugged in later are
            // not seen.
            return videoDevices.Count > 0;
        }

        /// <summary>
        /// With no video input devices the constructor returns early, leaving videoSource null and
        /// instance unchanged; HasDevices then keeps Start and Stop from touching the null source.
        /// </summary>
        public WebcamCapture(Action<Bitmap> extFrameCallback)
        {
            frameCallback = extFrameCallback;
            videoDevices = new FilterInfoCollection(FilterCategory.VideoInputDevice);
            if (videoDevices.Count == 0)
            {
                return;
            }
            // Picks the first device in enumeration order.
            videoSource = new VideoCaptureDevice(videoDevices[0].MonikerString);
            videoSource.NewFrame += new NewFrameEventHandler(OnNewFrame);
            instance = this;
        }

        private void OnNewFrame(object sender, NewFrameEventArgs eventArgs)
        {
            // Cloning lets the kept bitmap outlive the event; the clone is then flipped
            // horizontally in place, giving a mirror image.
            Bitmap frame = (Bitmap)eventArgs.Frame.Clone();
            frame.RotateFlip(RotateFlipType.RotateNoneFlipX);
            latestFrame = frame;
            // Forces a full garbage collection on every frame; replaced bitmaps are not disposed,
            // so they are left to the collector.
            GC.Collect();
            // Runs on the thread that raised NewFrame, which need not be the UI thread, and
            // receives the same bitmap stored in latestFrame.
            frameCallback?.Invoke(latestFrame);
        }

        public void StartCapture()
        {
            if (HasDevices() == false)
                return;
            // Repeated starts are ignored while isRunning is set.
            if (isRunning == true)
                return;
            videoSource.Start();
            isRunning = true;
        }

        public void StopCapture()
        {
            if (HasDevices() == false)
                return;
            // Unlike StartCapture, this does not check isRunning, so stopping an idle source is
            // passed straight to the device.
            videoSource.Stop();
            isRunning = false;
        }

        /// <summary>
        /// Stops the device and drops both references, but the static instance still points at this
        /// object; ReleaseInstance handles both.
        /// </summary>
        public void Release()
        {
            if (videoSource != null)
                videoSource.Stop();
            videoSource = null;
            videoDevices = null;
        }

        /// <summary>
        /// With forceCreate, builds a capture with no callback when none exists; that object is
        /// stored and returned even if it found no device.
        /// </summary>
        public static WebcamCapture GetInstance(bool forceCreate = false)
        {
            if (instance == null && forceCreate)
            {
                instance = new WebcamCapture(null);
            }
            return instance;
        }

        /// <summary>
        /// The device is stopped through Release before the shared reference is cleared.
        /// </summary>
        public static void ReleaseInstance()
        {
            if (instance != null)
                instance.Release();
            instance = null;
        }
    }
    /// <summary>
    /// Runs work on a BackgroundWorker thread and then calls the callback from RunWorkerCompleted.
    /// BackgroundWorker raises that event on the synchronization context captured at
    /// RunWorkerAsync, such as a UI thread. Each worker disposes itself in its completion handler.
    /// </summary>
    internal class BackgroundTaskRunner
    {
        public static void RunThenCallback(Action work, Action onCompleted)
        {
            var bg = new BackgroundWorker();
            bg.DoWork += (sender, e) =>
            {
                // An exception thrown here is caught by BackgroundWorker and stored in e.Error;
                // this overload ignores it and still calls onCompleted.
                work.Invoke();
            };

            bg.RunWorkerCompleted += (sender, e) =>
            {
                if (onCompleted != null)
                    onCompleted();
                bg.Dispose();
            };
            bg.RunWorkerAsync();
        }

        public static void RunThenCallback<T>(Func<T> work, Action<T> onCompleted)
        {
            var bg = new BackgroundWorker();
            bg.DoWork += (sender, e) =>
            {
                e.Result = work.Invoke();
            };

            bg.RunWorkerCompleted += (sender, e) =>
            {
                if (onCompleted != null)
                    onCompleted(e.Error == null ? (T)e.Result : default(T));
                bg.Dispose();
            };
            bg.RunWorkerAsync();
        }

        public static void RunThenCallback<TArg, TResult>(Func<TArg, TResult> work, Action<TResult> onCompleted, TArg arg)
        {
            var bg = new BackgroundWorker();
            bg.DoWork += (sender, e) =>
            {
                // The argument travels via RunWorkerAsync(arg) and e.Argument, so its value is
                // fixed at call time.
                e.Result = work.Invoke((TArg)e.Argument);
            };

            bg.RunWorkerCompleted += (sender, e) =>
            {
                if (onCompleted != null)
                    onCompleted(e.Error == null ? (TResult)e.Result : default(TResult));
                bg.Dispose();
            };
            bg.RunWorkerAsync(arg);
        }

        /// <summary>
        /// Sleeps delayMilliseconds on the worker thread, then runs onCompleted through
        /// RunWorkerCompleted, so the wait never blocks the caller.
        /// </summary>
        public static void RunAfterDelay(Action onCompleted, int delayMilliseconds)
        {
            var bg = new BackgroundWorker();
            bg.DoWork += (sender, e) =>
            {
                Thread.Sleep(delayMilliseconds);
            };

            bg.RunWorkerCompleted += (sender, e) =>
            {
                if (onCompleted != null)
                    onCompleted();
                bg.Dispose();
            };
            bg.RunWorkerAsync();
        }
    }
    /// <summary>
    /// DES methods use ECB with PKCS7 padding and ASCII key bytes, falling back to DefaultKey when
    /// key is null or empty. AES methods use CBC with PKCS7, ASCII key bytes and an IV taken from
    /// the first 16 characters of Sha1Hex(key). Failure handling differs: some methods return null
    /// or false, others let exceptions through.
    /// </summary>
    static class CryptoUtilities
    {
        /// <summary>
        /// Imports the kernel32 export that fills Length bytes at Destination with zeros.
        /// </summary>
        [DllImport("KERNEL32.DLL", EntryPoint = "RtlZeroMemory")]
        public static extern bool RtlZeroMemory(IntPtr Destination, int Length);

        /// <summary>
        /// Read once at class initialisation; DES needs its ASCII encoding to be exactly 8 bytes,
        /// or setting Key throws.
        /// </summary>
        public static string DefaultKey = StringTable.GetText456();



        /// <summary>
        /// Encrypts the UTF-8 bytes of dataToEncrypt in one TransformFinalBlock call and returns
        /// Base64. Key and IV must each encode to 8 ASCII bytes, and any error, including a null
        /// dataToEncrypt, propagates as an exception.
        /// </summary>
        public static string DesEncrypt(string dataToEncrypt, string key = "", string initVector = null)
        {
            if (string.IsNullOrEmpty(key)) { key = DefaultKey; }
            // An empty IV falls back to the key, so the 8-byte rule on the key covers the IV too.
            if (string.IsNullOrEmpty(initVector)) { initVector = key; }

            DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider
            {
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7,
                Key = System.Text.Encoding.ASCII.GetBytes(key),
                IV = System.Text.Encoding.ASCII.GetBytes(initVector)
            };
            byte[] inputByteArray = System.Text.Encoding.UTF8.GetBytes(dataToEncrypt);

            // PKCS7 always adds padding, so ciphertext length is the input rounded up past the
            // next multiple of 8 bytes: 5 bytes become 8 and 8 bytes become 16, before Base64.
            return Convert.ToBase64String(cryptoProvider.CreateEncryptor().TransformFinalBlock(inputByteArray, 0,
            inputByteArray.Length));
        }

        /// <summary>
        /// Inverse of DesEncrypt with the same key: Base64-decode, decrypt, then UTF-8-decode. Bad
        /// Base64 throws FormatException, and a wrong key usually fails the padding check with
        /// CryptographicException; neither is caught.
        /// </summary>
        public static string DesDecrypt(string dataToDecrypt, string key = "", string initVector = null)
        {
            if (string.IsNullOrEmpty(key)) { key = DefaultKey; }
            if (string.IsNullOrEmpty(initVector)) { initVector = key; }

            DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider
            {
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7,
                Key = System.Text.Encoding.ASCII.GetBytes(key),
                IV = System.Text.Encoding.ASCII.GetBytes(initVector)
            };
            byte[] inputByteArray = Convert.FromBase64String(dataToDecrypt);

            byte[] transformedByte =
            cryptoProvider.CreateDecryptor().TransformFinalBlock(inputByteArray, 0, inputByteArray.Length);
            return System.Text.Encoding.UTF8.GetString(transformedByte);
        }

        /// <summary>
        /// Multiplies raw UTF-16 code units by their 1-based positions, so unlike WeightedCodeSum
        /// it does not throw on surrogates; for "ab" it gives 1*97 + 2*98 = 293.
        /// </summary>
        public static int WeightedCharSum(this string val)
        {
            int length = val.Length; int asciiSum = 0;
            for (int i = 0; i < length; i++)
            {
                asciiSum += (((i + 1) * (val[i])));
            }
            return asciiSum;
        }

        /// <summary>
        /// Gives the same Base64 as DesEncrypt for the same text and key, but goes through a
        /// CryptoStream, treats null input as empty text, and returns null instead of throwing.
        /// </summary>
        public static string DesEncryptViaStream(string val, string key = "", string initVector = null)
        {
            try
            {
                if (string.IsNullOrEmpty(key)) { key = DefaultKey; }
                if (string.IsNullOrEmpty(initVector)) { initVector = key; }

                ICryptoTransform itran = (new DESCryptoServiceProvider
                {
                    Mode = CipherMode.ECB,
                    Padding = PaddingMode.PKCS7,
                    Key = System.Text.Encoding.ASCII.GetBytes(key),
                    IV = System.Text.Encoding.ASCII.GetBytes(initVector)
                }).CreateEncryptor();
                MemoryStream ms = new MemoryStream();

                CryptoStream cs = new CryptoStream(ms, itran, CryptoStreamMode.Write);
                byte[] inputByteArray = System.Text.Encoding.UTF8.GetBytes(val ?? string.Empty);
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                // FlushFinalBlock writes the padded last block; reading ms before it would leave
                // out the final block of ciphertext.
                cs.FlushFinalBlock();
                string valenc = Convert.ToBase64String(ms.ToArray());
                cs.Flush(); cs.Close(); ms.Close(); ms.Dispose(); itran.Dispose(); cs.Dispose();
                return valenc;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the whole source file into memory and encrypts it into destFile, returning false
        /// on any failure. destFile is created or truncated before encryption starts, so a failure
        /// can leave it partly written.
        /// </summary>
        public static bool DesEncryptFile(string sourceFile, string destFile, string key = "", string initVector = null)
        {
            FileStream fsread = null; FileStream fswrite = null;
            try
            {
                if (string.IsNullOrEmpty(key)) { key = DefaultKey; }
                if (string.IsNullOrEmpty(initVector)) { initVector = key; }
                fsread = new FileStream(sourceFile, FileMode.Open, FileAccess.Read);
                fswrite = new FileStream(destFile, FileMode.Create, FileAccess.Write);
                ICryptoTransform itran = (new DESCryptoServiceProvider
                {
                    Mode = CipherMode.ECB,
                    Padding = PaddingMode.PKCS7,
                    Key = System.Text.Encoding.ASCII.GetBytes(key),
                    IV = System.Text.Encoding.ASCII.GetBytes(initVector)
                }).CreateEncryptor();
                // leaveOpen is true, so closing cs writes the padded final block without closing
                // fswrite, which is closed separately afterwards; cs has to be closed first for
                // that block to reach the file.
                CryptoStream cs = new CryptoStream(fswrite, itran, CryptoStreamMode.Write, true);
                byte[] bytearrayinput = new byte[fsread.Length];
                fsread.Read(bytearrayinput, 0, bytearrayinput.Length);
                cs.Write(bytearrayinput, 0, bytearrayinput.Length);
                cs.Flush(); cs.Close(); fsread.Flush(); fsread.Close(); fswrite.Flush(); fswrite.Close(); itran.Dispose();
                fsread.Dispose(); cs.Dispose();
                return true;
            }
            catch (Exception ex)
            {
                if (fsread != null) fsread.Close(); if (fswrite != null) fswrite.Close();
                return false;
            }
        }

        /// <summary>
        /// Copies sourceFile to a fresh temp file, then encrypts that copy back over sourceFile,
        /// because opening one path for reading and for creating at the same time would conflict.
        /// </summary>
        public static bool DesEncryptFileInPlace(string sourceFile, string key = "", string initVector = null)
        {
            try
            {
                string tempFile = System.IO.Path.GetTempFileName();
                System.IO.FileInfo sourceInfo = new System.IO.FileInfo(sourceFile);
                sourceInfo.CopyTo(tempFile, true);
                bool succeeded = DesEncryptFile(tempFile, sourceFile, key, initVector);
                // The temp copy is removed only when the earlier steps did not throw.
                System.IO.File.Delete(tempFile);
                return succeeded;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Base64-decodes val and decrypts through a CryptoStream read by a StreamReader, which
        /// decodes UTF-8 and honours a byte order mark. Returns null on any failure, including bad
        /// Base64 or a wrong key.
        /// </summary>
        public static string DesDecryptBase64(string val, string key = "", string initVector = null)
        {
            try
            {
                if (string.IsNullOrEmpty(key)) { key = DefaultKey; }
                if (string.IsNullOrEmpty(initVector)) { initVector = key; }

                DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider
                {
                    Mode = CipherMode.ECB,
                    Padding = PaddingMode.PKCS7,
                    Key = System.Text.Encoding.ASCII.GetBytes(key),
                    IV = System.Text.Encoding.ASCII.GetBytes(initVector)
                };
                MemoryStream ms = new MemoryStream(Convert.FromBase64String(val));
                ICryptoTransform decr = cryptoProvider.CreateDecryptor();
                CryptoStream cs = new CryptoStream(ms, decr, CryptoStreamMode.Read);
                string valdec = (new StreamReader(cs)).ReadToEnd();
                cs.Flush(); cs.Close(); ms.Close(); ms.Dispose(); decr.Dispose(); cs.Dispose();
                return valdec;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Decrypts sourceFile and writes the plaintext to destFile as text. The bytes pass through
        /// StreamReader and StreamWriter, so the output is re-encoded text rather than the raw
        /// decrypted bytes. Errors are not caught.
        /// </summary>
        public static void DesDecryptFile(string sourceFile, string destFile, string key = "", string initVector = null)
        {
            if (string.IsNullOrEmpty(key)) { key = DefaultKey; }
            if (string.IsNullOrEmpty(initVector)) { initVector = key; }
            DESCryptoServiceProvider cryptoProvider = new DESCryptoServiceProvider
            {
                Mode = CipherMode.ECB,
                Padding = PaddingMode.PKCS7,
                Key = System.Text.Encoding.ASCII.GetBytes(key),
                IV = System.Text.Encoding.ASCII.GetBytes(initVector)
            };
            FileStream fsin = new FileStream(sourceFile, FileMode.Open, FileAccess.Read);
            var decr = cryptoProvider.CreateDecryptor();
            CryptoStream cs = new CryptoStream(fsin, decr, CryptoStreamMode.Read);
            StreamWriter sw = new StreamWriter(destFile);
            sw.Write((new StreamReader(cs)).ReadToEnd());
            fsin.Flush(); fsin.Close(); sw.Flush(); sw.Close(); decr.Dispose(); fsin.Dispose(); cs.Dispose();
        }

        /// <summary>
        /// Decrypts DES ciphertext read from a URL or a local path, as chosen by OpenStream, and
        /// returns it as text, or null on any failure.
        /// </summary>
        public static string DesDecryptSource(string source, string key = "", string initVector = null)
        {
            System.IO.Stream fs = null;
            try
            {
                if (string.IsNullOrEmpty(key)) { key = DefaultKey; }
                if (string.IsNullOrEmpty(initVector)) { initVector = key; }
                DESCryptoServiceProvider crypto = new DESCryptoServiceProvider
                {
                    Mode = CipherMode.ECB,
                    Padding = PaddingMode.PKCS7,
                    Key = Encoding.ASCII.GetBytes(key),
                    IV = Encoding.ASCII.GetBytes(initVector)
                };
                fs = OpenStream(source);
                ICryptoTransform itran = crypto.CreateDecryptor();
                CryptoStream cs = new CryptoStream(fs, itran, CryptoStreamMode.Read);
                string valdec = (new StreamReader(cs)).ReadToEnd();
                fs.Flush(); fs.Close(); cs.Flush(); cs.Close();
                itran.Dispose(); fs.Dispose(); cs.Dispose();
                return valdec;
            }
            catch (Exception ex)
            {
                if(fs != null)
                {
                    fs.Flush(); fs.Close();
                }                
                return null;
            }            
        }

        /// <summary>
        /// Hashes the UTF-8 bytes of val with SHA-1 and appends each of the 20 hash bytes,
        /// formatted with the StringTable.GetText455() format string, to StringTable.GetText0().
        /// The AES methods take the first 16 characters of this result, so the format must yield at
        /// least that many.
        /// </summary>
        public static string Sha1Hex(string val)
        {
            SHA1 sha1 = SHA1.Create();
            byte[] bytes = Encoding.UTF8.GetBytes(val);
            byte[] hash = sha1.ComputeHash(bytes);
            string result = StringTable.GetText0();
            foreach (byte item in hash)
            {
                result += string.Format(StringTable.GetText455(), item);
            }

            return result;
        }

        /// <summary>
        /// Builds a string around val by appending the code of each odd-position character and
        /// prepending the code of each even-position one, then hashes it with Sha1Hex. For "abc"
        /// (97, 98, 99) it grows to "97abc", then "97abc98", then "9997abc98".
        /// </summary>
        public static string HashInterleavedCodes(string val)
        {
            int length = val.Length;
            String interleaved = val;
            for (int i = 0; i < length; i++)
            {
                int code = char.ConvertToUtf32(val, i);
                if (i % 2 == 1)
                {
                    interleaved += code;
                }
                else
                {
                    interleaved = code + interleaved;
                }
            }
            return Sha1Hex(interleaved);
        }

        public static bool IsUrl(string path)
        {
            // Regex.Match accepts a match anywhere in the string, so the extra m.Value == path
            // check requires the pattern to cover the whole input.
            Match m = Regex.Match(path, StringTable.GetText43()); return (m.Success && m.Value == path);
        }

        public static Stream OpenWebStream(string url)
        {
            // The caller owns the returned response stream; network failures surface from
            // GetResponse as WebException.
            return WebRequest.Create(url).GetResponse().GetResponseStream();
        }

        /// <summary>
        /// Chooses the web or file branch with IsUrl; a string that does not match is opened as a
        /// read-only file path.
        /// </summary>
        public static Stream OpenStream(string source)
        {
            if (IsUrl(source))
            {
                return OpenWebStream(source);
            }
            else
            {
                return new System.IO.FileStream(source, FileMode.Open, FileAccess.Read);
            }
        }

        /// <summary>
        /// Encrypts s as UTF-8 text with AES-CBC and returns Base64, or null on any failure. The
        /// key's ASCII bytes must number 16, 24 or 32. Because the IV comes from the key, the same
        /// key and text always give the same output.
        /// </summary>
        public static string AesEncryptToBase64(string s, string key)
        {
            try
            {
                string hashKey = Sha1Hex(key);
                int ivLength = 16;
                // ASCII encoding yields one byte per character, so these 16 characters always make
                // the 16-byte IV that AES needs.
                string ivText = hashKey.Substring(0, ivLength);
                string val = null;
                using (System.Security.Cryptography.AesCryptoServiceProvider crypto = new System.Security.Cryptography.AesCryptoServiceProvider())
                {
                    crypto.Mode = CipherMode.CBC;
                    crypto.Padding = PaddingMode.PKCS7;
                    crypto.Key = Encoding.ASCII.GetBytes(key);
                    crypto.IV = Encoding.ASCII.GetBytes(ivText);
                    ICryptoTransform itran = crypto.CreateEncryptor(crypto.Key, crypto.IV);
                    using (System.IO.MemoryStream ms = new System.IO.MemoryStream())
                    {
                        using (CryptoStream cs = new CryptoStream(ms, itran, CryptoStreamMode.Write))
                        {
                            using (StreamWriter sw = new StreamWriter(cs))
                                sw.Write(s);
                            // Read only after the StreamWriter's using ends: disposing it disposes
                            // cs, which writes the padded final block into ms.
                            val = Convert.ToBase64String(ms.ToArray());
                        }
                    }
                }
                return val;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Reverses AesEncryptToBase64 with the same key-derived IV; returns null on bad Base64, a
        /// wrong key or a bad key length.
        /// </summary>
        public static string AesDecryptFromBase64(string s, string key)
        {
            try
            {
                string hashKey = Sha1Hex(key);
                int ivLength = 16;
                string ivText = hashKey.Substring(0, ivLength);
                string val = null;
                using (System.Security.Cryptography.AesCryptoServiceProvider crypto = new System.Security.Cryptography.AesCryptoServiceProvider())
                {
                    crypto.Mode = CipherMode.CBC;
                    crypto.Padding = PaddingMode.PKCS7;
                    crypto.Key = Encoding.ASCII.GetBytes(key);
                    crypto.IV = Encoding.ASCII.GetBytes(ivText);
                    ICryptoTransform itran = crypto.CreateDecryptor(crypto.Key, crypto.IV);
                    using (var ms = new MemoryStream(Convert.FromBase64String(s)))
                        using (CryptoStream cs = new CryptoStream(ms, itran, CryptoStreamMode.Read))
                            using (StreamReader sr = new StreamReader(cs))
                                val = sr.ReadToEnd();
                }
                return val;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// Streams sourceFile through AES-CBC into destFile using the key-derived IV; exceptions
        /// propagate to the caller.
        /// </summary>
        public static void AesEncryptFile(string sourceFile, string destFile, string key)
        {
            string hashKey = Sha1Hex(key);
            int ivLength = 16;
            string ivText = hashKey.Substring(0, ivLength);
            using (System.Security.Cryptography.AesCryptoServiceProvider crypto = new System.Security.Cryptography.AesCryptoServiceProvider())
            {
                crypto.Mode = CipherMode.CBC;
                crypto.Padding = PaddingMode.PKCS7;
                crypto.Key = Encoding.ASCII.GetBytes(key);
                crypto.IV = Encoding.ASCII.GetBytes(ivText);
                ICryptoTransform itran = crypto.CreateEncryptor(crypto.Key, crypto.IV);
                using (FileStream outStream = new FileStream(destFile, FileMode.Create))
                    using (CryptoStream cs = new CryptoStream(outStream, itran, CryptoStreamMode.Write))
                        using (FileStream inStream = new FileStream(sourceFile, FileMode.Open, FileAccess.Read))
                        {
                            // The return runs inside the usings, so disposal goes inStream, then
                            // cs, which writes the final padded block, then outStream.
                            inStream.CopyTo(cs);
                            return;
                        }
            }
        }

        /// <summary>
        /// Byte-exact counterpart of AesEncryptFile. destFile is created only after the input and
        /// CryptoStream are set up, and a wrong key usually fails at the padding check while
        /// copying.
        /// </summary>
        public static void AesDecryptFile(string sourceFile, string destFile, string key)
        {
            string hashKey = Sha1Hex(key);
            int ivLength = 16;
            string ivText = hashKey.Substring(0, ivLength);
            using (System.Security.Cryptography.AesCryptoServiceProvider crypto = new System.Security.Cryptography.AesCryptoServiceProvider())
            {
                crypto.Mode = CipherMode.CBC;
                crypto.Padding = PaddingMode.PKCS7;
                crypto.Key = Encoding.ASCII.GetBytes(key);
                crypto.IV = Encoding.ASCII.GetBytes(ivText);
                ICryptoTransform itran = crypto.CreateDecryptor(crypto.Key, crypto.IV);
                using (FileStream inStream = new FileStream(sourceFile, FileMode.Open, FileAccess.Read))
                    using (CryptoStream decryptStream = new CryptoStream(inStream, itran, CryptoStreamMode.Read))
                        using (FileStream fileOutput = new FileStream(destFile, FileMode.Create))
                        {
                            decryptStream.CopyTo(fileOutput);
                            return;
                        }
            }
        }

        /// <summary>
        /// Decrypts the whole file into a MemoryStream rewound to position 0. The file is closed
        /// before return, and the caller owns the returned stream.
        /// </summary>
        public static Stream AesDecryptFileToStream(string sourceFile, string key)
        {
            string hashKey = Sha1Hex(key);
            int ivLength = 16;
            string ivText = hashKey.Substring(0, ivLength);
            using (System.Security.Cryptography.AesCryptoServiceProvider crypto = new System.Security.Cryptography.AesCryptoServiceProvider())
            {
                crypto.Mode = CipherMode.CBC;
                crypto.Padding = PaddingMode.PKCS7;
                crypto.Key = Encoding.ASCII.GetBytes(key);
                crypto.IV = Encoding.ASCII.GetBytes(ivText);
                ICryptoTransform itran = crypto.CreateDecryptor(crypto.Key, crypto.IV);
                using (FileStream inStream = new FileStream(sourceFile, FileMode.Open, FileAccess.Read))
                    using (CryptoStream decryptStream = new CryptoStream(inStream, itran, CryptoStreamMode.Read))
                    {
                        MemoryStream fileOutput = new MemoryStream();
                        decryptStream.CopyTo(fileOutput);
                        fileOutput.Position = 0;
                        return fileOutput;
                    }
            }
        }

        /// <summary>
        /// Decrypts a file and reads the plaintext as text through a StreamReader; the usings close
        /// every stream before the string reaches the caller.
        /// </summary>
        public static string AesDecryptFileToString(string sourceFile, string key)
        {
            string hashKey = Sha1Hex(key);
            int ivLength = 16;
            string ivText = hashKey.Substring(0, ivLength);
            using (System.Security.Cryptography.AesCryptoServiceProvider crypto = new System.Security.Cryptography.AesCryptoServiceProvider())
            {
                crypto.Mode = CipherMode.CBC;
                crypto.Padding = PaddingMode.PKCS7;
                crypto.Key = Encoding.ASCII.GetBytes(key);
                crypto.IV = Encoding.ASCII.GetBytes(ivText);
                ICryptoTransform itran = crypto.CreateDecryptor(crypto.Key, crypto.IV);
                using (FileStream inStream = new FileStream(sourceFile, FileMode.Open, FileAccess.Read))
                {
                    using (CryptoStream decryptStream = new CryptoStream(inStream, itran, CryptoStreamMode.Read))
                    {
                        using (StreamReader reader = new StreamReader(decryptStream))
                            return reader.ReadToEnd();
                    }
                }
            }
        }
    }
}
