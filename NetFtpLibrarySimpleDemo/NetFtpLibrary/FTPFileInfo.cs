using System;

namespace TortaliaSoftware.NetFtpLibrary
{
    /// <summary>
    /// One entry of a directory listing.
    /// </summary>
    public sealed class FTPFileInfo
    {
        public string FileName { get; set; }
        public bool IsDirectory { get; set; }
        public DateTime Modified { get; set; }
        public long SizeInBytes { get; set; }
    }

    /// <summary>
    /// The server's last reply, e.g. "250 Directory created.".
    /// </summary>
    public sealed class FtpResponse
    {
        public string Text { get; set; }
    }
}
