/*
 * Bit flags describing the kinds of action shown on the progress page.
 */
using System;

namespace InstallerUI.Views.Pages.ProgressPage
{
    [Flags]
    public enum ActionType
    {
        Execute = 1,
        Copy = 2,
        Download = 4,
        Extract = 8,
        /// <summary>
        /// Download, Copy and Extract combine to 4 + 2 + 8 = 14, excluding Execute.
        /// </summary>
        Caching = Download | Copy | Extract
    }
}
