/*
 * Integration tests that drive the FTP class against a local server whose root folder
 * FTP_TEST_ROOT names. Each test picks one unique name, used for a folder under that root and for
 * a folder under the temp path, so the server's side can be checked straight from the file system.
 * The constructor wires the progress events into lists and the completion event into a
 * ManualResetEventSlim. The Async methods return before the transfer ends, so each one is followed
 * by WaitForCompletion, which waits for the signal, demands no error and resets the signal for the
 * next transfer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Threading;
using TortaliaSoftware.NetFtpLibrary;
using Xunit;

namespace Ftp.Tests
{
    /// <summary>
    /// Drives the library as the demo's window does, against the local FTP server that tests/run
    /// starts; the server's side is read from its folder.
    /// </summary>
    public class FtpLibraryTests : IDisposable
    {
        /// <summary>
        /// If FTP_TEST_ROOT is unset this is null, and Path.Combine in the constructor throws
        /// ArgumentNullException.
        /// </summary>
        private static readonly string Root = Environment.GetEnvironmentVariable("FTP_TEST_ROOT");
        /// <summary>
        /// An unset FTP_TEST_PORT falls back to 2121. A value that is not a number makes int.Parse
        /// throw while the class is initialised.
        /// </summary>
        private static readonly int Port = int.Parse(Environment.GetEnvironmentVariable("FTP_TEST_PORT") ?? "2121");

        /// <summary>
        /// The "N" format gives 32 hex digits without hyphens, so the name is a single path
        /// segment.
        /// </summary>
        private readonly string _name = "t" + Guid.NewGuid().ToString("N");
        private readonly string _serverFolder;
        private readonly string _local;
        private readonly FTP _ftp;
        /// <summary>
        /// Progress handlers may run on the transfer's thread, which is why both lists are filled
        /// under a lock.
        /// </summary>
        private readonly List<TransferProgressChangedEventArgs> _fileProgress = new List<TransferProgressChangedEventArgs>();
        private readonly List<TransferProgressChangedEventArgs> _overallProgress = new List<TransferProgressChangedEventArgs>();
        private readonly ManualResetEventSlim _completed = new ManualResetEventSlim();
        /// <summary>
        /// Written by the completion handler just before the event is set, and read only after a
        /// wait on _completed succeeds.
        /// </summary>
        private TransferCompletedEventArgs _completion;

        public FtpLibraryTests()
        {
            _serverFolder = Directory.CreateDirectory(Path.Combine(Root, _name)).FullName;
            _local = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), _name)).FullName;
            _ftp = NewFtp(Environment.GetEnvironmentVariable("FTP_TEST_PASSWORD"), Port);
            _ftp.FileProgressEvent += (sender, e) => { lock (_fileProgress) _fileProgress.Add(e); };
            _ftp.OverallProgressEvent += (sender, e) => { lock (_overallProgress) _overallProgress.Add(e); };
            _ftp.TransferCompleteEvent += (sender, e) => { _completion = e; _completed.Set(); };
        }

        public void Dispose()
        {
            // Disposing once more is tolerated, since
            // ConnectListsFoldersAndFilesAndConnectsAgainAfterDispose disposes and reconnects in
            // the middle of the test.
            _ftp.Dispose();
        }

        private static FTP NewFtp(string password, int port)
        {
            return new FTP
            {
                HostAddress = "127.0.0.1",
                UserName = Environment.GetEnvironmentVariable("FTP_TEST_USER"),
                Password = password,
                Port = port,
                UseBinary = true,
                UsePassive = true,
            };
        }

        private void ConnectIntoTestFolder()
        {
            _ftp.Connect();
            // This relies on the login folder being the one FTP_TEST_ROOT names, because
            // assertions read the server's side under Root/_name.
            _ftp.CurrentDirectory += "/" + _name;
        }

        private void WaitForCompletion()
        {
            // Wait returns false after 60 seconds without a signal, which fails the test rather
            // than hanging it.
            Assert.True(_completed.Wait(TimeSpan.FromSeconds(60)));
            Assert.Null(_completion.Error);
            // Without the reset, the next wait would return at once on the earlier signal.
            _completed.Reset();
        }

        [Fact]
        public void ConnectListsFoldersAndFilesAndConnectsAgainAfterDispose()
        {
            Directory.CreateDirectory(Path.Combine(_serverFolder, "docs"));
            File.WriteAllText(Path.Combine(_serverFolder, "readme.txt"), "12345");
            File.SetLastWriteTimeUtc(Path.Combine(_serverFolder, "readme.txt"), new DateTime(2020, 5, 1, 10, 0, 0, DateTimeKind.Utc));
            // The file is stamped 10:00 UTC and the listing is expected to show 12:00, so the two
            // hours are added to the time the server reports: 10 + 2 = 12.
            _ftp.HourDifference = 2;

            ConnectIntoTestFolder();
            List<FTPFileInfo> files = _ftp.GetDirectoryListing();
            Assert.True(files.Single(f => f.FileName == "docs").IsDirectory);
            FTPFileInfo readme = files.Single(f => f.FileName == "readme.txt");
            Assert.False(readme.IsDirectory);
            // "12345" is five bytes.
            Assert.Equal(5, readme.SizeInBytes);
            Assert.Equal(new DateTime(2020, 5, 1, 12, 0, 0), readme.Modified);

            _ftp.Disconnect();
            // Dispose after Disconnect, then Connect on the same object, must work again and list
            // both entries, docs and readme.txt.
            _ftp.Dispose();
            ConnectIntoTestFolder();
            Assert.Equal(2, _ftp.GetDirectoryListing().Count);
        }

        [Fact]
        public void EnterFolderAndGoBackUp()
        {
            Directory.CreateDirectory(Path.Combine(_serverFolder, "docs"));
            File.WriteAllText(Path.Combine(_serverFolder, "docs", "inner.txt"), "x");
            ConnectIntoTestFolder();

            _ftp.CurrentDirectory += "/docs";
            Assert.Equal("inner.txt", _ftp.GetDirectoryListing().Single().FileName);

            // The server resolves "/..", so the listing is the test folder again, holding only
            // docs.
            _ftp.CurrentDirectory += "/..";
            Assert.Equal("docs", _ftp.GetDirectoryListing().Single().FileName);
        }

        [Fact]
        public void CreateAndDeleteFoldersDeleteAndRenameFiles()
        {
            File.WriteAllText(Path.Combine(_serverFolder, "old.txt"), "x");
            ConnectIntoTestFolder();

            _ftp.CreateDirectory("made");
            // 257 is the FTP reply code for a created directory.
            Assert.StartsWith("257", _ftp.LastFtpResponse.Text);
            Assert.True(Directory.Exists(Path.Combine(_serverFolder, "made")));
            Assert.True(_ftp.DeleteDirectory("made"));
            Assert.False(Directory.Exists(Path.Combine(_serverFolder, "made")));

            _ftp.RenameFile("old.txt", "new.txt");
            Assert.True(_ftp.FileExists("new.txt"));
            Assert.False(_ftp.FileExists("old.txt"));
            _ftp.DeleteFile("new.txt");
            Assert.Empty(Directory.GetFileSystemEntries(_serverFolder));
        }

        [Fact]
        public void DeletingAFolderThatIsNotEmptyOrMissingReturnsFalse()
        {
            Directory.CreateDirectory(Path.Combine(_serverFolder, "full"));
            File.WriteAllText(Path.Combine(_serverFolder, "full", "a.txt"), "x");
            ConnectIntoTestFolder();

            Assert.False(_ftp.DeleteDirectory("full"));
            // A reply starting with 5 is a permanent failure in FTP.
            Assert.StartsWith("5", _ftp.LastFtpResponse.Text);
            // A folder that does not exist also yields false rather than an exception.
            Assert.False(_ftp.DeleteDirectory("missing"));
            Assert.True(File.Exists(Path.Combine(_serverFolder, "full", "a.txt")));
        }

        [Fact]
        public void UploadAndDownloadAFileWithProgress()
        {
            // Bytes run 0 to 255 over and over (byte cast of i), so a shifted or dropped block
            // would not match. The 100000 bytes also serve as the expected overall total.
            byte[] data = Enumerable.Range(0, 100000).Select(i => (byte)i).ToArray();
            string local = Path.Combine(_local, "data.bin");
            File.WriteAllBytes(local, data);
            ConnectIntoTestFolder();

            _ftp.UploadFileAsync(local, "data.bin");
            WaitForCompletion();
            Assert.Equal(data, File.ReadAllBytes(Path.Combine(_serverFolder, "data.bin")));
            Assert.Equal(100, _fileProgress.Last().ProgressPercentage);
            Assert.Equal(data.Length, _overallProgress.Last().TotalBytesToTransfer);
            // The name of the last file stays set after the transfer completes.
            Assert.Equal("data.bin", _ftp.CurrentFileBeingTransferred);

            string back = Path.Combine(_local, "back.bin");
            _ftp.DownloadFileAsync(back, "data.bin");
            WaitForCompletion();
            Assert.Equal(data, File.ReadAllBytes(back));
        }

        [Fact]
        public void UploadAndDownloadAFolderWithSubFolders()
        {
            // Parent of photos/2020 is photos, so the tree is photos/a.txt and photos/2020/b.txt.
            string folder = Directory.CreateDirectory(Path.Combine(_local, "photos", "2020")).Parent.FullName;
            File.WriteAllText(Path.Combine(folder, "a.txt"), "aaa");
            File.WriteAllText(Path.Combine(folder, "2020", "b.txt"), "bb");
            ConnectIntoTestFolder();

            _ftp.UploadDirectoryAsync(folder, "photos");
            WaitForCompletion();
            Assert.Equal("bb", File.ReadAllText(Path.Combine(_serverFolder, "photos", "2020", "b.txt")));
            // The overall count is 3 bytes for "aaa" plus 2 for "bb", giving 5.
            Assert.Equal(5, _overallProgress.Last().BytesTransferred);
            Assert.Equal(100, _overallProgress.Last().ProgressPercentage);

            string target = Directory.CreateDirectory(Path.Combine(_local, "target")).FullName;
            // The download makes a photos folder inside target, named after the remote folder.
            _ftp.DownloadDirectoryAsync(target, "photos");
            WaitForCompletion();
            Assert.Equal("aaa", File.ReadAllText(Path.Combine(target, "photos", "a.txt")));
            Assert.Equal("bb", File.ReadAllText(Path.Combine(target, "photos", "2020", "b.txt")));

            // The folder is named after the remote folder's real name, not "..".
            string up = Directory.CreateDirectory(Path.Combine(_local, "up")).FullName;
            _ftp.DownloadDirectoryAsync(up, "photos/2020/..");
            WaitForCompletion();
            Assert.Equal("bb", File.ReadAllText(Path.Combine(up, "photos", "2020", "b.txt")));
        }

        [Fact]
        public void CancelStopsARunningTransfer()
        {
            string local = Path.Combine(_local, "big.bin");
            // 20 MiB of zeros is large enough for progress events to fire well before the upload
            // ends.
            File.WriteAllBytes(local, new byte[20 * 1024 * 1024]);
            // This handler runs alongside the constructor's, so Cancel is called on the first
            // progress report.
            _ftp.FileProgressEvent += (sender, e) => _ftp.Cancel();
            ConnectIntoTestFolder();

            _ftp.UploadFileAsync(local, "big.bin");
            // The wait is done directly because WaitForCompletion would also require a null Error,
            // which a cancelled transfer is not checked for.
            Assert.True(_completed.Wait(TimeSpan.FromSeconds(60)));
            Assert.True(_completion.Cancelled);
            // FileInfo.Length throws if the file is missing, so the partial file must exist and be
            // shorter than the source.
            Assert.True(new FileInfo(Path.Combine(_serverFolder, "big.bin")).Length < 20 * 1024 * 1024);
        }

        [Fact]
        public void DownloadAndUploadDirectoryKeepAnExistingFileUnlessOverwriteIsSet()
        {
            // The same name holds different text on each side, so which copy won can be read back.
            File.WriteAllText(Path.Combine(_serverFolder, "f.txt"), "server");
            string local = Path.Combine(_local, "f.txt");
            File.WriteAllText(local, "local");
            ConnectIntoTestFolder();

            _ftp.DownloadFileAsync(local, "f.txt");
            WaitForCompletion();
            Assert.Equal("local", File.ReadAllText(local));
            // The whole local temp folder is uploaded onto the test folder by absolute path. Its
            // f.txt already exists there and is kept, since OverwriteFiles is still off.
            _ftp.UploadDirectoryAsync(_local, "/" + _name);
            WaitForCompletion();
            Assert.Equal("server", File.ReadAllText(Path.Combine(_serverFolder, "f.txt")));

            _ftp.OverwriteFiles = true;
            _ftp.UploadDirectoryAsync(_local, "/" + _name);
            WaitForCompletion();
            Assert.Equal("local", File.ReadAllText(Path.Combine(_serverFolder, "f.txt")));
            // The server copy is restored, and the local copy is made read-only, so OverwriteFiles
            // alone must not replace it.
            File.WriteAllText(Path.Combine(_serverFolder, "f.txt"), "server");
            File.SetAttributes(local, FileAttributes.ReadOnly);
            _ftp.DownloadFileAsync(local, "f.txt");
            WaitForCompletion();
            Assert.Equal("local", File.ReadAllText(local));

            // Only with OverwriteReadOnlyFiles set is the read-only local file replaced.
            _ftp.OverwriteReadOnlyFiles = true;
            _ftp.DownloadFileAsync(local, "f.txt");
            WaitForCompletion();
            Assert.Equal("server", File.ReadAllText(local));
        }

        [Fact]
        public void WrongPasswordOrClosedPortFailsToConnect()
        {
            using (FTP wrong = NewFtp("wrong-password", Port))
            {
                // 530 is FTP's "not logged in" reply. The exception message has to carry that
                // code.
                Assert.Contains("530", Assert.ThrowsAny<Exception>(() => wrong.Connect()).Message);
            }

            int closedPort;
            // Port 0 lets the system choose a free port. Stopping the listener leaves that port
            // with nothing listening on it.
            TcpListener listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            closedPort = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            using (FTP closed = NewFtp("x", closedPort))
            {
                Assert.ThrowsAny<Exception>(() => closed.Connect());
            }
        }
    }
}
