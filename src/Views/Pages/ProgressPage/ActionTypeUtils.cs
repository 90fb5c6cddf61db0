/*
 * Converts a bundle engine cache operation into the UI's ActionType; copy, download and extract
 * map one to one, and any other value throws ArgumentOutOfRangeException carrying the rejected
 * operation.
 */
using System;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace InstallerUI.Views.Pages.ProgressPage
{
    public static class ActionTypeUtils
    {
        public static ActionType ToActionType(CacheOperation operation)
        {
            switch (operation)
            {
                case CacheOperation.Copy:
                    return ActionType.Copy;
                case CacheOperation.Download:
                    return ActionType.Download;
                case CacheOperation.Extract:
                    return ActionType.Extract;
                default:
                    throw new ArgumentOutOfRangeException(nameof(operation), operation, null);
            }
        }
    }
}
