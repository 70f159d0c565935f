/*
 * Wraps one SSH.NET SftpClient for password logins and builds whole-directory copies on top of it.
 * Connect replaces any earlier session with a new one made from HostAddress, UserName and
 * Password, and Disconnect or Dispose closes and drops it. Every transfer and existence check uses
 * that client field, so before Connect it is null and those calls throw NullReferenceException.
 * The directory methods recurse, reusing UploadFile and DownloadFile for each file.
 */
using System;
using System.IO;
using Renci.SshNet;

namespace TortaliaSoftware.NetSFtpLibrary
{
    /// <summary>
    /// SFTP client: the transfers are handed on to SSH.NET. Directories go over with their files
    /// and sub-folders.
    /// </summary>
    public sealed class SFTP : IDisposable
    {
        private SftpClient _client;

        public SFTP(string licenseUserName, string licenseKey)
        {
            LicenseUserName = licenseUserName;
            LicenseKey = licenseKey;
        }

        public string LicenseUserName { get; }
        public string LicenseKey { get; }
        public string HostAddress { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }

        public void Connect()
        {
            // Closes any previous session first, so two calls to Connect never leave two clients
            // open. New host or credential values take effect only on the next Connect.
            Disconnect();
            _client = new SftpClient(HostAddress, UserName, Password);
            _client.Connect();
        }

        public void Disconnect()
        {
            // Once the client is gone, further calls do nothing.
            if (_client == null) return;
            if (_client.IsConnected) _client.Disconnect();
            _client.Dispose();
            _client = null;
        }

        public void Dispose()
        {
            Disconnect();
        }

        public bool FileExists(string remotePath)
        {
            // Makes two requests: Exists first, so GetAttributes is only asked about a path that
            // exists. A directory gives false here.
            return _client.Exists(remotePath) && !_client.GetAttributes(remotePath).IsDirectory;
        }

        public bool DirectoryExists(string remotePath)
        {
            return _client.Exists(remotePath) && _client.GetAttributes(remotePath).IsDirectory;
        }

        public void UploadFile(string localPath, string remotePath)
        {
            using (FileStream stream = File.OpenRead(localPath))
            {
                // true lets SSH.NET overwrite an existing remote file.
                _client.UploadFile(stream, remotePath, true);
            }
        }

        public void DownloadFile(string localPath, string remotePath)
        {
            // The remote file is opened first, so a file that cannot be read leaves the local one as it was.
            using (Stream source = _client.OpenRead(remotePath))
            using (FileStream stream = File.Create(localPath))
            {
                source.CopyTo(stream);
            }
        }

        public void UploadDirectory(string localPath, string remotePath)
        {
            // Only the last remote folder is created, so its parent must already exist. Remote
            // paths are joined with '/', e.g. local file a.txt under remote /backup goes to
            // /backup/a.txt.
            if (!DirectoryExists(remotePath)) _client.CreateDirectory(remotePath);
            foreach (string file in Directory.GetFiles(localPath))
            {
                UploadFile(file, remotePath + "/" + Path.GetFileName(file));
            }
            foreach (string directory in Directory.GetDirectories(localPath))
            {
                UploadDirectory(directory, remotePath + "/" + Path.GetFileName(directory));
            }
        }

        public void DownloadDirectory(string localPath, string remotePath)
        {
            // Also creates missing parent folders, and does nothing if the folder already exists.
            Directory.CreateDirectory(localPath);
            foreach (var entry in _client.ListDirectory(remotePath))
            {
                // Listings include the . and .. entries, and following them would recurse into the
                // same or the parent folder.
                if (entry.Name == "." || entry.Name == "..") continue;
                string local = Path.Combine(localPath, entry.Name);
                // FullName is the server's full path, so nothing needs joining on the remote side.
                if (entry.IsDirectory) DownloadDirectory(local, entry.FullName);
                else DownloadFile(local, entry.FullName);
            }
        }
    }
}
