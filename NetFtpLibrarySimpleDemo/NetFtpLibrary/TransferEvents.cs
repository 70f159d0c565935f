/*
 * Event arguments for FTP transfers: progress with byte counts and a derived percentage,
 * completion with the error and the cancel flag.
 */
using System;
using System.ComponentModel;

namespace TortaliaSoftware.NetFtpLibrary
{
    public sealed class TransferProgressChangedEventArgs : ProgressChangedEventArgs
    {
        /// <summary>
        /// Percentage uses integer division: 16,384 of 65,536 bytes gives 25; a total of zero or
        /// less reports 100.
        /// </summary>
        public TransferProgressChangedEventArgs(long bytesTransferred, long totalBytesToTransfer)
            : base(totalBytesToTransfer > 0 ? (int)(bytesTransferred * 100 / totalBytesToTransfer) : 100, null)
        {
            BytesTransferred = bytesTransferred;
            TotalBytesToTransfer = totalBytesToTransfer;
        }

        public long BytesTransferred { get; }
        public long TotalBytesToTransfer { get; }
    }

    /// <summary>
    /// Error holds what stopped the transfer, Cancelled tells that Cancel did.
    /// </summary>
    public sealed class TransferCompletedEventArgs : AsyncCompletedEventArgs
    {
        public TransferCompletedEventArgs(Exception error, bool cancelled) : base(error, cancelled, null)
        {
        }
    }
}
