/*
 * Tracks how a check for a newer installer progresses and ends.
 */
namespace InstallerUI.Common
{
   public  enum UpdateState
    {
        Unknown,
        Initializing,
        Checking,
        Current,
        Available,
        Failed
    }
}
