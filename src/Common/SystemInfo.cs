/*
 * Holds collected machine and installation details as plain settable properties, such as detected
 * host applications, language, version and directories.
 */
using System.Collections.Generic;

namespace InstallerUI.Common
{
    public class SystemInfo
    {
        public bool mixpanelEnabled { get; set; }
        public int detectedHosts { get; set; }
        public IList<HostApplicationInfo> hosts { get; set; }
        public bool isUpdate { get; set; }
        public int language { get; set; }
        public string rootDir { get; set; }
        public string version { get; set; }

        public string localAppDataDir { get; set; }
    }
}
