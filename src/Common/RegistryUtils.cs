/*
 * Stores and reads one per-user version string in a current-user registry subkey named after the
 * bundle.
 */
namespace InstallerUI.Common
{
    public class RegistryUtils
    {
        private const string PREVIOUSLY_INSTALLED_VERSION_KEY = "PreviouslyInstalledVersion";
        private readonly string SOFTWARE_NIK_PATH;

        private Microsoft.Win32.RegistryKey createSoftwareNik()
        {
            return Microsoft.Win32.Registry.CurrentUser.CreateSubKey(SOFTWARE_NIK_PATH);
        }

        private Microsoft.Win32.RegistryKey openSoftwareNik()
        {
            return Microsoft.Win32.Registry.CurrentUser.OpenSubKey(SOFTWARE_NIK_PATH);
        }

        public RegistryUtils(string bundleName)
        {
            // The subkey path is fixed at construction, so every read and write of one instance
            // uses the same location.
            SOFTWARE_NIK_PATH = "SOFTWARE\\LandeZa\\" + bundleName;
        }

        public string NikPreviouslyInstalledVersionValue
        {
            // Returns null when the subkey or the value is missing, and disposes the key after
            // each read.
            get { using (var key = openSoftwareNik()) return key?.GetValue(PREVIOUSLY_INSTALLED_VERSION_KEY)?.ToString(); }
            // CreateSubKey opens the subkey or creates it if missing, so the first write on a
            // machine still succeeds.
            set { using (var key = createSoftwareNik()) key?.SetValue(PREVIOUSLY_INSTALLED_VERSION_KEY, value); }
        }
    }
}
