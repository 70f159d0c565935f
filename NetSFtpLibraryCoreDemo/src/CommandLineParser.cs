/*
 * Turns command-line arguments into one of three actions (configure, upload or download), each
 * handed to a delegate supplied by the caller. Parse builds a fresh CommandLineApplication,
 * registers the three subcommands and runs it. Each subcommand's handler checks that every one of
 * its options was given, and otherwise prints that subcommand's help. The option objects sit in
 * local variables that the configuration lambda fills when the subcommand is registered, and the
 * execute lambda reads them later. Parse errors are printed here, while exceptions thrown by the
 * delegates pass on to the caller.
 */
using System;
using System.Linq;
using Microsoft.Extensions.CommandLineUtils;

namespace TortaliaSoftware.NetSFtpLibraryCoreDemo
{
    internal sealed class CommandLineParser
    {
        /// <summary>
        /// Receives the configuration file path and the Configuration built from the options.
        /// </summary>
        private readonly Action<string, Configuration> _configureAction;
        /// <summary>
        /// Receives the config path, the local source and the SFTP destination, in that order.
        /// </summary>
        private readonly Action<string, string, string> _uploadAction;
        /// <summary>
        /// Receives the config path, the SFTP source and the local destination, in that order.
        /// </summary>
        private readonly Action<string, string, string> _downloadAction;

        public CommandLineParser(Action<string, Configuration> configureAction,
            Action<string, string, string> uploadAction,
            Action<string, string, string> downloadAction)
        {
            _configureAction = configureAction;
            _uploadAction = uploadAction;
            _downloadAction = downloadAction;
        }

        public void Parse(string[] args)
        {
            try
            {
                // throwOnUnexpectedArg makes an unknown option or an extra argument raise
                // CommandParsingException, which the catch below prints.
                CommandLineApplication application = new CommandLineApplication(throwOnUnexpectedArg: true);
                application.HelpOption(@"-? | -h | --help");

                SetupConfigureCommand(application);
                SetupUploadCommand(application);
                SetupDownloadCommand(application);

                // The root application has no handler of its own, so with no subcommand Execute
                // returns 0 and the general help is printed. Each subcommand handler returns 1, so
                // this help is not added after the subcommand runs.
                int result = application.Execute(args);
                if (result == 0)
                {
                    application.ShowHelp();
                }
            }
            catch (CommandParsingException exception)
            {
                // Only parse errors are caught here; anything thrown inside the delegates escapes
                // to the caller.
                Console.WriteLine(exception.Message);
            }
        }

        private void SetupConfigureCommand(CommandLineApplication application)
        {
            // These are filled by the lambda passed to Command, which runs during registration, so
            // they are set before OnExecute can read them.
            CommandOption configOption = null;
            CommandOption serverOption = null;
            CommandOption usernameOption = null;
            CommandOption passwordOption = null;
            CommandOption licenseOption = null;
            CommandOption licenseUsernameOption = null;

            var command = application.Command("configure", target =>
            {
                configOption = target.Option("-config | --config", "Configuration file", CommandOptionType.SingleValue);
                serverOption = target.Option("-server | --server", "SFTP server address", CommandOptionType.SingleValue);
                usernameOption = target.Option("-username | --username", "User name", CommandOptionType.SingleValue);
                passwordOption = target.Option("-password | --password", "User password", CommandOptionType.SingleValue);
                licenseOption = target.Option("-license | --license", "License key", CommandOptionType.SingleValue);
                licenseUsernameOption = target.Option("-licenseusername | --licenseusername", "License username", CommandOptionType.SingleValue);
            }, throwOnUnexpectedArg: true);

            command.Description = @"Create configuration file";
            command.HelpOption(@"-? | -h | --help");

            command.OnExecute(() =>
            {
                // All six options are required; if even one is missing, the configure help is
                // printed and no configuration is built.
                if (CheckHaveValues(configOption, serverOption, usernameOption, passwordOption, licenseOption,
                    licenseUsernameOption))
                {
                    var configuration = new Configuration
                    {
                        Server = serverOption.Value(),
                        Username = usernameOption.Value(),
                        Password = passwordOption.Value(),
                        LicenseKey = licenseOption.Value(),
                        LicenseUsername = licenseUsernameOption.Value(),
                    };

                    _configureAction(configOption.Value(), configuration);
                }
                else
                {
                    command.ShowHelp();
                }

                // A nonzero result keeps Parse from also printing the root help, whether or not
                // the options were complete.
                return 1;
            });
        }

        private void SetupUploadCommand(CommandLineApplication application)
        {
            CommandOption configOption = null;
            CommandOption sourceOption = null;
            CommandOption destinationOption = null;

            var command = application.Command(@"upload", target =>
            {
                configOption = target.Option("-config | --config", "Configuration file", CommandOptionType.SingleValue);
                sourceOption = target.Option("-source | --source", "Local source path", CommandOptionType.SingleValue);
                destinationOption = target.Option("-dest | --dest", "SFTP destination path", CommandOptionType.SingleValue);
            }, throwOnUnexpectedArg: true);

            command.Description = @"Upload file or directory from local source to SFTP destination";
            command.HelpOption(@"-? | -h | --help");

            command.OnExecute(() =>
            {
                if (CheckHaveValues(configOption, sourceOption, destinationOption))
                {
                    _uploadAction(configOption.Value(), sourceOption.Value(), destinationOption.Value());
                }
                else
                {
                    command.ShowHelp();
                }

                return 1;
            });
        }

        private void SetupDownloadCommand(CommandLineApplication application)
        {
            CommandOption configOption = null;
            CommandOption sourceOption = null;
            CommandOption destinationOption = null;

            var command = application.Command(@"download", target =>
            {
                configOption = target.Option("-config | --config", "Configuration file", CommandOptionType.SingleValue);
                sourceOption = target.Option("-source | --source", "SFTP source path", CommandOptionType.SingleValue);
                destinationOption = target.Option("-dest | --dest", "Local destination path", CommandOptionType.SingleValue);
            }, throwOnUnexpectedArg: true);

            command.Description = @"Download file or directory from SFTP source to local destination";
            command.HelpOption(@"-? | -h | --help");

            command.OnExecute(() =>
            {
                if (CheckHaveValues(configOption, sourceOption, destinationOption))
                {
                    _downloadAction(configOption.Value(), sourceOption.Value(), destinationOption.Value());
                }
                else
                {
                    command.ShowHelp();
                }

                return 1;
            });
        }

        /// <summary>
        /// True only when every given option has a value; with no options passed, All returns true.
        /// </summary>
        private static bool CheckHaveValues(params CommandOption[] options) =>
            options.All(option => option.HasValue());
    }
}
