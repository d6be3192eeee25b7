/*
 * Downloads a set of files from presigned URLs into a local folder and reports progress through
 * DownloaderEvent. DownloadPresignedFiles stores the file list, bucket, prefix and target folder
 * in fields, then DownloadAllFiles fetches the files one at a time with a fresh WebClient each.
 * The WebClient progress handlers and GetPercentage share the byte counters, so the percentage
 * covers the whole batch rather than a single file. Each local path comes from the part of the URL
 * after "bucket/prefix", and it must resolve inside the target folder.
 */
using EAppUpdaterCloud.Models;
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.IO;
using System.Net;


namespace EAppUpdaterCloud
{
    public class PresignedFilesDownloader : IDisposable
    {
        public delegate void DownloaderEventHandler(object sender, DownloaderEventArgs e);
        public event DownloaderEventHandler DownloaderEvent;

        /// <summary>
        /// Set only by DownloadPresignedFiles. DownloadAllFiles calls Any() on it, so the array
        /// must not be null.
        /// </summary>
        DownloadFileInfo[] _presignedFiles = null;
        string _bucketName = string.Empty;
        string _prefix = string.Empty;
        string _targetFolder = string.Empty;     

        int _percentage = 0;
        string _downloadingFile = string.Empty;

        /// <summary>
        /// Guards against counting a finished file twice when the progress event reports
        /// BytesReceived equal to TotalBytesToReceive more than once. DownloadAllFiles resets it
        /// before each file.
        /// </summary>
        bool _isFileCompleted = false;
        /// <summary>
        /// _downloadedSize holds the bytes of finished files and _downloadedSizePerFile the bytes
        /// of the current file. GetPercentage adds the two together.
        /// </summary>
        long _downloadedSize = 0;
        long _downloadedSizePerFile = 0;
        long _totalBytesSizeToDownload = 0;                

        public PresignedFilesDownloader()
        {
        }

        private async Task<bool> DownloadAllFiles()
        {
            bool result = false;
            if (_presignedFiles.Any())
            {
                _totalBytesSizeToDownload = _presignedFiles.Sum(o => o.FileSize);
                // Returns false without downloading when the file list is empty or all sizes add
                // up to zero. This check also keeps GetPercentage from dividing by zero.
                if (_totalBytesSizeToDownload > 0)
                {
                    _downloadedSize = 0;
                    foreach (var fi in _presignedFiles)
                    {
                        _isFileCompleted = false;
                        // DownloadFile reports its own errors as events and does not rethrow them,
                        // so the loop goes on to the next file. Completion is still raised and
                        // true is returned afterwards.
                        await DownloadFile(fi.FileUrl);
                    }

                    RaiseEvent(100, "Downloaded", "Download completed");
                    result = true;
                }
            }
            return result;
        }

        private async Task DownloadFile(string fileUrl)
        {
            if (string.IsNullOrEmpty(fileUrl))
                return;
            
            var sourceFile = GetFileName(fileUrl, false);
            // With true this also creates the local directory. It throws if the path escapes the
            // target folder, and that exception is raised outside the try block below.
            var targetFile = GetFileName(fileUrl, true);

            try
            {
                _downloadingFile = sourceFile;
                RaiseEvent(_percentage, "Downloading", "Downloading " + _downloadingFile);

                using (WebClient client = new WebClient())
                {
                    client.DownloadFileCompleted += Client_DownloadFileCompleted;
                    client.DownloadProgressChanged += Client_DownloadProgressChanged;
                    await client.DownloadFileTaskAsync(fileUrl, targetFile);
                }

                _downloadingFile = string.Empty;
            }
            catch (Exception ex)
            {
                RaiseEvent(_percentage, "Error", "Error occurs during downloading " + targetFile + " - " + ex.Message);
            }
        }

        private void Client_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            _downloadedSizePerFile = e.BytesReceived;
            // Example with 200 bytes in total: the first file of 100 bytes ends, so
            // _downloadedSize becomes 100 and the per-file count goes back to 0. When 50 bytes of
            // the second file arrive, the result is 100*(100+50)/200 = 75.
            if (e.BytesReceived == e.TotalBytesToReceive)
            {
                if(!_isFileCompleted)
                {
                    _downloadedSize = _downloadedSize + e.BytesReceived;
                    _isFileCompleted = true;
                }
                _downloadedSizePerFile = 0;
            }

            _percentage = GetPercentage();
            RaiseEvent(_percentage, "Downloading", "Downloading " + _downloadingFile);
        }

        private int GetPercentage()
        {
            // Multiplies before dividing so that integer division does not drop progress to 0 on
            // large totals.
            return (int)(100 * (_downloadedSize + _downloadedSizePerFile) / _totalBytesSizeToDownload);
        }

        private void Client_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            _percentage = GetPercentage();
            RaiseEvent(_percentage, "Downloaded", "Downloaded " + _downloadingFile);
        }

        private string GetFileName(string fileUrl, bool isTargetFile)
        {
            var pre = _bucketName + "/" + _prefix;
            var i = fileUrl.IndexOf(pre) + pre.Length;
            var n = fileUrl.IndexOf("?");

            // Takes the text between the end of "bucket/prefix" and the first "?". For example,
            // "…/b/p/bin/x.dll?sig" with bucket "b" and prefix "p/" gives "bin/x.dll", which
            // becomes "bin\x.dll".
            var file = fileUrl.Substring(i, n - i);
            file = file.Replace("/", "\\").TrimStart('\\');
            
            if (isTargetFile)
            {
                file = Path.Combine(_targetFolder, file);
                if (!IsInsideTargetFolder(file))
                    throw new InvalidOperationException("File path " + file + " is outside the target folder.");
                FileInfo fi = new FileInfo(file);
                if (!Directory.Exists(fi.Directory.FullName))
                    Directory.CreateDirectory(fi.Directory.FullName);
            }

            return file;

        }

        private bool IsInsideTargetFolder(string path)
        {
            var baseFolder = Path.GetFullPath(string.IsNullOrEmpty(_targetFolder) ? "." : _targetFolder);
            var separator = Path.DirectorySeparatorChar.ToString();
            // The trailing separator keeps a folder such as "C:\app2" from passing as inside
            // "C:\app". The comparison ignores case.
            if (!baseFolder.EndsWith(separator))
                baseFolder += separator;
            return Path.GetFullPath(path).StartsWith(baseFolder, StringComparison.OrdinalIgnoreCase);
        }

        public async Task<bool> DownloadPresignedFiles(DownloadFileInfo[] presignedFiles, string bucketName, string prefix, string targetFolder)
        {
            _presignedFiles = presignedFiles;
            _bucketName = bucketName;
            _prefix = prefix;
            _targetFolder = targetFolder;
            
            return await DownloadAllFiles();
        }

        protected void RaiseEvent(int percentage, string status, string message)
        {
            var args = new DownloaderEventArgs()
            {
                Percentage = percentage,
                Message = message,
                Status = status
            };

            // Every event comes from RaiseEvent, with the status "Downloading", "Downloaded" or
            // "Error".
            DownloaderEvent?.Invoke(this, args);
        }

        /// <summary>
        /// Holds no resources of its own, because each WebClient is disposed inside DownloadFile.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class DownloaderEventArgs : EventArgs
    {
        public int Percentage { get; set; }
        public string Status { get; set; }
        public string Message { get; set; }
        public int DownloadFileCount { get; set; }
        public int TotalFileCount { get; set; }
    }

    public class DownloadFileInfo
    {
        public string FileName { get; set; }
        /// <summary>
        /// The downloader reads only FileUrl and FileSize, and sums FileSize to get the total.
        /// </summary>
        public string FileUrl { get; set; }
        public long FileSize { get; set; }
    }
}
