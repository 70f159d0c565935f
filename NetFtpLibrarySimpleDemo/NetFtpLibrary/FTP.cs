/*
 * Wraps a FluentFTP client: Connect builds a fresh client from the setting properties, and the
 * plain methods call it on the caller's thread. Each ...Async method first works out a byte total,
 * then Start resets the shared cancel flag and counters and runs the transfer on a background
 * thread that ends by raising TransferCompleteEvent. Directory transfers recurse down to
 * UploadFile or DownloadFile, and both stream through Copy, which raises progress after each chunk
 * and stops once Cancel sets the flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using FluentFTP;

namespace TortaliaSoftware.NetFtpLibrary
{
    /// <summary>
    /// FTP client on FluentFTP. The ...Async transfers run on a thread of their own and raise
    /// their events from it.
    /// </summary>
    public sealed class FTP : IDisposable
    {
        /// <summary>
        /// Bytes per read in Copy, and so per pair of progress events: a 100,000-byte file takes
        /// three chunks of 32,768 and one of 1,696.
        /// </summary>
        private const int ChunkSize = 32768;

        /// <summary>
        /// Null before Connect and after Dispose; members that use it throw a
        /// NullReferenceException then.
        /// </summary>
        private FtpClient _client;
        /// <summary>
        /// Written by Cancel on the caller's thread and read by the transfer thread, hence
        /// volatile.
        /// </summary>
        private volatile bool _cancel;
        /// <summary>
        /// Running byte count and total for the whole Async call; Start resets both and Copy adds
        /// to the count across every file.
        /// </summary>
        private long _overallTransferred;
        private long _overallTotal;

        public event EventHandler<TransferProgressChangedEventArgs> OverallProgressEvent;
        public event EventHandler<TransferProgressChangedEventArgs> FileProgressEvent;
        public event EventHandler<TransferCompletedEventArgs> TransferCompleteEvent;

        public string HostAddress { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Port, UsePassive and EnableSSL take effect only at the next Connect; UseBinary is read
        /// at each file transfer.
        /// </summary>
        public int Port { get; set; } = 21;
        public bool UseBinary { get; set; } = true;
        public bool UsePassive { get; set; } = true;
        public bool EnableSSL { get; set; }
        public bool OverwriteFiles { get; set; }
        public bool OverwriteReadOnlyFiles { get; set; }

        /// <summary>
        /// Hours added to the server's listing times: this machine's offset from GMT at first.
        /// </summary>
        public int HourDifference { get; set; } = (int)TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalHours;

        public string CurrentFileBeingTransferred { get; private set; }
        public string CurrentDirectoryBeingTransferred { get; private set; }

        public FtpResponse LastFtpResponse
        {
            get { return new FtpResponse { Text = _client.LastReply.Code + " " + _client.LastReply.Message }; }
        }

        public string CurrentDirectory
        {
            // Each get asks the server for its working directory, so it costs a round trip.
            get { return _client.GetWorkingDirectory(); }
            set { _client.SetWorkingDirectory(value); }
        }

        public void Connect()
        {
            // Closes and drops any earlier client, so calling Connect again starts a new session
            // instead of leaving the old one open.
            Dispose();
            _client = new FtpClient(HostAddress, new NetworkCredential(UserName, Password), Port);
            _client.Config.DataConnectionType = UsePassive ? FtpDataConnectionType.PASV : FtpDataConnectionType.PORT;
            _client.Config.EncryptionMode = EnableSSL ? FtpEncryptionMode.Explicit : FtpEncryptionMode.None;
            // The demo goes up a level by appending "/.." to the path.
            _client.Config.SanitizeTraversal = false;
            _client.Connect();
        }

        public void Disconnect()
        {
            if (_client != null && _client.IsConnected) _client.Disconnect();
        }

        public void Dispose()
        {
            if (_client == null) return;
            _client.Dispose();
            _client = null;
        }

        public List<FTPFileInfo> GetDirectoryListing()
        {
            // Lists the server's working directory and shifts each time by HourDifference: a
            // listing time of 10:00 with HourDifference 2 becomes 12:00.
            return _client.GetListing(CurrentDirectory).Select(item => new FTPFileInfo
            {
                FileName = item.Name,
                IsDirectory = item.Type == FtpObjectType.Directory,
                Modified = item.Modified.AddHours(HourDifference),
                SizeInBytes = item.Size
            }).ToList();
        }

        public bool FileExists(string fileName)
        {
            return _client.FileExists(fileName);
        }

        public void DeleteFile(string fileName)
        {
            _client.DeleteFile(fileName);
        }

        public void RenameFile(string oldName, string newName)
        {
            _client.Rename(oldName, newName);
        }

        public void CreateDirectory(string directoryName)
        {
            _client.CreateDirectory(directoryName);
        }

        /// <summary>
        /// Removes an empty directory; false when the server refuses.
        /// </summary>
        public bool DeleteDirectory(string directoryName)
        {
            // Sends RMD as a raw command, so a refusal comes back as Success false instead of an
            // exception.
            return _client.Execute("RMD " + directoryName).Success;
        }

        public void Cancel()
        {
            // Only sets the flag; Copy stops at its next chunk, directory loops stop before their
            // next file, and TransferCompleteEvent then reports Cancelled.
            _cancel = true;
        }

        public void UploadFileAsync(string localPath, string remotePath)
        {
            // The local size is read before the thread starts, so a missing local file throws to
            // the caller and raises no completion event.
            Start(new FileInfo(localPath).Length, () => UploadFile(localPath, remotePath));
        }

        public void DownloadFileAsync(string localPath, string remotePath)
        {
            Start(_client.GetFileSize(remotePath), () => DownloadFile(localPath, remotePath));
        }

        public void UploadDirectoryAsync(string localPath, string remotePath)
        {
            long total = Directory.GetFiles(localPath, "*", SearchOption.AllDirectories).Sum(file => new FileInfo(file).Length);
            Start(total, () => UploadDirectory(localPath, remotePath));
        }

        public void DownloadDirectoryAsync(string localPath, string remotePath)
        {
            long total = _client.GetListing(remotePath, FtpListOption.Recursive)
                .Where(item => item.Type == FtpObjectType.File).Sum(item => item.Size);
            // Downloads into a local folder named after the remote directory: ".." from /docs/sub
            // into C:\Temp lands in C:\Temp\docs.
            string local = Path.Combine(localPath, RealName(remotePath));
            Start(total, () => DownloadDirectory(local, remotePath));
        }

        /// <summary>
        /// The last name of a remote path once its "." and ".." are resolved against the current
        /// directory: "docs" for ".." in /docs/sub.
        /// </summary>
        private string RealName(string remotePath)
        {
            List<string> names = new List<string>();
            foreach (string name in ((remotePath.StartsWith("/") ? "" : CurrentDirectory + "/") + remotePath).Split('/'))
            {
                // A ".." with nothing left to remove is ignored, so "/.." resolves to the root and
                // yields an empty name.
                if (name == "..") { if (names.Count > 0) names.RemoveAt(names.Count - 1); }
                else if (name != "" && name != ".") names.Add(name);
            }
            // Empty when the path resolves to the root, in which case Path.Combine in
            // DownloadDirectoryAsync leaves localPath unchanged.
            return names.LastOrDefault() ?? "";
        }

        private void Start(long total, Action transfer)
        {
            // Flag and counters are reset on the caller's thread before the worker starts, so a
            // Cancel from an earlier transfer does not stop this one.
            _cancel = false;
            CurrentDirectoryBeingTransferred = CurrentDirectory;
            _overallTransferred = 0;
            _overallTotal = total;
            new Thread(() =>
            {
                Exception error = null;
                try
                {
                    transfer();
                }
                catch (Exception exception)
                {
                    error = exception;
                }

                // Cancelled reflects the flag at the end, so it is true if Cancel ran even after
                // every byte had been sent.
                TransferCompleteEvent?.Invoke(this, new TransferCompletedEventArgs(error, _cancel));
            }) { IsBackground = true }.Start();
        }

        private void UploadDirectory(string localPath, string remotePath)
        {
            if (!_client.DirectoryExists(remotePath)) _client.CreateDirectory(remotePath);
            CurrentDirectoryBeingTransferred = remotePath;
            // Files of this folder go first, then each subfolder recursively; the cancel flag is
            // checked before each file.
            foreach (string file in Directory.GetFiles(localPath))
            {
                if (_cancel) return;
                UploadFile(file, remotePath + "/" + Path.GetFileName(file));
            }
            foreach (string directory in Directory.GetDirectories(localPath))
            {
                UploadDirectory(directory, remotePath + "/" + Path.GetFileName(directory));
            }
        }

        private void DownloadDirectory(string localPath, string remotePath)
        {
            Directory.CreateDirectory(localPath);
            CurrentDirectoryBeingTransferred = remotePath;
            foreach (FtpListItem item in _client.GetListing(remotePath))
            {
                if (_cancel) return;
                string local = Path.Combine(localPath, item.Name);
                // Recursion follows directories by their full server path; entries that are
                // neither files nor directories, such as links, are skipped.
                if (item.Type == FtpObjectType.Directory) DownloadDirectory(local, item.FullName);
                else if (item.Type == FtpObjectType.File) DownloadFile(local, item.FullName);
            }
        }

        /// <summary>
        /// A file that exists on the server is replaced only with OverwriteFiles; otherwise it is
        /// kept and the file is skipped.
        /// </summary>
        private void UploadFile(string localPath, string remotePath)
        {
            if (!OverwriteFiles && _client.FileExists(remotePath)) return;
            using (Stream source = File.OpenRead(localPath))
            using (Stream target = _client.OpenWrite(remotePath, DataType))
            {
                Copy(source, target, source.Length, Path.GetFileName(localPath));
            }

            // Reads the server's transfer-complete reply after the using block has closed the data
            // stream; FluentFTP expects this before the next command.
            _client.GetReply();
        }

        /// <summary>
        /// An existing local file is replaced only with OverwriteFiles, and a read-only one only
        /// with OverwriteReadOnlyFiles as well; otherwise it is kept and the file is skipped.
        /// </summary>
        private void DownloadFile(string localPath, string remotePath)
        {
            if (File.Exists(localPath))
            {
                bool readOnly = (File.GetAttributes(localPath) & FileAttributes.ReadOnly) != 0;
                // E.g. with OverwriteFiles on and OverwriteReadOnlyFiles off, a read-only local
                // file is kept and nothing is downloaded.
                if (!OverwriteFiles || (readOnly && !OverwriteReadOnlyFiles)) return;
                if (readOnly) File.SetAttributes(localPath, FileAttributes.Normal);
            }

            // Reads from offset 0, and File.Create truncates the local file, so each download is a
            // full copy and never a resume.
            using (Stream source = _client.OpenRead(remotePath, DataType, 0, true))
            using (Stream target = File.Create(localPath))
            {
                Copy(source, target, source.Length, Path.GetFileName(localPath));
            }

            _client.GetReply();
        }

        private void Copy(Stream source, Stream target, long length, string fileName)
        {
            CurrentFileBeingTransferred = fileName;

            byte[] buffer = new byte[ChunkSize];
            long transferred = 0;
            int read;
            // The flag is checked before every read; a cancelled copy leaves a partial target
            // file.
            while (!_cancel && (read = source.Read(buffer, 0, buffer.Length)) > 0)
            {
                target.Write(buffer, 0, read);
                transferred += read;
                _overallTransferred += read;
                // File progress counts from zero per file; overall progress continues across every
                // file of the Async call.
                FileProgressEvent?.Invoke(this, new TransferProgressChangedEventArgs(transferred, length));
                OverallProgressEvent?.Invoke(this, new TransferProgressChangedEventArgs(_overallTransferred, _overallTotal));
            }
        }

        private FtpDataType DataType
        {
            get { return UseBinary ? FtpDataType.Binary : FtpDataType.ASCII; }
        }
    }
}
