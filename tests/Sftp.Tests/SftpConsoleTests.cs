/*
 * Checks the SFTP demo console against a local sshd by starting its built DLL with dotnet and
 * capturing standard output and standard error as one string. Configure writes a JSON config into
 * the test's temp folder, and the upload and download commands read it. The server side of each
 * transfer is read or written directly in the test user's home folder, which sits on the same
 * machine. Each test instance gets a fresh _remote name, so remote files from different tests do
 * not collide.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Sftp.Tests
{
    /// <summary>
    /// Runs the built console against the local sshd that tests/run starts (127.0.0.1:22) for the
    /// user it makes; the server's side of each transfer is read from that user's home folder.
    /// </summary>
    public class SftpConsoleTests
    {
        /// <summary>
        /// The defaults apply when the environment variables are unset.
        /// </summary>
        private static readonly string User = Environment.GetEnvironmentVariable("SFTP_TEST_USER") ?? "sftptest";
        private static readonly string Password = Environment.GetEnvironmentVariable("SFTP_TEST_PASSWORD") ?? "sftp-test-pw";
        private static readonly string Home = Environment.GetEnvironmentVariable("SFTP_TEST_HOME") ?? "/home/" + User;

        private readonly string _work = Directory.CreateTempSubdirectory("sftp").FullName;
        /// <summary>
        /// "t" plus 32 hex digits, used as a file or folder name relative to the user's home.
        /// </summary>
        private readonly string _remote = "t" + Guid.NewGuid().ToString("N");

        private static string Run(params string[] args)
        {
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "NetSFtpLibraryCoreDemo.dll"));
            foreach (string arg in args) start.ArgumentList.Add(arg);
            using var process = Process.Start(start);
            // Standard output is read in full before standard error, and the two are returned
            // joined together.
            string output = process.StandardOutput.ReadToEnd() + process.StandardError.ReadToEnd();
            process.WaitForExit();
            return output;
        }

        /// <summary>
        /// The console's output is ignored here. A wrong password is accepted too, so
        /// WrongPasswordPrintsError fails only at connection time.
        /// </summary>
        private string Configure(string password)
        {
            string config = Path.Combine(_work, "c.json");
            Run("configure", "-config", config, "-server", "127.0.0.1", "-username", User, "-password", password,
                "-license", "KEY-1", "-licenseusername", "demo");
            return config;
        }

        [Fact]
        public void ConfigureWritesEncryptedFile()
        {
            string config = Path.Combine(_work, "c.json");
            string output = Run("configure", "-config", config, "-server", "127.0.0.1", "-username", User,
                "-password", Password, "-license", "KEY-1", "-licenseusername", "demo");

            Assert.Contains("Configuration has been successfully saved into " + config + " file", output);
            string json = File.ReadAllText(config);
            // The config holds a Password entry, yet neither the password nor the server address
            // appears in plain text.
            Assert.Contains("\"Password\"", json);
            Assert.DoesNotContain(Password, json);
            Assert.DoesNotContain("127.0.0.1", json);
        }

        [Fact]
        public void ConfigureWithOptionMissingShowsHelp()
        {
            // With the user, password and licence options left out, configure prints its usage and
            // writes no file.
            string output = Run("configure", "-config", Path.Combine(_work, "c.json"), "-server", "127.0.0.1");

            Assert.Contains("Usage:  configure [options]", output);
            Assert.False(File.Exists(Path.Combine(_work, "c.json")));
        }

        [Fact]
        public void UploadFileArrivesOnServer()
        {
            string config = Configure(Password);
            string local = Path.Combine(_work, "a.txt");
            File.WriteAllText(local, "hello sftp");

            string output = Run("upload", "-config", config, "-source", local, "-dest", _remote + ".txt");

            Assert.Contains(local + " has been uploaded successfully", output);
            // A relative destination lands in the user's home folder.
            Assert.Equal("hello sftp", File.ReadAllText(Path.Combine(Home, _remote + ".txt")));
        }

        [Fact]
        public void UploadAndDownloadFolderWithSubFolder()
        {
            string config = Configure(Password);
            string local = Path.Combine(_work, "up");
            Directory.CreateDirectory(Path.Combine(local, "sub"));
            File.WriteAllText(Path.Combine(local, "top.txt"), "top");
            File.WriteAllText(Path.Combine(local, "sub", "deep.txt"), "deep");

            string output = Run("upload", "-config", config, "-source", local, "-dest", _remote);
            Assert.Contains("has been uploaded successfully", output);
            Assert.Equal("deep", File.ReadAllText(Path.Combine(Home, _remote, "sub", "deep.txt")));

            string back = Path.Combine(_work, "back");
            // Downloading the folder must rebuild both the top file and the subfolder locally.
            output = Run("download", "-config", config, "-source", _remote, "-dest", back);
            Assert.Contains(_remote + " has been downloaded successfully", output);
            Assert.Equal("top", File.ReadAllText(Path.Combine(back, "top.txt")));
            Assert.Equal("deep", File.ReadAllText(Path.Combine(back, "sub", "deep.txt")));
        }

        [Fact]
        public void DownloadFileArrivesLocally()
        {
            string config = Configure(Password);
            // The file is written straight into the home folder, so it is present on the server
            // before the download.
            File.WriteAllText(Path.Combine(Home, _remote + ".txt"), "from server");
            string local = Path.Combine(_work, "d.txt");

            string output = Run("download", "-config", config, "-source", _remote + ".txt", "-dest", local);

            Assert.Contains("has been downloaded successfully", output);
            Assert.Equal("from server", File.ReadAllText(local));
        }

        [Fact]
        public void MissingSourceIsReported()
        {
            string config = Configure(Password);
            string local = Path.Combine(_work, "nothing.txt");

            Assert.Contains("Cannot find source '" + local + "'", Run("upload", "-config", config, "-source", local, "-dest", "x"));
            Assert.Contains("Cannot find source 'nothing-" + _remote + "'",
                Run("download", "-config", config, "-source", "nothing-" + _remote, "-dest", local));
            // A failed download must not create the destination file.
            Assert.False(File.Exists(local));

            // A remote file that the user may not read leaves an existing local file as it was.
            string secret = Path.Combine(Home, _remote + ".secret");
            File.WriteAllText(secret, "server");
            // Clearing every permission bit makes the file unreadable to the SFTP user.
            File.SetUnixFileMode(secret, UnixFileMode.None);
            File.WriteAllText(local, "mine");
            Assert.Contains("Permission denied", Run("download", "-config", config, "-source", _remote + ".secret", "-dest", local));
            Assert.Equal("mine", File.ReadAllText(local));
        }

        [Fact]
        public void WrongPasswordPrintsError()
        {
            string config = Configure("wrong-password");
            string local = Path.Combine(_work, "a.txt");
            File.WriteAllText(local, "x");

            string output = Run("upload", "-config", config, "-source", local, "-dest", _remote + ".txt");

            Assert.DoesNotContain("uploaded successfully", output);
            // Compared without case, so "Denied" and "denied" both pass.
            Assert.Contains("denied", output, StringComparison.OrdinalIgnoreCase);
        }

        [Fact]
        public void HelpIsShownForQuestionMarkOrNoCommand()
        {
            // Both "-?" and an empty argument list must print the command list.
            foreach (string output in new[] { Run("-?"), Run() })
            {
                Assert.Contains("configure", output);
                Assert.Contains("Upload file or directory", output);
            }
        }
    }
}
