using System;
using InstallerUI.Stubs;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerUI.Example
{
    /// <summary>
    /// Does Burn's part with the stand-in engine: it defines the bundle's variables and one package,
    /// creates the application for Install, starts it and exits with the code it quits with. The
    /// wizard is WPF, so this runs on Windows only.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            var engine = new BurnEngine(LaunchAction.Install);
            engine.Variables["WixBundleName"] = "Suite";
            engine.Variables["WixBundleVersion"] = "9.0.0.0";
            engine.Variables["DisplayVersion"] = "";
            engine.Packages.Add("CoreMsi");

            engine.Application.OnStartup();

            // The wizard's thread may still run after Quit, as it would under Burn.
            Environment.Exit(engine.WaitForQuit());
        }
    }
}
