/*
 * Entry point that wires the three command handlers into CommandLineParser and prints the message
 * of any exception they throw. Configuring encrypts the given values and writes them as JSON.
 * Uploading and downloading read that file back, decrypt it and pass it to SftpClient for a single
 * transfer. Encryption must come before serializing and decryption after deserializing, or the
 * SFTP connection would receive Base64 ciphertext as its credentials.
 */
using System;

namespace TortaliaSoftware.NetSFtpLibraryCoreDemo
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            CommandLineParser commandLineParser = new CommandLineParser(CreateConfigurationFile, Upload, Download);

            try
            {
                commandLineParser.Parse(args);
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception.Message);
            }
        }

        private static void CreateConfigurationFile(string filePath, Configuration configuration)
        {
            Encryptor encryptor = new Encryptor();
            // Encrypt changes the passed Configuration in place, so from here on the object holds
            // ciphertext.
            encryptor.Encrypt(configuration);

            ConfigurationSerializer configurationSerializer = new ConfigurationSerializer();
            configurationSerializer.Serialize(configuration, filePath);

            Console.WriteLine(@"Configuration has been successfully saved into {0} file", filePath);
        }

        private static void Upload(string configurationFilePath, string source, string destination)
        {
            ConfigurationSerializer configurationSerializer = new ConfigurationSerializer();
            Configuration configuration = configurationSerializer.Deserialize(configurationFilePath);

            Encryptor encryptor = new Encryptor();
            encryptor.Decrypt(configuration);

            // The using block disposes the client even if the transfer throws; in that case the
            // success line below is skipped.
            using (SftpClient sftpClient = new SftpClient(configuration))
            {
                sftpClient.Upload(source, destination);
            }

            Console.WriteLine("{0} has been uploaded successfully", source);
        }

        private static void Download(string configurationFilePath, string source, string destination)
        {
            ConfigurationSerializer configurationSerializer = new ConfigurationSerializer();
            Configuration configuration = configurationSerializer.Deserialize(configurationFilePath);

            Encryptor encryptor = new Encryptor();
            encryptor.Decrypt(configuration);

            using (SftpClient sftpClient = new SftpClient(configuration))
            {
                sftpClient.Download(source, destination);
            }

            Console.WriteLine("{0} has been downloaded successfully", source);
        }
    }
}
