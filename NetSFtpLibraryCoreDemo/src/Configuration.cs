/*
 * Holds the SFTP server address, login credentials and license details as plain strings.
 */
namespace TortaliaSoftware.NetSFtpLibraryCoreDemo
{
    internal sealed class Configuration
    {
        public string Server { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public string LicenseUsername { get; set; }
        public string LicenseKey { get; set; }
    }
}
