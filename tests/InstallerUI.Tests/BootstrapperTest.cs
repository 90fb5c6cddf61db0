using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using InstallerUI.Stubs;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Win32;
using Xunit;

// The tests share Mono's registry and the user's folders.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace InstallerUI.Tests
{
    /// <summary>
    /// Each test starts and ends with the registry keys and folders that the tests write removed,
    /// and with no process that it started still running.
    /// </summary>
    public abstract class BootstrapperTest : IDisposable
    {
        private readonly List<Process> _processes = new List<Process>();

        protected BootstrapperTest()
        {
            CleanUp();
        }

        public void Dispose()
        {
            foreach (var process in _processes)
            {
                process.Kill();
                process.WaitForExit();
            }
            CleanUp();
        }

        protected static string AppData => Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

        protected static RegistryKey LocalMachine => RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);

        /// <summary>
        /// An engine with the variables that every bundle defines.
        /// </summary>
        protected static BurnEngine NewEngine(LaunchAction action, string displayVersion = "")
        {
            var engine = new BurnEngine(action);
            engine.Variables["WixBundleName"] = "Suite";
            engine.Variables["WixBundleVersion"] = "4.1.2.3";
            engine.Variables["DisplayVersion"] = displayVersion;
            return engine;
        }

        /// <summary>
        /// Starts a copy of sleep under the given name.
        /// </summary>
        protected void StartProcessNamed(string name)
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, name);
            File.Copy("/bin/sleep", path);
            _processes.Add(Process.Start(path, "60"));
        }

        private static void CleanUp()
        {
            Registry.CurrentUser.DeleteSubKeyTree("SOFTWARE", false);
            LocalMachine.DeleteSubKeyTree("SOFTWARE", false);
            foreach (var folder in new[] { AppData, Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".affinity") })
            {
                if (Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
            }
        }
    }
}
