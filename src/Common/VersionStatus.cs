/*
 * Classifies how an installed version relates to the offered one.
 */
namespace InstallerUI.Common
{
    public enum VersionStatus
    {
        None,
        OlderInstalled,
        Current,
        NewerAlreadyInstalled,
    }
}
