/*
 * Tests the wizard's helper classes directly against the BurnEngine class from the stubs, under
 * Mono. They cover language matching and the language index list, detection of blocking processes
 * and silent removal of legacy releases from the uninstall registry. They also cover GPU detection
 * without WMI, saving and restoring install variables, loading bundle data, the XAML converter's
 * URI and the mapping of cache operations. The base class clears the registry and folders around
 * each test.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using InstallerUI.Common;
using InstallerUI.Views;
using InstallerUI.Views.Pages.ProgressPage;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Microsoft.Win32;
using Xunit;

namespace InstallerUI.Tests
{
    public class CommonTests : BootstrapperTest
    {
        [Fact]
        public void LanguageViewModelMatchesExactThenTwoLettersElseKeepsTheDefault()
        {
            // An exact name wins. es-MX and en-us fall back by their first two letters, while
            // xx-YY and the too-short x keep the default de-DE.
            Assert.Equal("fr-FR", new LanguageViewModel("fr-FR").CurrentLanguageName);
            Assert.Equal("es-ES", new LanguageViewModel("es-MX").CurrentLanguageName);
            Assert.Equal("en-GB", new LanguageViewModel("en-us").CurrentLanguageName);
            Assert.Equal("de-DE", new LanguageViewModel("xx-YY").CurrentLanguageName);
            Assert.Equal("de-DE", new LanguageViewModel("x").CurrentLanguageName);
        }

        [Fact]
        public void InstallerLanguageFallsBackToTwoLettersThenEnglishAndIndexesTheList()
        {
            // Unlike LanguageViewModel, the fallback here is en-GB, also for an empty name. zh-HK
            // reaches zh-CN through its two letters.
            Assert.Equal("ja-JP", InstallerLocalUtils.getInstallerLanguage("ja-JP"));
            Assert.Equal("zh-CN", InstallerLocalUtils.getInstallerLanguage("zh-HK"));
            Assert.Equal("en-GB", InstallerLocalUtils.getInstallerLanguage("sv-SE"));
            Assert.Equal("en-GB", InstallerLocalUtils.getInstallerLanguage(""));

            // Index 3 is es-ES, and both -1 and 17 give en-GB. The reverse lookup places pt-PT at
            // index 9.
            Assert.Equal("es-ES", InstallerLocalUtils.getInstallerLanguageByIndex(3));
            Assert.Equal("en-GB", InstallerLocalUtils.getInstallerLanguageByIndex(-1));
            Assert.Equal("en-GB", InstallerLocalUtils.getInstallerLanguageByIndex(17));

            // The static culture is restored in finally so that later tests keep their language.
            var culture = Localization.Culture;
            try
            {
                Localization.Culture = new CultureInfo("pt-PT");
                Assert.Equal(9, InstallerLocalUtils.getCurrentLanguageIndex());
            }
            finally
            {
                Localization.Culture = culture;
            }
        }

        [Fact]
        public void BlockingProcessIsReturnedByItsName()
        {
            // The process is a copy of sleep given the blocking name, so the check goes by process
            // name alone.
            StartProcessNamed("Lightroom");

            var logged = new StringWriter();
            var blocking = BackgroundProcessMonitor.checkForBlockingProcess(logged.WriteLine);

            Assert.Equal(new[] { "Lightroom" }, blocking);
            // The helper also logs the names it found through the callback it is given.
            Assert.Contains("Blocking processes:Lightroom", logged.ToString());
        }

        [Fact]
        public void OnlyNonParallelLegacyVersionsAreUninstalledSilently()
        {
            // Creates 32-bit uninstall entries whose command runs a shell script. The script
            // writes its arguments to a file named after itself, so an .args file appears only for
            // entries that were run.
            var uninstall = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\WOW6432Node\Microsoft\Windows\CurrentVersion\Uninstall");
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            Func<string, string, string> addEntry = (name, version) =>
            {
                var script = Path.Combine(folder, name + ".sh");
                File.WriteAllText(script, "echo \"$@\" > \"$0.args\"\n");
                var entry = uninstall.CreateSubKey(name);
                entry.SetValue("DisplayName", "Nik Collection " + name);
                if (version != null)
                {
                    entry.SetValue("DisplayVersion", version);
                }
                entry.SetValue("UninstallString", "\"/bin/sh\" \"" + script + "\"");
                return script + ".args";
            };
            var legacy = addEntry("Legacy", "6.1.0");
            var parallel = addEntry("Parallel", "6.3.0");
            var unversioned = addEntry("Unversioned", null);

            NikUninstaller.uninstallNonParallelNik(_ => { });

            // Only the 6.1.0 entry ran, with /S. The 6.3.0 entry and the entry without
            // DisplayVersion were left alone.
            Assert.Equal("/S", File.ReadAllText(legacy).Trim());
            Assert.False(File.Exists(parallel));
            Assert.False(File.Exists(unversioned));
        }

        [Fact]
        public void GpuDetectionWithoutWmiAnswersFalseAndLogs()
        {
            var engine = NewEngine(LaunchAction.Install);

            // Without WMI, detection answers false and logs a message that starts with its class
            // name.
            Assert.False(GpuDetectionHelper.IsCudaCapable((WixBootstrapper)engine.Application));
            Assert.Contains(engine.LogMessages, message => message.StartsWith("GpuDetectionHelper:") && message.EndsWith("Skipping CUDA DLLs."));
        }

        [Fact]
        public void InstallInfoSavedUnderTheUserComesBackIntoTheEngine()
        {
            var saving = NewEngine(LaunchAction.Install);
            saving.Variables["CudaRequired"] = "1";
            // The value is saved by one engine and read back by a second one, showing that it
            // survives between runs.
            HostApplicationUtils.SaveInstallInfo(new[] { "CudaRequired" }, (WixBootstrapper)saving.Application);

            var restoring = NewEngine(LaunchAction.Install);
            HostApplicationUtils.RestoreInstallInfo(new[] { "CudaRequired" }, (WixBootstrapper)restoring.Application);

            Assert.Equal("1", restoring.Variables["CudaRequired"]);
        }

        [Fact]
        public void InstallInfoWithoutItsKeyLeavesTheVariables()
        {
            var engine = NewEngine(LaunchAction.Install);
            engine.Variables["CudaRequired"] = "0";

            // With no saved key, restoring keeps the engine's value and logs the failure instead
            // of throwing.
            HostApplicationUtils.RestoreInstallInfo(new[] { "CudaRequired" }, (WixBootstrapper)engine.Application);

            Assert.Equal("0", engine.Variables["CudaRequired"]);
            Assert.Contains(engine.LogMessages, message => message.StartsWith("Failed to RestoreInstallInfo"));
        }

        [Fact]
        public void BundleInfoReadsThePackagesBesideTheAssemblyAndThrowsWithoutTheFile()
        {
            // Reads BootstrapperApplicationData.xml next to the assembly. The file is moved away
            // and then back in finally so that other tests still find it.
            var packages = BundleInfoLoader.Load().Packages;

            Assert.Equal(new[] { "CoreMsi", "CudaMsi" }, packages.Select(package => package.Id));
            Assert.Equal("Core plug-ins", packages[0].DisplayName);
            Assert.Equal(4096, packages[1].InstalledSize);

            var file = Path.Combine(Path.GetDirectoryName(typeof(BundleInfo).Assembly.Location), "BootstrapperApplicationData.xml");
            File.Move(file, file + ".away");
            try
            {
                Assert.Throws<FileNotFoundException>(() => BundleInfoLoader.Load());
            }
            finally
            {
                File.Move(file + ".away", file);
            }
        }

        [Fact]
        public void ConverterGivesTheRelativeUriOfItsExample()
        {
            // The parameter is a format pattern: the value fills {0} and the result stays a
            // relative URI.
            var uri = (Uri)new XamlToTextBlockConverter().Convert("Intro", typeof(Uri), "ru-RU/Localization_NikUI.{0}.xaml", CultureInfo.InvariantCulture);

            Assert.False(uri.IsAbsoluteUri);
            Assert.Equal("ru-RU/Localization_NikUI.Intro.xaml", uri.OriginalString);
        }

        [Fact]
        public void CacheOperationsMapToActionTypesAndOthersThrow()
        {
            Assert.Equal(ActionType.Copy, ActionTypeUtils.ToActionType(CacheOperation.Copy));
            Assert.Equal(ActionType.Download, ActionTypeUtils.ToActionType(CacheOperation.Download));
            Assert.Equal(ActionType.Extract, ActionTypeUtils.ToActionType(CacheOperation.Extract));
            // A cast value with no mapping throws ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => ActionTypeUtils.ToActionType((CacheOperation)3));
        }
    }
}
