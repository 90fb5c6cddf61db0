/*
 * Checks host-application detection. Each test seeds registry keys and AppData folders, runs
 * detectHosts into an empty collection, and then asserts on the names, types and plug-in paths it
 * added. The second test also counts the failures the engine logged, to show that a bad key is
 * skipped and the rest are kept.
 */
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using InstallerUI.Common;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Xunit;

namespace InstallerUI.Tests
{
    public class HostApplicationUtilsTests : BootstrapperTest
    {
        /// <summary>
        /// Runs detection as an install would: a new Install engine supplies the WixBootstrapper,
        /// and the engine is passed back out so a test can read its log.
        /// </summary>
        private static ObservableCollection<HostApplicationInfo> DetectHosts(out Stubs.BurnEngine engine)
        {
            engine = NewEngine(LaunchAction.Install);
            var hosts = new ObservableCollection<HostApplicationInfo>();
            HostApplicationUtils.detectHosts(hosts, (WixBootstrapper)engine.Application);
            return hosts;
        }

        [Fact]
        public void DetectsEachHostFromItsKeysAndFolders()
        {
            // Plug-in paths for the first product family are built from CommonFilesDir, so this
            // value must exist before detection runs.
            LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion").SetValue("CommonFilesDir", @"C:\Common");
            LocalMachine.CreateSubKey(@"SOFTWARE\Adobe\Photoshop\130.0");
            // Two version keys give two hosts. The 130.0 key gets a named release, while the 200.0
            // key gets a name that carries the key text itself.
            LocalMachine.CreateSubKey(@"SOFTWARE\Adobe\Photoshop\200.0");
            // This family's plug-in path is the PluginPath key's default value plus a trailing
            // backslash, so C:\Elements16 becomes C:\Elements16\.
            LocalMachine.CreateSubKey(@"SOFTWARE\Adobe\Photoshop Elements\16.0\PluginPath").SetValue("", @"C:\Elements16");
            LocalMachine.CreateSubKey(@"SOFTWARE\Adobe\Photoshop Elements\23.0\PluginPath").SetValue("", @"C:\Elements23");
            LocalMachine.CreateSubKey(@"SOFTWARE\Adobe\Photoshop Elements\15.0\PluginPath").SetValue("", @"C:\Elements15");
            var preferences = Directory.CreateDirectory(Path.Combine(AppData, "Adobe\\Lightroom\\Preferences")).FullName;
            // Two preferences files still yield a single host of type 2. Which file's name it
            // takes is not fixed, so the test accepts either one.
            File.WriteAllText(Path.Combine(preferences, "Lightroom Classic CC 7 Preferences.agprefs"), "");
            File.WriteAllText(Path.Combine(preferences, "Lightroom 6 Preferences.agprefs"), "");
            LocalMachine.CreateSubKey(@"SOFTWARE\LandeZa\LandeZa PhotoLab 9").SetValue("InstallPath", @"C:\PhotoLab\");
            // This key has an InstallPath but a different product name, and it adds no host, which
            // the total of 8 confirms.
            LocalMachine.CreateSubKey(@"SOFTWARE\LandeZa\Other Product").SetValue("InstallPath", @"C:\Other\");
            Directory.CreateDirectory(Path.Combine(AppData, "Affinity\\Photo\\2.0\\Plugins"));
            // This uninstall entry is matched by its DisplayName. Its shown version keeps three
            // parts, so 2.4.1.2344 becomes 2.4.1, and its plug-in path is the AppData folder plus
            // a backslash.
            var affinity = LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall\{A2}");
            affinity.SetValue("DisplayName", "Affinity Photo 2");
            affinity.SetValue("DisplayVersion", "2.4.1.2344");

            var hosts = DetectHosts(out _);

            // Mono's registry keeps key names in lower case, and PhotoLab's name is its key's.
            var byName = hosts.ToDictionary(host => host.appName, StringComparer.OrdinalIgnoreCase);
            Assert.Equal(@"C:\Common\Adobe\Plug-Ins\CC\", byName["Photoshop CC 2019 (64-Bit)"].pluginPath);
            Assert.Equal(0, byName["Photoshop CC (v 200.0) (64-Bit)"].type);
            Assert.Equal(@"C:\Elements16\", byName["Photoshop Elements 2018 (64-Bit)"].pluginPath);
            Assert.Equal(1, byName["Photoshop Elements 2025 (64-Bit)"].type);
            Assert.True(byName.ContainsKey("Photoshop Elements 15 (64-Bit)"));
            var lightroom = Assert.Single(hosts, host => host.type == 2);
            Assert.Contains(lightroom.appName, new[] { "Lightroom Classic CC 7 ", "Lightroom 6 " });
            Assert.Equal(@"C:\PhotoLab\", byName["LandeZa PhotoLab 9"].pluginPath);
            Assert.Equal(Path.Combine(AppData, "Affinity\\Photo\\2.0\\Plugins") + "\\", byName["Affinity Photo 2.4.1"].pluginPath);
            // The eight hosts are two from version keys, three from PluginPath keys, one from
            // preferences, one from InstallPath and one from the uninstall entry.
            Assert.Equal(8, hosts.Count);
        }

        [Fact]
        public void BrokenKeyIsSkippedAndTheOthersKept()
        {
            LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion").SetValue("CommonFilesDir", @"C:\Common");
            // The Beta and 60.0 keys each fail while being read, and each failure is logged and
            // skipped. Only 140.0 becomes a host.
            LocalMachine.CreateSubKey(@"SOFTWARE\Adobe\Photoshop\Beta");
            LocalMachine.CreateSubKey(@"SOFTWARE\Adobe\Photoshop\60.0");
            LocalMachine.CreateSubKey(@"SOFTWARE\Adobe\Photoshop\140.0");

            var hosts = DetectHosts(out var engine);

            Assert.Equal(new[] { "Photoshop CC 2020 (64-Bit)" }, hosts.Select(host => host.appName));
            Assert.Equal(2, engine.LogMessages.Count(message => message.StartsWith("Failed to read registry key, exception")));
        }
    }
}
