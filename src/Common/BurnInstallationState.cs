/*
 * Lists the stages a bundle installation passes through, including failure.
 */
namespace InstallerUI.Common
{
    public enum BurnInstallationState
    {
        Initializing,
        Detected,
        Applying,
        Applied,
        Failed,
        DetectedNewer
    }
}
