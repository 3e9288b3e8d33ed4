using System;
using System.Diagnostics;
using System.IO;

namespace ZALRARIO.Tests
{
    /// <summary>
    /// Runs tests/ZalrarioDriver (the program's window and classes) with mono in a process of its
    /// own, in a working folder of its own, and hands back what it printed.
    /// </summary>
    public static class Driver
    {
        public static string Run(string workDir, params string[] args)
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ZalrarioDriver.exe") + "\" " + string.Join(" ", args));
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            start.WorkingDirectory = workDir;
            using (Process p = Process.Start(start))
            {
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit();
                return output;
            }
        }

        public static string NewFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }
    }
}
