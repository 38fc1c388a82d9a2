using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using App.CaptureCrypto;
using Xunit;

namespace TestCentre.Tests
{
    // The helpers the jobs rest on: file ciphers and hashes, the server call, numbers, durations and the seeded generator.
    public class UtilityTests
    {
        const string Key = "0123456789abcdef0123456789abcdef";

        static string TempFile(string text)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void EncryptedFilesReportSuccessAndReadBackFromTheStart()
        {
            string plain = TempFile("Cells are small."), des = Path.GetTempFileName(), back = Path.GetTempFileName();

            Assert.True(CryptoUtilities.DesEncryptFile(plain, des, "8charkey"));
            CryptoUtilities.DesDecryptFile(des, back, "8charkey");
            Assert.Equal("Cells are small.", File.ReadAllText(back));
            Assert.True(CryptoUtilities.DesEncryptFileInPlace(back, "8charkey"));

            CryptoUtilities.AesEncryptFile(plain, des, Key);
            using (var reader = new StreamReader(CryptoUtilities.AesDecryptFileToStream(des, Key)))
            {
                Assert.Equal("Cells are small.", reader.ReadToEnd());
            }
        }

        [Fact]
        public void FileHashIsTheHexOfItsMd5()
        {
            Assert.Equal("90-01-50-98-3C-D2-4F-B0-D6-96-3F-7D-28-E1-7F-72", AppUtilities.GetMd5Hash(TempFile("abc")));
        }

        [Fact]
        public void ErrorStatusFromTheServerReachesTheFailureCallback()
        {
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            string url = "http://127.0.0.1:" + ((IPEndPoint)port.LocalEndpoint).Port + "/";
            port.Stop();
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(url);
                listener.Start();
                Task.Run(() =>
                {
                    for (int i = 0; i < 2; i++)
                    {
                        var context = listener.GetContext();
                        context.Response.StatusCode = context.Request.Url.AbsolutePath == "/there" ? 200 : 404;
                        byte[] body = Encoding.UTF8.GetBytes("page");
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                });

                Assert.Equal("success page", DataTests.Wait<string>(done => WebHelper.Send("GET", url + "there", s => done("success " + s), f => done("failure " + f))));
                Assert.Equal("failure Not Found", DataTests.Wait<string>(done => WebHelper.Send("GET", url + "missing", s => done("success " + s), f => done("failure " + f))));
            }
        }

        [Fact]
        public void LeastCommonMultipleAndRoundingOfLargeValuesAreRight()
        {
            Assert.Equal(12, new List<int> { 4, 6 }.LeastCommonMultiple());
            Assert.Equal(12, new List<int> { 2, 3, 4 }.LeastCommonMultiple());
            Assert.Equal(1234567.25, Helpers.RoundToDecimals(1234567.25, 10));
            Assert.Equal(new List<double> { 0, 1000000, 2000000 }, Helpers.LinearRange(0, 2000000, 3, 0));
        }

        [Fact]
        public void RoundingGoesAwayFromZeroForNegativesAndUnderACommaCulture()
        {
            Assert.Equal(-2.5, (-2.46).Round(1), 10);
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(2.5, 2.46.Round(1), 10);
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void FractionalSecondsAreShownAsWholeSeconds()
        {
            Assert.Equal(new[] { TimeUtilities.FormatShortSeconds(1), TimeUtilities.FormatShortSeconds(75) }, new[] { 1.5, 75.0 }.ToShortStrings());
        }

        [Fact]
        public void UnixTimesConvertTheSameOutsideUtc()
        {
            // this process's zone only: Mono reads TZ again once its cached zone is cleared
            string zone = Environment.GetEnvironmentVariable("TZ");
            Environment.SetEnvironmentVariable("TZ", "Asia/Kolkata");
            TimeZoneInfo.ClearCachedData();
            try
            {
                Assert.Equal(116444736000000000L, TimeUtilities.UnixToFileTime(0));
                Assert.Equal(116444736000000000L, AppUtilities.UnixSecondsToFileTime(0));
                Assert.StartsWith("1 minute ", TimeUtilities.TimeUntilUnix(TimeUtilities.UnixNow() + 90));
            }
            finally
            {
                Environment.SetEnvironmentVariable("TZ", zone);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public void GeneratorsWithTheSameSeedGiveTheSameSequenceSideBySide()
        {
            var first = new RandomGenerator(7, 11);
            var second = new RandomGenerator(7, 11);

            Assert.Equal(first.Next(1000000), second.Next(1000000));
            Assert.Equal(first.NextDouble(), second.NextDouble());
        }
    }
}
