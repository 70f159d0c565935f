/*
 * Wraps the library's SFTP object, built from a decrypted Configuration, and moves a file or a
 * whole directory in either direction. Each transfer connects, works and disconnects in a finally
 * block, so the connection is closed even when a lookup or transfer throws. Upload checks the
 * local source before connecting. Download must connect first and ask the server whether the
 * source is a directory or a file.
 */
using System;
using System.IO;
using TortaliaSoftware.NetSFtpLibrary;

namespace TortaliaSoftware.NetSFtpLibraryCoreDemo
{
    internal sealed class SftpClient : IDisposable
    {
        private readonly SFTP _sftp;

        public SftpClient(Configuration configuration)
        {
            // Only stores the license and login values; no connection is made until a transfer
            // starts.
            _sftp = new SFTP(
                configuration.LicenseUsername,
                configuration.LicenseKey)
            {
                HostAddress = configuration.Server,
                UserName = configuration.Username,
                Password = configuration.Password,
            };
        }

        public void Dispose()
        {
            if (_sftp != null)
            {
                _sftp.Dispose();
            }
        }

        public void Upload(string source, string destination)
        {
            // A file is checked before a directory. If neither exists, nothing connects and
            // FileNotFoundException is thrown.
            if (File.Exists(source))
            {
                UploadFile(source, destination);
            }
            else if (Directory.Exists(source))
            {
                UploadDirectory(source, destination);
            }
            else
            {
                throw new FileNotFoundException($@"Cannot find source '{source}'");
            }
        }

        public void Download(string source, string destination)
        {
            try
            {
                _sftp.Connect();

                if (_sftp.DirectoryExists(source))
                {
                    // These download calls pass the local destination first and the remote source
                    // second, the reverse of the upload calls.
                    _sftp.DownloadDirectory(destination, source);
                }
                else if (_sftp.FileExists(source))
                {
                    _sftp.DownloadFile(destination, source);
                }
                else
                {
                    // This is thrown after connecting, so the finally block still disconnects.
                    throw new FileNotFoundException($@"Cannot find source '{source}'");
                }
            }
            finally
            {
                _sftp.Disconnect();
            }
        }

        private void UploadFile(string sourceFile, string destinationFile)
        {
            try
            {
                _sftp.Connect();
                _sftp.UploadFile(sourceFile, destinationFile);
            }
            finally
            {
                _sftp.Disconnect();
            }
        }

        private void UploadDirectory(string sourceDirectory, string destinationDirectory)
        {
            try
            {
                _sftp.Connect();
                _sftp.UploadDirectory(sourceDirectory, destinationDirectory);
            }
            finally
            {
                _sftp.Disconnect();
            }
        }
    }
}
