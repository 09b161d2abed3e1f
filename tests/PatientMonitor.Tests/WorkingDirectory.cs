using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// Every input reads and writes its files in the working directory, so no two tests may run at once.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PatientMonitor.Tests
{
    /// <summary>
    /// Runs a test in a fresh temporary working directory, with or without the files that the
    /// build puts beside the program, and reaches into the program's classes where they keep
    /// their state private.
    /// </summary>
    public class WorkingDirectory : IDisposable
    {
        private const BindingFlags Members = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        protected readonly string Folder = Path.Combine(Path.GetTempPath(), "pm-test-" + Guid.NewGuid().ToString("N"));
        private readonly string previous = Environment.CurrentDirectory;
        // Not Location: the test runner may run a shadow copy of the program.
        protected static readonly string ProgramFolder = Path.GetDirectoryName(new Uri(typeof(Input).Assembly.CodeBase).LocalPath);

        public WorkingDirectory() : this(false)
        {
        }

        protected WorkingDirectory(bool withProgramFiles)
        {
            Directory.CreateDirectory(Folder);
            if (withProgramFiles)
            {
                foreach (string file in Directory.GetFiles(ProgramFolder, "*", SearchOption.AllDirectories))
                {
                    string name = file.Substring(ProgramFolder.Length + 1);
                    if (name.StartsWith("obj") || name.EndsWith(".conf") || name.EndsWith(".ini"))
                    {
                        Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Folder, name)));
                        File.Copy(file, Path.Combine(Folder, name));
                    }
                }
            }
            Environment.CurrentDirectory = Folder;
        }

        public virtual void Dispose()
        {
            // Inputs save their files when finalized: let that happen here, not in the next test.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            Environment.CurrentDirectory = previous;
            Directory.Delete(Folder, true);
        }

        internal static List<DataPoint>[] History(Input input)
        {
            return Get<List<DataPoint>[]>(input, "History");
        }

        internal static T Get<T>(object target, string name)
        {
            return (T)Field(target, name).GetValue(target);
        }

        internal static void Set(object target, string name, object value)
        {
            Field(target, name).SetValue(target, value);
        }

        /// <summary>Calls a method that the class keeps to itself, such as an event handler.</summary>
        internal static object Call(object target, string method, params object[] arguments)
        {
            return Member(target.GetType(), type => type.GetMethod(method, Members, null, arguments.Select(a => a.GetType()).ToArray(), null)).Invoke(target, arguments);
        }

        private static FieldInfo Field(object target, string name)
        {
            return Member(target as Type ?? target.GetType(), type => type.GetField(name, Members));
        }

        private static T Member<T>(Type type, Func<Type, T> find) where T : class
        {
            T member = null;
            for (; member == null; type = type.BaseType)
            {
                member = find(type);
            }
            return member;
        }

        /// <summary>
        /// Calls show, which opens a modal dialog, and runs act on that dialog while it is open;
        /// act ends by closing it through its own controls.
        /// </summary>
        internal static void WhileOpen<TDialog>(Action show, Action<TDialog> act) where TDialog : Form
        {
            Exception failure = null;
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                TDialog dialog = Application.OpenForms.OfType<TDialog>().LastOrDefault(form => !(form is PatientMonitorForm));
                if (dialog == null)
                {
                    return;
                }
                timer.Stop();
                try
                {
                    act(dialog);
                }
                catch (Exception e)
                {
                    failure = e;
                    dialog.Close();
                }
            };
            timer.Start();
            show();
            timer.Dispose();
            if (failure != null)
            {
                throw new Exception("While the dialog was open", failure);
            }
        }
    }
}
