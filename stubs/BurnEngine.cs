// Stand-in for the Burn engine, the native bundle engine of WiX v3 that loads this bootstrapper
// application on Windows. Burn is a host program and is not rebuilt here: this class keeps the
// engine's string variables, formats strings, keeps the log, and calls the application back the
// way Burn does for Detect, Plan and Apply, so that the application's own code runs anywhere.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerUI.Stubs
{
    public class BurnEngine : IBootstrapperEngine
    {
        private const int E_NOTFOUND = unchecked((int)0x80070490);
        private const int E_MOREDATA = unchecked((int)0x800700EA);

        private readonly ManualResetEventSlim _quit = new ManualResetEventSlim();

        /// <summary>
        /// Creates the application as Burn does: through the factory, which reads the host
        /// assembly from the app config, with a command holding the launch action and display.
        /// </summary>
        public BurnEngine(LaunchAction action, Display display = Display.Full)
        {
            object boxed = new Command();
            SetCommandField(boxed, "action", action);
            SetCommandField(boxed, "display", display);
            var command = (Command)boxed;
            Application = new BootstrapperApplicationFactory().Create(this, ref command);
        }

        public IBootstrapperApplication Application { get; }

        public Dictionary<string, string> Variables { get; } = new Dictionary<string, string>();

        public List<string> LogMessages { get; } = new List<string>();

        /// <summary>
        /// Related bundles that Detect reports, as (version, operation).
        /// </summary>
        public List<Tuple<Version, RelatedOperation>> RelatedBundles { get; } = new List<Tuple<Version, RelatedOperation>>();

        /// <summary>
        /// The package ids that Apply caches and executes.
        /// </summary>
        public List<string> Packages { get; } = new List<string>();

        public int ApplyStatus { get; set; }

        public ApplyRestart ApplyRestart { get; set; } = ApplyRestart.None;

        public LaunchAction? PlannedAction { get; private set; }

        public int? ExitCode { get; private set; }

        public Result? ShutdownResult { get; private set; }

        /// <summary>
        /// Blocks until the application quits, and returns its exit code.
        /// </summary>
        public int WaitForQuit()
        {
            _quit.Wait();
            return ExitCode.Value;
        }

        public int GetVariableString(string wzVariable, IntPtr wzValue, ref int pcchValue)
        {
            string value;
            if (!Variables.TryGetValue(wzVariable, out value))
            {
                return E_NOTFOUND;
            }

            // The caller's buffer must hold the value and its terminating null.
            if (wzValue == IntPtr.Zero || pcchValue <= value.Length)
            {
                pcchValue = value.Length + 1;
                return E_MOREDATA;
            }

            Marshal.Copy((value + "\0").ToCharArray(), 0, wzValue, value.Length + 1);
            pcchValue = value.Length;
            return 0;
        }

        public void SetVariableString(string wzVariable, IntPtr wzValue)
        {
            Variables[wzVariable] = Marshal.PtrToStringUni(wzValue);
        }

        public int FormatString(string wzIn, StringBuilder wzOut, ref int pcchOut)
        {
            string formatted = Regex.Replace(wzIn, @"\[([^\[\]]+)\]", match =>
            {
                string value;
                return Variables.TryGetValue(match.Groups[1].Value, out value) ? value : "";
            });

            if (pcchOut <= formatted.Length)
            {
                pcchOut = formatted.Length;
                return E_MOREDATA;
            }

            wzOut.Clear().Append(formatted);
            pcchOut = formatted.Length;
            return 0;
        }

        /// <summary>
        /// Keeps every message in memory and ignores the level, where Burn writes messages to its
        /// log file.
        /// </summary>
        public void Log(LogLevel level, string wzMessage)
        {
            LogMessages.Add(wzMessage);
        }

        /// <summary>
        /// Reports only related bundles and always completes with status 0, ignoring the window
        /// handle. Burn also detects each package and raises per-package callbacks.
        /// </summary>
        public void Detect(IntPtr hwndParent)
        {
            Application.OnDetectBegin(false, Packages.Count);
            foreach (var bundle in RelatedBundles)
            {
                Application.OnDetectRelatedBundle("{" + Guid.NewGuid() + "}", RelationType.Upgrade, "", true,
                    Engine.VersionToLong(bundle.Item1), bundle.Item2);
            }
            Application.OnDetectComplete(0);
        }

        /// <summary>
        /// Records the action and completes at once with status 0, where Burn plans each package
        /// and reports on it.
        /// </summary>
        public void Plan(LaunchAction action)
        {
            PlannedAction = action;
            Application.OnPlanBegin(Packages.Count);
            Application.OnPlanComplete(0);
        }

        /// <summary>
        /// Every package is reported as downloaded and then executed, with no real work, and the
        /// final status and restart come from ApplyStatus and ApplyRestart. Burn chooses copy,
        /// download or extract for each payload and actually runs the packages.
        /// </summary>
        public void Apply(IntPtr hwndParent)
        {
            Application.OnApplyBegin();
            for (int i = 0; i < Packages.Count; i++)
            {
                int overall = (i + 1) * 100 / Packages.Count;
                Application.OnCacheAcquireBegin(Packages[i], null, CacheOperation.Download, "");
                Application.OnCacheAcquireProgress(Packages[i], null, 1, 1, overall);
            }
            for (int i = 0; i < Packages.Count; i++)
            {
                int overall = (i + 1) * 100 / Packages.Count;
                Application.OnExecutePackageBegin(Packages[i], true);
                Application.OnExecuteProgress(Packages[i], 100, overall);
            }
            Application.OnApplyComplete(ApplyStatus, ApplyRestart);
        }

        public void Quit(int dwExitCode)
        {
            ExitCode = dwExitCode;
            ShutdownResult = Application.OnShutdown();
            _quit.Set();
        }

        private static void SetCommandField(object command, string name, object value)
        {
            typeof(Command).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(command, value);
        }

        /// <summary>
        /// These throw NotSupportedException, whereas Burn carries out each of these calls.
        /// </summary>
        public void GetPackageCount(out int pcPackages) { throw new NotSupportedException(); }
        public int GetVariableNumeric(string wzVariable, out long pllValue) { throw new NotSupportedException(); }
        public int GetVariableVersion(string wzVariable, out long pqwValue) { throw new NotSupportedException(); }
        public int EscapeString(string wzIn, StringBuilder wzOut, ref int pcchOut) { throw new NotSupportedException(); }
        public void EvaluateCondition(string wzCondition, out bool pf) { throw new NotSupportedException(); }
        public void SendEmbeddedError(int dwErrorCode, string wzMessage, int dwUIHint, out int pnResult) { throw new NotSupportedException(); }
        public void SendEmbeddedProgress(int dwProgressPercentage, int dwOverallProgressPercentage, out int pnResult) { throw new NotSupportedException(); }
        public void SetUpdate(string wzLocalSource, string wzDownloadSource, long qwValue, UpdateHashType hashType, byte[] rgbHash, int cbHash) { throw new NotSupportedException(); }
        public void SetLocalSource(string wzPackageOrContainerId, string wzPayloadId, string wzPath) { throw new NotSupportedException(); }
        public void SetDownloadSource(string wzPackageOrContainerId, string wzPayloadId, string wzUrl, string wzUser, string wzPassword) { throw new NotSupportedException(); }
        public void SetVariableNumeric(string wzVariable, long llValue) { throw new NotSupportedException(); }
        public void SetVariableVersion(string wzVariable, long qwValue) { throw new NotSupportedException(); }
        public void CloseSplashScreen() { throw new NotSupportedException(); }
        public int Elevate(IntPtr hwndParent) { throw new NotSupportedException(); }
        public void LaunchApprovedExe(IntPtr hwndParent, string wzApprovedExeForElevationId, string wzArguments, int dwWaitForInputIdleTimeout) { throw new NotSupportedException(); }
    }
}
