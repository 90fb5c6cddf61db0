/*
 * Asks WMI for the name of every video controller and reports whether any name matches "RTX",
 * optional whitespace and a four-digit number starting with 20, such as "NVIDIA GeForce RTX 2080".
 * Each controller is logged through the bootstrapper engine as matched or skipped. A failed query
 * or loop is logged as an error and yields false.
 */
using System;
using System.Management;
using System.Text.RegularExpressions;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerUI
{
    internal static class GpuDetectionHelper
    {
        /// <summary>
        /// Matching ignores case and needs no space, so "rtx2060" matches, while "RTX 3080" and
        /// "RTX 4090" do not.
        /// </summary>
        private static readonly Regex RtxPattern = new Regex(
            @"RTX\s*20\d{2}",
            RegexOptions.IgnoreCase | RegexOptions.Compiled);

        public static bool IsCudaCapable(WixBootstrapper bootstrapper)
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher(
                    "SELECT Name FROM Win32_VideoController"))
                using (var videoControllers = searcher.Get())
                {
                    bool result = false;
                    foreach (ManagementObject obj in videoControllers)
                    {
                        // Each ManagementObject is disposed once its name has been read.
                        using (obj)
                        {
                            // A missing Name becomes an empty string, which never matches and is
                            // logged as skipped.
                            string name = obj["Name"]?.ToString() ?? string.Empty;
                            if (RtxPattern.IsMatch(name))
                            {
                                bootstrapper.Engine.Log(LogLevel.Standard,
                                    $"GpuDetectionHelper: GPU '{name}' matches RTX 20xx — CUDA required.");
                                result = true;
                                // no break here so that all video controllers are logged for diagnostics
                            }
                            else
                            {
                                bootstrapper.Engine.Log(LogLevel.Standard,
                                    $"GpuDetectionHelper: GPU '{name}' skipped (no RTX 20xx match).");
                            }
                        }
                    }
                    return result;
                }
            }
            catch (ManagementException ex)
            {
                // A WMI-specific failure is reported as no match.
                bootstrapper.Engine.Log(LogLevel.Error,
                    $"GpuDetectionHelper: WMI query failed: {ex.Message}. Skipping CUDA DLLs.");
                return false;
            }
            catch (Exception ex)
            {
                // Any other exception from the query or the loop is also reported as false.
                bootstrapper.Engine.Log(LogLevel.Error,
                    $"GpuDetectionHelper: unexpected error during GPU detection: {ex.Message}. Skipping CUDA DLLs.");
                return false;
            }
        }
    }
}
