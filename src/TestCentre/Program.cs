using System;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Linq;
using System.Resources;
using System.Threading;
using App.Strings;


namespace TestCentre
{
    static class Program
    {
        static readonly string MutexName = "{7495bac2-f5db-439c-a7b0-26e53ca0cc00}{8DE0E3E9-0E0B-4786-8A70-B29B1105F252}";
        private const string TEMP_FOLDER = "tcentretmp";

        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            using (Mutex mutex = new Mutex(true, MutexName, out bool createdNew))
            {
                if (!createdNew)
                {
                    if (args == null || args.Length == 0)
                    {
                        MessageBox.Show("The application is already running.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return;
                    }
                }

                //Extract native DLLs to temp and configure PATH
                ExtractNativeDlls();

                //Assign AssemblyResolve event handler
                AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;

                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);
                Application.Run(new App.Background.MainForm());
            }
        }

        private static string GetDllTempPath()
        {
            string tempFolder = Path.Combine(Path.GetTempPath(), TEMP_FOLDER);
            if (!Directory.Exists(tempFolder))
                Directory.CreateDirectory(tempFolder);
            return tempFolder;
        }
        private static Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            var assemblyName = args.Name.Contains(',') ?
                args.Name.Substring(0, args.Name.IndexOf(',')) :
                args.Name.Replace(".dll", "");
            assemblyName = assemblyName.Replace(".", "_");

            if (assemblyName.EndsWith("_resources"))
                return null;

            Type runningType = typeof(Program);
            var extractAssemblies = new string[] { "AForge_Video", "AForge_Video_DirectShow", "Interop_WMPLib", "AxInterop_WMPLib", "PdfiumViewer" };
            if (extractAssemblies.Contains(assemblyName))
            {
                return Assembly.LoadFrom(Path.Combine(GetDllTempPath(), assemblyName.Replace("_", ".") + ".dll"));
            }
            else
            {
                var resources = new ResourceManager(runningType.Namespace + ".Resources", Assembly.GetExecutingAssembly());
                return Assembly.Load((byte[])resources.GetObject(assemblyName));
            }
        }

        private static void ExtractNativeDlls()
        {
            var resources = new ResourceManager(
            typeof(Program).Namespace + ".Resources", Assembly.GetExecutingAssembly());

            string platform = Environment.Is64BitProcess ? "x64" : "x86";
            string[] dllNames = new string[] { "sqlite_interop", "WebView2Loader" };
            string dllTempPath = GetDllTempPath();
            string platformTempPath = Path.Combine(dllTempPath, platform);
            if (!Directory.Exists(platformTempPath))
            {
                Directory.CreateDirectory(platformTempPath);
            }

            // Extract native DLLs to platform-specific subfolder
            foreach (var dllName in dllNames)
            {
                string resourceName = (dllName + "_" + platform).Replace(".", "_");
                byte[] dllByteArray = resources.GetObject(resourceName) as byte[];
                string platformDllPath = Path.Combine(platformTempPath, dllName + ".dll");
                if (!File.Exists(platformDllPath))
                {
                    File.WriteAllBytes(platformDllPath, dllByteArray);
                }
            }

            // Extract remaining managed assemblies
            foreach (var assemblyName in new[] { "AForge_Video", "AForge_Video_DirectShow", "Interop_WMPLib", "AxInterop_WMPLib", "PdfiumViewer" })
            {
                string filePath = Path.Combine(dllTempPath, assemblyName.Replace("_", ".") + ".dll");
                if (!File.Exists(filePath))
                {
                    File.WriteAllBytes(filePath, resources.GetObject(assemblyName) as byte[]);
                }
            }

            // Set PATH for current process to include temp path
            string newPath = (dllTempPath + StringTable.GetText284() + platformTempPath);
            string existingPath = Environment.GetEnvironmentVariable("PATH") ?? "";
            string combinedPath = string.IsNullOrEmpty(existingPath) ? newPath : newPath + StringTable.GetText284() + existingPath;
            Environment.SetEnvironmentVariable("PATH", combinedPath, EnvironmentVariableTarget.Process);
        }
    }
}
