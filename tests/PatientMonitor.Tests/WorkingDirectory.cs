using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Xunit;

// Every input reads and writes its files in the working directory, so no two tests may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PatientMonitor.Tests
{
    /// <summary>
    /// Runs a test in a fresh temporary working directory, filled with the given files from the
    /// program's output folder, and goes back to the old one afterwards.
    /// </summary>
    public class WorkingDirectory : IDisposable
    {
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "pm-test-" + Guid.NewGuid().ToString("N"));
        private readonly string previous = Environment.CurrentDirectory;

        public WorkingDirectory(params string[] programFiles)
        {
            Directory.CreateDirectory(Folder);
            string output = Path.GetDirectoryName(typeof(Input).Assembly.Location);
            foreach (string file in programFiles)
            {
                string target = Path.Combine(Folder, file);
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(Path.Combine(output, file), target);
            }
            Environment.CurrentDirectory = Folder;
        }

        public void Dispose()
        {
            // Inputs save their files when finalized: let that happen here, not in the next test.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Environment.CurrentDirectory = previous;
            Directory.Delete(Folder, true);
        }

        internal static List<DataPoint>[] History(Input input)
        {
            return (List<DataPoint>[])typeof(Input).GetField("History", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(input);
        }

        internal static object Call(object target, string method, params object[] arguments)
        {
            Type type = target.GetType();
            MethodInfo info = null;
            while (info == null)
            {
                info = type.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance);
                type = type.BaseType;
            }
            return info.Invoke(target, arguments);
        }
    }
}
