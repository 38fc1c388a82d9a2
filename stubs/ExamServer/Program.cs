// Stand-in for the centre's exam server (the real one can't be had). Usage:
//   mono ExamServer.exe [data folder] [prefix]     (defaults: ./data, http://127.0.0.1:8090/)
using System;
using System.Threading;

namespace ExamServer
{
    static class Program
    {
        static void Main(string[] args)
        {
            string dataFolder = args.Length > 0 ? args[0] : "data";
            string prefix = args.Length > 1 ? args[1] : "http://127.0.0.1:8090/";
            var server = new Server(dataFolder, prefix);
            server.Start();
            Console.WriteLine("Exam server stand-in on " + prefix + ", data folder " + System.IO.Path.GetFullPath(dataFolder));
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
