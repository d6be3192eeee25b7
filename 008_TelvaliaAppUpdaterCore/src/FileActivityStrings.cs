/*
 * Turns updater events into user-facing text. GenerateFileActivityString picks a one-line message
 * from the activity type and the file's server, auxiliary or client path, and
 * GetDownloadProgressStrings formats per-file and overall download progress, including a
 * spelled-out time estimate, returning both strings through ref parameters.
 */
using System;
using System.IO;

namespace Telvalia.AppUpdaterCore
{
    public class FileActivityStrings
    {
        public static string GenerateFileActivityString(ClientFileProperties pCFP, FileActivityTypes pFAT, string strExtraData)
        {
            string strFileActivityMessage = string.Empty;
            // Information passes strExtraData through and never reads pCFP; every other listed
            // case reads a path from pCFP. Any type not listed leaves the message empty.
            switch (pFAT)
            {
                case FileActivityTypes.Information:
                    strFileActivityMessage = strExtraData;
                    break;
                case FileActivityTypes.Checking:
                    // In-progress messages such as Checking and Deleting show only the file name,
                    // while completed ones such as Checked and Deleted show the full relative
                    // path; for 'sub/a.dll' that is 'a.dll' versus 'sub/a.dll'.
                    strFileActivityMessage = "Checking: " + Path.GetFileName(pCFP.ServerFileProperties.RelativeFilePath);
                    break;
                case FileActivityTypes.Checked:
                    strFileActivityMessage = "Checked: '" + pCFP.ServerFileProperties.RelativeFilePath + "' (" + strExtraData + "). ";
                    break;
                case FileActivityTypes.ClientAuxLocal_Installing:
                    // The JumpDrive cases take their path from ClientAuxLocalPathFileProperties
                    // instead of the server properties.
                    strFileActivityMessage = "JumpDrive Installing: " + Path.GetFileName(pCFP.ClientAuxLocalPathFileProperties.RelativeFilePath);
                    break;
                case FileActivityTypes.ClientAuxLocal_Installed:
                    strFileActivityMessage = "JumpDrive Installed: " + pCFP.ClientAuxLocalPathFileProperties.RelativeFilePath;
                    break;
                case FileActivityTypes.Deleting:
                    strFileActivityMessage = "Deleting: " + Path.GetFileName(pCFP.ServerFileProperties.RelativeFilePath);
                    break;
                case FileActivityTypes.Deleted:
                    strFileActivityMessage = "Deleted: " + pCFP.ServerFileProperties.RelativeFilePath;
                    break;
                case FileActivityTypes.LocalCopy:
                    strFileActivityMessage = "LocalCopy: " + pCFP.ServerFileProperties.RelativeFilePath;
                    break;
                case FileActivityTypes.Downloaded:
                    strFileActivityMessage = "Downloaded: " + pCFP.ServerFileProperties.RelativeFilePath;
                    break;
                case FileActivityTypes.Installing:
                    strFileActivityMessage = "Installing: " + pCFP.ServerFileProperties.RelativeFilePath;
                    break;
                case FileActivityTypes.Installed:
                    strFileActivityMessage = "Installed: " + pCFP.ServerFileProperties.RelativeFilePath;
                    break;
                case FileActivityTypes.ManifestOutOfSync:
                    strFileActivityMessage = "File download error has occured.  Please try later or contact the helpdesk. File: '" + Path.GetFileName(pCFP.ServerFileProperties.RelativeFilePath);
                    break;
                case FileActivityTypes.Scanning:
                    // Scanning uses the client-side file path rather than a server-relative one.
                    strFileActivityMessage = "Scanning: '" + pCFP.ClientFilePath + "'. ";
                    break;
            }
            return strFileActivityMessage;
        }

        public static void GetDownloadProgressStrings(long pTotalDownloadedBytes,
                                                      long pTotalBytesToBeDownloaded,
                                                      ClientFileProperties pCFP,
                                                      decimal pFilePercentageComplete,                                                      
                                                      double pKBperSecond,
                                                      TimeSpan pRemaining,
                                                      ref string pStepProgressText,
                                                      ref string pProgressText)
        {
            // The remaining time is peeled apart from the largest unit down: each unit is appended
            // only when the whole remaining value reaches at least one of it, then subtracted. For
            // 1 day, 2 hours, 0 minutes, 5 seconds this gives '1 days, 2 hours, 5 seconds, ' with
            // the trailing separator kept; under one second, or a negative span, gives an empty
            // string.
            string strTimeRemainingText = String.Empty;
            if ((int)pRemaining.TotalDays > 0)
            {
                strTimeRemainingText += String.Format("{0} days, ", pRemaining.Days);
                pRemaining = pRemaining.Subtract(new TimeSpan(pRemaining.Days, 0, 0, 0));
            }
            if ((int)pRemaining.TotalHours > 0)
            {
                strTimeRemainingText += String.Format("{0} hours, ", pRemaining.Hours);
                pRemaining = pRemaining.Subtract(new TimeSpan(0, pRemaining.Hours, 0, 0));
            }
            if ((int)pRemaining.TotalMinutes > 0)
            {
                strTimeRemainingText += String.Format("{0} minutes, ", pRemaining.Minutes);
                pRemaining = pRemaining.Subtract(new TimeSpan(0, 0, pRemaining.Minutes, 0));
            }
            if ((int)pRemaining.TotalSeconds > 0)
            {
                strTimeRemainingText += String.Format("{0} seconds, ", pRemaining.Seconds);
                pRemaining = pRemaining.Subtract(new TimeSpan(0, 0, 0, pRemaining.Seconds));
            }

            // pFilePercentageComplete is a fraction: 0.425 becomes 42 after scaling and
            // truncation. KB/s is truncated to a whole number and formatted with group separators
            // for the current culture.
            pStepProgressText = String.Format("Downloading: {0} [{1}%] [{2}KB/s]", Path.GetFileName(pCFP.ServerFileProperties.RelativeFilePath),
                                                                                        (int)(pFilePercentageComplete * 100),
                                                                                        ((int)pKBperSecond).ToString("N0"));
            // Byte totals are converted to KB by integer division, so 1,536,000 bytes shows as
            // 1,500KB and anything under 1024 bytes shows as 0KB.
            pProgressText = String.Format("[{0}KB / {1}KB] Est. Remaining Time: {2}", ((int)(pTotalDownloadedBytes / 1024)).ToString("N0"),
                                                                                              ((int)(pTotalBytesToBeDownloaded / 1024)).ToString("N0"),
                                                                                              strTimeRemainingText);
        }
    }
}
