/*
 * Enumerates how an installation ended, separating plain success from success needing a restart.
 */
namespace InstallerUI.Common
{
    public enum InstallationResult
    {
        Unknown,
        Success,
        SuccessRestartRequired,
        Canceled,
        Error
    }
}
