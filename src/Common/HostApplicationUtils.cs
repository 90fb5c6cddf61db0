/*
 * Finds installed image-editing host applications and adds, for each one, a display name, a plugin
 * folder and a numeric kind to a collection the caller owns. It also copies named bootstrapper
 * string variables to and from a per-user registry key. detectHosts runs nine detectors in a fixed
 * order, so entries appear in that order. Each detector reads HKLM in the 64-bit view, well-known
 * user or machine folders, or both. The detectors log failures through the bootstrapper engine
 * instead of throwing, so one failed lookup does not stop the rest.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Win32;

namespace InstallerUI.Common
{
    /// <summary>
    /// One detected host. type tells which detector produced it: 0 getPhotoshopHosts, 1
    /// getPhotoshopElementsHosts, 2 getLightroomHosts, 3 getPhotolabHosts, and 4 for every
    /// getAffinity* method.
    /// </summary>
    public class HostApplicationInfo
    {
        public string appName { get; set; }
        public string pluginPath { get; set; }
        public int type { get; set; }
    }

    static class HostApplicationUtils
    {
        /// <summary>
        /// Per-user key shared by SaveInstallInfo and RestoreInstallInfo. Both open it in the
        /// 64-bit view, so they address the same key.
        /// </summary>
        private const string InstallInfoHkcuKey = "SOFTWARE\\LandeZa\\Nik Collection\\InstallInfo";

        /// <summary>
        /// The collection is not cleared first, so calling this twice on one collection lists each
        /// host twice. The bools returned by the getAffinity* methods are ignored here. Several of
        /// those methods can each add an entry on the same machine when their own folders and
        /// markers are present.
        /// </summary>
        public static void detectHosts(ObservableCollection<HostApplicationInfo> info, WixBootstrapper bootstrapper)
        {
            getPhotoshopHosts(info, bootstrapper);
            getLightroomHosts(info, bootstrapper);
            getPhotoshopElementsHosts(info, bootstrapper);
            getPhotolabHosts(info, bootstrapper);
            getAffinityHosts(info, bootstrapper);
            getAffinity2MsiHosts(info, bootstrapper);
            getAffinity2ExeHosts(info, bootstrapper);
            getAffinity3MsiHosts(info, bootstrapper);
            getAffinity3ExeHosts(info, bootstrapper);
        }

        /// <summary>
        /// The Common Files value is read before the per-version try. If that value is missing, the
        /// outer catch logs once and no versions are added. Each version subkey is handled in its
        /// own try, so a bad subkey skips only itself.
        /// </summary>
        public static void getPhotoshopHosts( ObservableCollection<HostApplicationInfo> info, WixBootstrapper bootstrapper)
        {
            try
            {
                var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                var photoshop = baseKey.OpenSubKey(@"SOFTWARE\Adobe\Photoshop");
                var subKey = baseKey.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion");
                string commonFilesPath = subKey.GetValue("CommonFilesDir").ToString();
                if (photoshop != null)
                {
                    foreach (var version in photoshop.GetSubKeyNames())
                    {
                        try
                        {
                            string appName = "";
                            string pluginPath = "";
                            // Subkey names are parsed with the invariant culture, and a
                            // non-numeric name is logged and skipped by the inner catch. Example:
                            // "110.0" parses to 110 and takes the first branch, while "60.0"
                            // parses to 60 and takes the second.
                            if (float.Parse(version, CultureInfo.InvariantCulture) >= 100)
                            {
                                // The lookup uses the exact subkey text. "110" without ".0" parses
                                // to 110 but misses the map, so it gets the generic name built
                                // from the raw subkey string.
                                if (PHOTOSHOP_VERSION_MAP.ContainsKey(version))
                                {
                                    appName = PHOTOSHOP_VERSION_MAP[version];
                                }
                                else
                                {
                                    appName = "Photoshop CC (v " + version + ") (64-Bit)";
                                }

                                // Every version from 100 up shares this one folder, so several
                                // such versions give entries with the same pluginPath.
                                pluginPath = commonFilesPath + "\\Adobe\\Plug-Ins\\CC";
                            }
                            else
                            {
                                // Below 100 there is no fallback name. A version missing from the
                                // map throws KeyNotFoundException, and a missing PluginPath value
                                // throws NullReferenceException. In both cases the inner catch
                                // logs the error and skips that version.
                                appName = PHOTOSHOP_VERSION_MAP[version];
                                pluginPath = photoshop.OpenSubKey(version).GetValue("PluginPath").ToString();
                            }

                            pluginPath += @"\";
                            info.Add(new HostApplicationInfo { appName = appName, pluginPath = pluginPath, type = 0 });
                        }
                        catch (Exception e)
                        {
                            bootstrapper.Engine.Log(LogLevel.Error,
                                "Failed to read registry key, exception " + e.ToString());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                bootstrapper.Engine.Log(LogLevel.Error,
                                "Failed to read registry key for Photoshop products " + e.ToString());
            }
        }

        /// <summary>
        /// Uses the same two-level try layout as getPhotoshopHosts. A missing Common Files value
        /// aborts the whole method through the outer catch, while a failing version subkey skips
        /// only itself.
        /// </summary>
        public static void getPhotoshopElementsHosts( ObservableCollection<HostApplicationInfo> info, WixBootstrapper bootstrapper)
        {
            try
            {
                var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                var elements = baseKey.OpenSubKey(@"SOFTWARE\Adobe\Photoshop Elements");
                var subKey = baseKey.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion");
                string commonFilesPath = subKey.GetValue("CommonFilesDir").ToString();
                if (elements != null)
                {
                    foreach (var version in elements.GetSubKeyNames())
                    {
                        try
                        {
                            // The name is parsed as a double and rounded to an int, so "16.0"
                            // gives 16. A non-numeric name throws, and the inner catch logs and
                            // skips it.
                            var v = Convert.ToInt32(double.Parse(version, CultureInfo.InvariantCulture));
                            string appName;
                            // Maps the registry version to the marketed year: 23 gives 2025, 16
                            // gives 2018, and 15 or lower keeps the bare number, e.g. "Photoshop
                            // Elements 15 (64-Bit)".
                            if (v > 22)
                            {
                                appName = "Photoshop Elements " + (v + 2002) + " (64-Bit)";
                            } else if (v > 15)
                            {
                                appName = "Photoshop Elements " + (v + 2002) + " (64-Bit)";
                            }
                            else
                            {
                                appName = "Photoshop Elements " + v + " (64-Bit)";
                            }

                            // The folder is the default, unnamed value of a PluginPath subkey
                            // under the version key, not a named value as in getPhotoshopHosts. A
                            // missing subkey or value throws NullReferenceException and skips that
                            // version.
                            string pluginPath = elements.OpenSubKey(version).OpenSubKey("PluginPath").GetValue("").ToString();
                            pluginPath += @"\";
                            info.Add(new HostApplicationInfo { appName = appName, pluginPath = pluginPath, type = 1});
                        }
                        catch (Exception e)
                        {
                            bootstrapper.Engine.Log(LogLevel.Error,
                                "Failed to read registry key, exception " + e.ToString());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                bootstrapper.Engine.Log(LogLevel.Error,
                                "Failed to read registry key for Elements products " + e.ToString());
            }
        }

        /// <summary>
        /// Works from files in the roaming AppData preferences folder rather than the registry. The
        /// loop breaks after its first pass, so at most one entry is added. pluginPath is the
        /// shared folder above Preferences, not a per-version path.
        /// </summary>
        public static void getLightroomHosts(ObservableCollection<HostApplicationInfo> info, WixBootstrapper bootstrapper)
        {
            var preferencesPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Adobe\\Lightroom\\Preferences");

            if (Directory.Exists(preferencesPath))
            {
                try
                {
                    var files = Directory.GetFiles(preferencesPath, "Lightroom*Preferences.agprefs", SearchOption.TopDirectoryOnly);
                    for (var i = 0; i < files.Length; ++i)
                    {
                        // The search pattern guarantees that "Preferences" is in the name, so
                        // IndexOf cannot return -1. appName is the file name up to that word and
                        // keeps any space before it.
                        var lrFilename = Path.GetFileName(files[i]);
                        info.Add(new HostApplicationInfo
                        {
                            appName = lrFilename.Substring(0, lrFilename.IndexOf("Preferences")),
                            pluginPath = Path.Combine(
                               Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                               "Adobe\\Lightroom\\"),
                            type = 2
                        });
                        //At that moment only one Lightroom version installed is supported by plugins, better to stop
                        break;
                    }
                }
                catch (Exception e)
                {
                    bootstrapper.Engine.Log(LogLevel.Error,
                                    "Failed to read registry key for Lightroom products " + e.ToString());
                }
            }
        }

        /// <summary>
        /// Adds one entry for every subkey of the HKLM vendor key whose name contains the token,
        /// compared case-insensitively. The subkey name itself becomes appName.
        /// </summary>
        public static void getPhotolabHosts(ObservableCollection<HostApplicationInfo> info, WixBootstrapper bootstrapper)
        {
            try
            {
                var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
                var landeza = baseKey.OpenSubKey(@"SOFTWARE\LandeZa");
                if (landeza != null)
                {
                    foreach (var version in landeza.GetSubKeyNames())
                    {
                        try
                        {
                            if (version.IndexOf("Photolab", StringComparison.OrdinalIgnoreCase) >= 0)
                            {
                                // InstallPath is used as stored, with no trailing backslash added.
                                // A missing value throws NullReferenceException, which the inner
                                // catch logs before moving to the next subkey.
                                string pluginPath = landeza.OpenSubKey(version).GetValue("InstallPath").ToString();

                                info.Add(new HostApplicationInfo { appName = version, pluginPath = pluginPath, type = 3});
                            }
                        }
                        catch (Exception e)
                        {
                            bootstrapper.Engine.Log(LogLevel.Error,
                                "Failed to read registry key, exception " + e.ToString());
                        }
                    }
                }
            }
            catch (Exception e)
            {
                bootstrapper.Engine.Log(LogLevel.Error,
                                "Failed to read registry key for Photolab products " + e.ToString());
            }
        }

        /// <summary>
        /// Needs both the plugin folder under CommonApplicationData and a matching uninstall entry.
        /// The folder is checked first, so without it the registry is never read. Returns true
        /// right after adding the first match. Returns false when the folder is missing, nothing
        /// matches, or the outer catch runs.
        /// </summary>
        public static bool getAffinityHosts(ObservableCollection<HostApplicationInfo> info, WixBootstrapper bootstrapper)
        {
            try
            {
                var pluginPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Affinity\\Photo\\1.0\\Plugins");
                if (!Directory.Exists(pluginPath))
                {
                    bootstrapper.Engine.Log(LogLevel.Standard, "Affinity plugins not found at " + pluginPath);
                    return false;
                }
                var uninstallsKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)
                    .OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall");
                // If the Uninstall key cannot be opened, uninstallsKey is null and this call
                // throws. The outer catch then logs the error and the method returns false.
                foreach (var guid in uninstallsKey.GetSubKeyNames())
                {
                    using (var keyInfo = uninstallsKey.OpenSubKey(guid))
                    {
                        try
                        {
                            // An entry with no DisplayName yields "not found" and fails the test.
                            // The test compares the whole name exactly and case-insensitively,
                            // unlike getAffinity2ExeHosts (substring) and getAffinity3ExeHosts
                            // (exact and case-sensitive).
                            if (keyInfo.GetValue("DisplayName", "not found")?.ToString().Equals("Affinity Photo", StringComparison.OrdinalIgnoreCase) == true)
                            {
                                // Keeps at most the first three dot-separated parts. "1.10.5.1280"
                                // becomes "1.10.5" and "1.9" stays "1.9". A missing value gives an
                                // empty string, which leaves a trailing space in appName.
                                string version = string.Join(".",        //because all 1.x are compatible
                                    keyInfo.GetValue("DisplayVersion", "")?.ToString().Split('.').Take(3));

                                info.Add(new HostApplicationInfo { appName = "Affinity Photo " + version, pluginPath = pluginPath + "\\", type = 4 });
                                bootstrapper.Engine.Log(LogLevel.Standard, "Affinity " + version + " found");
                                return true;
                            }
                        }
                        catch (Exception e)
                        {
                            // A subkey that fails to open (keyInfo is null) or fails to read is
                            // logged by name, and the scan goes on to the next subkey.
                            bootstrapper.Engine.Log(LogLevel.Error, "skipped " + guid + " on error " +e.ToString());
                            continue;
                        }
                    }
                }
                // Reached only when the folder exists but no uninstall entry matched.
                bootstrapper.Engine.Log(LogLevel.Standard, "Affinity settings found at " + pluginPath + " but app has been already uninstalled");
            }
            catch (Exception e)
            {
                bootstrapper.Engine.Log(LogLevel.Error, "Failed to getAffinityHosts " + e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Detects a packaged install from two markers: a plugin folder under the user profile,
        /// then any ApplicationsEx subkey whose name contains the token, compared case-sensitively.
        /// No version is read, so appName is fixed. A missing ApplicationsEx key returns false
        /// without a log line.
        /// </summary>
        public static bool getAffinity2MsiHosts(ObservableCollection<HostApplicationInfo> info, WixBootstrapper bootstrapper)
        {
            try
            {
                var pluginPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".affinity\\Photo\\2.0\\Plugins");
                if (!Directory.Exists(pluginPath))
                {
                    bootstrapper.Engine.Log(LogLevel.Standard, "Affinity 2 plugins not found at " + pluginPath);
                    return false;
                }

                using (var localMachineKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                {
                    using (var appExKey = localMachineKey.OpenSubKey("SOFTWARE\\WOW6432Node\\Microsoft\\SecurityManager\\CapAuthz\\ApplicationsEx"))
                    {
                        if (appExKey != null)
                        {
                            foreach (var name in appExKey.GetSubKeyNames())
                            {
                                if (name.Contains("AffinityPhoto2"))
                                {
                                    info.Add(new HostApplicationInfo { appName = "Affinity Photo 2", pluginPath = pluginPath + "\\", type = 4 });
                                    bootstrapper.Engine.Log(LogLevel.Standard, "Affinity Photo 2 found (" + name + ")");
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                bootstrapper.Engine.Log(LogLevel.Error, "Failed to getAffinity2MsiHosts " + e.ToString());
            }
            return false;
        }
        
        /// <summary>
        /// Follows the same flow as getAffinityHosts, but the folder is under roaming AppData and
        /// the DisplayName test is a case-sensitive substring match. A name with extra words around
        /// the text still matches.
        /// </summary>
        public static bool getAffinity2ExeHosts(ObservableCollection<HostApplicationInfo> info, WixBootstrapper bootstrapper)
        {
            try
            {
                var pluginPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Affinity\\Photo\\2.0\\Plugins");
                if (!Directory.Exists(pluginPath))
                {
                    bootstrapper.Engine.Log(LogLevel.Standard, "Affinity plugins not found at " + pluginPath);
                    return false;
                }
                var uninstallsKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)
                    .OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall");
                foreach (var guid in uninstallsKey.GetSubKeyNames())
                {
                    using (var keyInfo = uninstallsKey.OpenSubKey(guid))
                    {
                        try
                        {
                            if (keyInfo.GetValue("DisplayName", "not found")?.ToString().Contains("Affinity Photo 2") == true)
                            {
                                // The version is trimmed to three parts, and appName uses the same
                                // prefix as in getAffinityHosts. Entries from the two methods
                                // differ only in the version digits and pluginPath.
                                string version = string.Join(".",
                                    keyInfo.GetValue("DisplayVersion", "")?.ToString().Split('.').Take(3));

                                info.Add(new HostApplicationInfo { appName = "Affinity Photo " + version, pluginPath = pluginPath + "\\", type = 4 });
                                bootstrapper.Engine.Log(LogLevel.Standard, "Affinity " + version + " found");
                                return true;
                            }
                        }
                        catch (Exception e)
                        {
                            bootstrapper.Engine.Log(LogLevel.Error, "skipped " + guid + " on error " +e.ToString());
                            continue;
                        }
                    }
                }
                bootstrapper.Engine.Log(LogLevel.Standard, "Affinity settings found at " + pluginPath + " but app has been already uninstalled");
            }
            catch (Exception e)
            {
                bootstrapper.Engine.Log(LogLevel.Error, "Failed to getAffinity2ExeHosts " + e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Mirrors getAffinity2MsiHosts with its own profile folder and package token. It adds a
        /// fixed appName and returns on the first matching subkey.
        /// </summary>
        public static bool getAffinity3MsiHosts(ObservableCollection<HostApplicationInfo> info, WixBootstrapper bootstrapper)
        {
            try
            {
                var pluginPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".affinity\\Affinity\\3.0\\Plugins");

                if (!Directory.Exists(pluginPath))
                {
                    bootstrapper.Engine.Log(LogLevel.Standard, "Affinity 3 plugins not found at " + pluginPath);
                    return false;
                }

                using (var localMachineKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                {
                    using (var appExKey = localMachineKey.OpenSubKey("SOFTWARE\\WOW6432Node\\Microsoft\\SecurityManager\\CapAuthz\\ApplicationsEx"))
                    {
                        if (appExKey != null)
                        {
                            foreach (var name in appExKey.GetSubKeyNames())
                            {
                                if (name.Contains("Canva.Affinity_3."))
                                {
                                    info.Add(new HostApplicationInfo { appName = "Affinity 3", pluginPath = pluginPath + "\\", type = 4 });
                                    bootstrapper.Engine.Log(LogLevel.Standard, "Affinity 3 found (" + name + ")");
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                bootstrapper.Engine.Log(LogLevel.Error, "Failed to getAffinity3MsiHosts " + e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Mirrors getAffinity2ExeHosts with its own roaming folder, but DisplayName must equal the
        /// literal exactly, compared case-sensitively. Extra text or different casing does not
        /// match.
        /// </summary>
        public static bool getAffinity3ExeHosts(ObservableCollection<HostApplicationInfo> info, WixBootstrapper bootstrapper)
        {
            try
            {
                var pluginPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Affinity\\Affinity\\3.0\\Plugins");

                if (!Directory.Exists(pluginPath))
                {
                    bootstrapper.Engine.Log(LogLevel.Standard, "Affinity 3 exe plugins not found at " + pluginPath);
                    return false;
                }

                var uninstallsKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64)
                    .OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall");
                foreach (var guid in uninstallsKey.GetSubKeyNames())
                {
                    using (var keyInfo = uninstallsKey.OpenSubKey(guid))
                    {
                        try
                        {
                            if (keyInfo.GetValue("DisplayName", "not found")?.ToString() == "Affinity")
                            {
                                string version = string.Join(".",
                                    keyInfo.GetValue("DisplayVersion", "")?.ToString().Split('.').Take(3));

                                info.Add(new HostApplicationInfo { appName = "Affinity " + version, pluginPath = pluginPath + "\\", type = 4 });
                                bootstrapper.Engine.Log(LogLevel.Standard, "Affinity " + version + " found");
                                return true;
                            }
                        }
                        catch (Exception e)
                        {
                            bootstrapper.Engine.Log(LogLevel.Error, "skipped " + guid + " on error " + e.ToString());
                            continue;
                        }
                    }
                }
                bootstrapper.Engine.Log(LogLevel.Standard, "Affinity 3 settings found at " + pluginPath + " but app has been already uninstalled");
            }
            catch (Exception e)
            {
                bootstrapper.Engine.Log(LogLevel.Error, "Failed to getAffinity3ExeHosts " + e.ToString());
            }
            return false;
        }

        /// <summary>
        /// Maps exact subkey strings to display names for getPhotoshopHosts. Entries below 100 are
        /// required there, because that branch has no fallback. Entries from 100 up only replace
        /// the generic name. A new key must match the subkey text exactly, including ".0".
        /// </summary>
        private static readonly Dictionary<string, string> PHOTOSHOP_VERSION_MAP = new Dictionary<string, string>() {
            { "12.0", "Photoshop CS5 (64-Bit)" },
            { "60.0", "Photoshop CS6 (64-Bit)" },
            { "70.0", "Photoshop CC (64-Bit)" },
            { "80.0", "Photoshop CC 2014 (64-Bit)"}, 
            { "90.0", "Photoshop CC 2015 (64-Bit)"}, 
            { "100.0", "Photoshop CC 2015.5 (64-Bit)"}, 
            { "110.0", "Photoshop CC 2017 (64-Bit)"}, 
            { "120.0", "Photoshop CC 2018 (64-Bit)"},
            { "130.0", "Photoshop CC 2019 (64-Bit)"},
            { "140.0", "Photoshop CC 2020 (64-Bit)"},
            { "150.0", "Photoshop CC 2021 (64-Bit)"},
            { "160.0", "Photoshop CC 2022 (64-Bit)"},
            { "170.0", "Photoshop CC 2023 (64-Bit)"},
            { "180.0", "Photoshop CC 2024 (64-Bit)"},
            { "190.0", "Photoshop CC 2025 (64-Bit)"}
        };

        /// <summary>
        /// Creates or opens the key and writes each named engine variable as a string value under
        /// the same name, logging each pair. Values are written one at a time, so a failure partway
        /// leaves the earlier ones saved. The error is logged, not thrown.
        /// </summary>
        public static void SaveInstallInfo(IEnumerable<string> wixVars, WixBootstrapper bootstrapper)
        {
            try
            {
                using (var classesKey = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64))
                {
                    using (var installInfo = classesKey.CreateSubKey(InstallInfoHkcuKey))
                    {
                        foreach (var wixVar in wixVars)
                        {
                            installInfo.SetValue(wixVar, bootstrapper.Engine.StringVariables[wixVar]);
                            bootstrapper.Engine.Log(LogLevel.Standard, "SaveInstallInfo " + wixVar + "="+ bootstrapper.Engine.StringVariables[wixVar]);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                bootstrapper.Engine.Log(LogLevel.Error, "Failed to SaveInstallInfo " + e.ToString());
            }
        }

        /// <summary>
        /// Copies each named value from the key back into the engine's string variables. A value
        /// absent from the key sets its variable to an empty string instead of leaving it
        /// unchanged.
        /// </summary>
        public static void RestoreInstallInfo(IEnumerable<string> wixVars, WixBootstrapper bootstrapper)
        {
            try
            {
                using (var key = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry64))
                {
                    using (RegistryKey subkey = key.OpenSubKey(InstallInfoHkcuKey))
                    {
                        // When nothing was ever saved, the key does not exist. Throwing here
                        // passes control to the catch, which logs the error, and no variable is
                        // changed.
                        if (subkey == null)
                        {
                            throw new ArgumentNullException("key", "Failed to open SOFTWARE\\LandeZa\\Nik Collection\\InstallInfo");
                        }

                        foreach (var wixVar in wixVars)
                        {
                            bootstrapper.Engine.StringVariables[wixVar] = subkey.GetValue(wixVar, "").ToString();
                            bootstrapper.Engine.Log(LogLevel.Standard, "RestoreInstallInfo " + wixVar + "=" + bootstrapper.Engine.StringVariables[wixVar]);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                bootstrapper.Engine.Log(LogLevel.Error, "Failed to RestoreInstallInfo " + e.ToString());
            }
        }
    }

}
