/*
 * Finds uninstall registry entries whose display name contains a fixed product string and whose
 * version is major 6 with minor at most 2, and runs each one's uninstall command silently.
 * uninstallNonParallelNik drives the scan. uninstallApplication starts one command and waits for
 * it, so removals run one after another. Both methods catch their own exceptions and report them
 * to logFunc, which may be null.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using Microsoft.Win32;

namespace InstallerUI.Common
{
    public static class NikUninstaller
    {
        /// <summary>
        /// Runs an uninstall command silently and blocks until it exits, with no timeout. Its output
        /// is read and dropped, so a full pipe never blocks it. Failures are only logged.
        /// </summary>
        private static void uninstallApplication(Action<string> logFunc, string uninstallString)
        {
            try
            {
                logFunc?.Invoke("UninstallString:" + uninstallString);
                Process p = new Process();
                var regex = new Regex(@"""(.*)"" (.*)");
                var regexMatch = regex.Match(uninstallString);
                if (regexMatch.Success)
                {
                    p.StartInfo.FileName = regexMatch.Groups[1].Captures[0].Value;
                    p.StartInfo.Arguments = regexMatch.Groups[2].Captures[0].Value;
                }
                else
                {
                    p.StartInfo.FileName = uninstallString;
                }

                // /S is appended in both cases, giving 'args /S' after a match and ' /S'
                // otherwise.
                p.StartInfo.Arguments += @" /S";
                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.RedirectStandardError = true;
                p.StartInfo.Verb="runas";

                logFunc?.Invoke("Uninstall process trying to start");
                p.Start();
                logFunc?.Invoke("Uninstall process started");
                p.BeginOutputReadLine();
                p.BeginErrorReadLine();
                p.WaitForExit();
                logFunc?.Invoke("Uninstall process finished");
                p.Dispose();
            }
            catch (Exception ex)
            {
                logFunc?.Invoke("Failed to uninstall application: " + ex.Message);
            }
        }

        /// <summary>
        /// Upper bound for entries to remove. The test below requires Major 6 and Minor at most 2,
        /// so 6.0 and 6.2.5 qualify, while 6.3 and 5.9 do not.
        /// </summary>
        private static readonly Version NonParallelMaxVersion = new Version(6, 2);

        public static void uninstallNonParallelNik(Action<string> logFunc)
        {
            try
            {
                // Scans the entries under the WOW6432Node Uninstall path. If that key is absent,
                // the method only logs and returns.
                using (var uninstall = Registry.LocalMachine.OpenSubKey("SOFTWARE\\WOW6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall\\"))
                {
                    if (uninstall == null)
                    {
                        logFunc?.Invoke("No Uninstall registry key");
                        return;
                    }

                    foreach (string subkeyName in uninstall.GetSubKeyNames())
                    {
                        using (RegistryKey programKey = uninstall.OpenSubKey(subkeyName))
                        {
                            if (programKey == null) continue;
                            var appName = programKey.GetValue("DisplayName") as string;

                            if ((appName ?? "").Contains("Nik Collection"))
                            {
                                logFunc?.Invoke("Found application:" + appName);
                                string version = programKey.GetValue("DisplayVersion") as string;
                                if (string.IsNullOrEmpty(version)) continue;

                                logFunc?.Invoke("Application version:" + version);
                                // Version needs at least two numeric parts. A value such as "6",
                                // or one containing text, throws. The outer catch logs it and ends
                                // the whole scan, so later entries are not examined.
                                var v = new Version(version);
                                // from 6.3 versions Nik Col are parallel installed
                                if (v.Major == NonParallelMaxVersion.Major && v.Minor <= NonParallelMaxVersion.Minor)
                                {
                                    var uninstallString = programKey.GetValue("UninstallString") as string;
                                    if (!string.IsNullOrEmpty(uninstallString))
                                    {
                                        // Logs the key object itself, whose string form is its
                                        // full registry path.
                                        logFunc?.Invoke("Uninstalling nik by registry: " + programKey);
                                        uninstallApplication(logFunc, uninstallString);
                                    }
                                }
                            }

                        }
                    }
                }
            }
            catch (Exception e)
            {
                logFunc?.Invoke("Failed to remove non-parallel Nik: " + e.Message);
            }
        }
    }
}
