/*
 * Takes a snapshot of the running processes and returns the names of those that match a fixed
 * pattern, so callers can tell which programs are open. When logFunc is given, it receives every
 * distinct process name and then the matches.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;

namespace InstallerUI.Common
{
    public static class BackgroundProcessMonitor
    {
        public static List<string> checkForBlockingProcess(Action<string> logFunc = null)
        {
            List<string> blockingProcs = new List<string>();

            Process[] procsArray = Process.GetProcesses();

            // Matching is case-sensitive. All but the last two alternatives can match anywhere in
            // a name. Of those two, one must start the name and the other must be the whole name.
            Regex regex = new Regex("Color Efex|Analog Efex|Viveza|SHP3|SHP4|Dfine|Perspective|Silver Efex|HDR Efex|Photoshop|Lightroom|PhotoLab|(^Affinity)|(^Photo$)");

            // remove duplicate process sessions like chrome
            List<Process> processList = procsArray.Distinct().ToList();
            var allProcNames = new List<string>(processList.Count);
            
            foreach (Process process in processList)
            {
                allProcNames.Add(process.ProcessName);
                MatchCollection results = regex.Matches(process.ProcessName);
                if (results.Count > 0)
                {
                    blockingProcs.Add(process.ProcessName);
                }
            }

            // Names are deduplicated with ordinal comparison for this log line only. The returned
            // list is built in the loop above without that step.
            logFunc?.Invoke($"All processes:{string.Join(", ", allProcNames.Distinct(StringComparer.Ordinal))}");
            logFunc?.Invoke($"Blocking processes:{string.Join(", ", blockingProcs)}");
            return blockingProcs;
        }
    }
}
