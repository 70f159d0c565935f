/*
 * Turns command-line switches and optional user settings into one run of TestGenerator. The
 * constructor parses the arguments and reads the userSettings section, and Generate uses both
 * later. Generate checks the switches first; any failure prints a message and stops before any
 * file work. It then expands the input path, which may hold a '*' pattern in its file-name part,
 * into a list of files. It hands that list, the full template and output paths and the switch
 * flags to GenerateTests. Errors are written to the console and never thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Text;
using TortaliaSoftware.Common;
using TortaliaSoftware.NUnitTestGenerator_Library;

namespace TortaliaSoftware.NUnitTestGenerator_Console
{
    internal sealed class Generator
    {
        /// <summary>
        /// Built once in the constructor; every parameter property reads from its Parameters
        /// collection.
        /// </summary>
        private readonly CommandLineArguments mCommandLineArguments;

        private string mFilePrefix = null;
        /// <summary>
        /// Default suffix, kept only if no settings section is found; a section that lacks
        /// FileSuffix sets this to null.
        /// </summary>
        private string mFileSuffix = "Test";
        private string mClassVariablePrefix = null;
        /// <summary>
        /// Left at the enum's default value unless the configured casing is exactly "Camel" or
        /// "Pascal".
        /// </summary>
        private Casing mClassVariableCasing;

        #region Constructor
        public Generator(string[] commandLineArguments)
        {
            mCommandLineArguments = new CommandLineArguments(commandLineArguments);
            // Settings are read here, at construction, so they are fixed before Generate runs.
            ReadConfiguration();
        }
        #endregion

        #region Public Methods
        public void Generate()
        {
            if (ValidateParameters())
            {
                //Gather the input files
                List<string> allInputFiles = GetInputFiles();

                // Reached when a wildcard matches no files or listing the directory failed;
                // GetInputFiles already printed any exception.
                if (allInputFiles.Count == 0)
                {
                    Console.WriteLine("Input Files do not exist: {0}", InputParameter);
                    return;
                }

                //kick off the generator
                TestGenerator generator = new TestGenerator(false, true, mFilePrefix, mFileSuffix, mClassVariablePrefix, mClassVariableCasing,
                    GenerateProjectParameter, ProcessInternalMethodsParameter, ProcessProtectedMethodsParameter, ProcessPrivateMethodsParameter, OverwriteFilesParameter);

                try
                {
                    // Relative template and output paths are resolved against the current
                    // directory before generation.
                    generator.GenerateTests(allInputFiles, Path.GetFullPath(TemplateParameter), Path.GetFullPath(OutputParameter), null);
                }
                catch (Exception exc)
                {
                    // Only the message is shown, not the stack trace, unlike the listing error in
                    // GetInputFiles.
                    Console.WriteLine(exc.Message);
                }
            }
        }
        #endregion

        #region Properties
        private string InputParameter
        {
            get { return mCommandLineArguments.Parameters["input"]; }
        }

        private string OutputParameter
        {
            get { return mCommandLineArguments.Parameters["output"]; }
        }

        private string TemplateParameter
        {
            get { return mCommandLineArguments.Parameters["template"]; }
        }

        private bool GenerateProjectParameter
        {
            // Flag switches count as on when the key is present, whatever value it carries.
            get { return mCommandLineArguments.Parameters.ContainsKey("testproject"); }
        }

        private bool ProcessPrivateMethodsParameter
        {
            get { return mCommandLineArguments.Parameters.ContainsKey("private"); }
        }

        private bool ProcessInternalMethodsParameter
        {
            get { return mCommandLineArguments.Parameters.ContainsKey("internal"); }
        }

        private bool ProcessProtectedMethodsParameter
        {
            get { return mCommandLineArguments.Parameters.ContainsKey("protected"); }
        }

        /// <summary>
        /// Should existing target files be overwritten?
        /// </summary>
        private bool OverwriteFilesParameter
        {
            get { return mCommandLineArguments.Parameters.ContainsKey("overwrite"); }
        }

        #endregion

        #region Configuration

        private void ReadConfiguration()
        {
            //Get the userSettings section from the config file
            ClientSettingsSection clientSettings =
                ConfigurationManager.GetSection("userSettings/TortaliaSoftware.NUnitTestGenerator.Properties.Settings") as
                ClientSettingsSection;

            // With no section, all four settings keep their field defaults.
            if (clientSettings == null) return;

            //read the configuration for NUnit "plugin"
            mFilePrefix = GetValue(clientSettings.Settings.Get("FilePrefix"));
            // GetValue returns null for a missing setting, so this overwrites the "Test" default
            // in that case.
            mFileSuffix = GetValue(clientSettings.Settings.Get("FileSuffix"));
            mClassVariablePrefix = GetValue(clientSettings.Settings.Get("ClassVariablePrefix"));

            string classCasing = GetValue(clientSettings.Settings.Get("ClassVariableCasing"));

            if (classCasing != null)
            {
                // The match is exact and case-sensitive, so "camel" leaves the casing unchanged.
                if (classCasing == "Camel")
                {
                    mClassVariableCasing = Casing.Camel;
                }
                else if (classCasing == "Pascal")
                {
                    mClassVariableCasing = Casing.Pascal;
                }
            }
        }

        /// <summary>
        /// Returns the Value of the first child node of the setting's XML, such as the text "Test"
        /// from a value element holding Test. It returns null when the setting is absent or has no
        /// child node.
        /// </summary>
        private static string GetValue(SettingElement element)
        {
            string value = null;
            if (element != null)
            {
                if (element.Value.ValueXml.FirstChild != null)
                {
                    value = element.Value.ValueXml.FirstChild.Value;
                }
            }

            return value;
        }
        #endregion

        #region Validation

        /// <summary>
        /// returns true if valid
        /// </summary>
        /// <returns></returns>
        private bool ValidateParameters()
        {
            // Running with no switches at all shows help instead of the per-switch "required"
            // messages.
            if (mCommandLineArguments.Parameters.Count == 0)
            {
                ShowUsage();
                return false;
            }

            // Short-circuits, so checks run input, then output, then template, and only the first
            // failure is reported.
            return (ValidateInputParameter() && ValidateOutputParameter() && ValidateTemplateParameter());
        }

        /// <summary>
        /// returns true if valid
        /// </summary>
        /// <returns></returns>
        private bool ValidateInputParameter()
        {
            //The user must provide an input class
            if (!mCommandLineArguments.Parameters.ContainsKey("input"))
            {
                Console.WriteLine("Input File Path parameter (-input) is required.");
                return false;
            }

            // A value of "true" is treated like an empty one, so the switch must carry a real
            // path.
            if (string.IsNullOrEmpty(InputParameter) || InputParameter == "true")
            {
                Console.WriteLine("Input File Path is null or empty.");
                return false;
            }

            string fileName = Path.GetFileName(InputParameter);

            // Only the file-name part is checked for '*'. For example, "C:\src\*.cs" skips the
            // existence check, while "C:\*\a.cs" has file name "a.cs" and must exist as given.
            if (!fileName.Contains("*"))
            {
                //No wildcard, file must exist
                if (!File.Exists(InputParameter))
                {
                    Console.WriteLine("Input File does not exist: {0}", InputParameter);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// returns true if valid
        /// </summary>
        /// <returns></returns>
        private bool ValidateOutputParameter()
        {
            //The user must provide a directory
            if (!mCommandLineArguments.Parameters.ContainsKey("output"))
            {
                Console.WriteLine("Output Path parameter (-output) is required.");
                return false;
            }

            if (string.IsNullOrEmpty(OutputParameter) || OutputParameter == "true")
            {
                Console.WriteLine("Output Path is null or empty.");
                return false;
            }

            //The directory must exist
            if (!Directory.Exists(OutputParameter))
            {
                Console.WriteLine("Output Path does not exist: {0}", OutputParameter);
                return false;
            }

            return true;
        }

        /// <summary>
        /// returns true if valid
        /// </summary>
        /// <returns></returns>
        private bool ValidateTemplateParameter()
        {
            //The user must provide a template
            if (!mCommandLineArguments.Parameters.ContainsKey("template"))
            {
                Console.WriteLine("Template Path parameteter (-template) is required.");
                return false;
            }

            if (string.IsNullOrEmpty(TemplateParameter) || TemplateParameter == "true")
            {
                Console.WriteLine("Template Path is null or empty.");
                return false;
            }

            //The template must exist
            if (!File.Exists(TemplateParameter))
            {
                Console.WriteLine("Template does not exist: {0}", TemplateParameter);
                return false;
            }

            return true;
        }
        #endregion

        #region Execution
        /// <summary>
        /// Returns the files to process, or an empty list when a pattern matches nothing or the
        /// directory cannot be read.
        /// </summary>
        private List<string> GetInputFiles()
        {
            List<string> allFiles = new List<string>();

            string fileName = Path.GetFileName(InputParameter);

            if (fileName.Contains("*"))
            {
                // For "C:\src\*.cs" this gives "C:\src", and the pattern "*.cs" is searched there
                // without subdirectories.
                string directory = Path.GetDirectoryName(InputParameter);

                // A bare pattern such as "*.cs" has no directory part, so the search uses the
                // process's current directory.
                if (string.IsNullOrEmpty(directory))
                {
                    //No directory specified, current directory
                    directory = Directory.GetCurrentDirectory();
                }

                try
                {
                    allFiles.AddRange(Directory.GetFiles(directory, fileName));

                }
                catch (Exception exc)
                {
                    // Prints the full exception; the list stays empty, and Generate then reports
                    // that no input files exist.
                    Console.WriteLine(exc.ToString());
                }
            }
            else
            {
                // A single file is made absolute; ValidateInputParameter already confirmed it
                // exists.
                allFiles.Add(Path.GetFullPath(InputParameter));
            }

            return allFiles;
        }

        #endregion

        #region Usage
        /// <summary>
        /// Lists the same switch names that the parameter properties look up, then prints two
        /// example command lines.
        /// </summary>
        private static void ShowUsage()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("NUnit Test Generator Command Line Help");
            sb.AppendLine();
            sb.AppendLine(@"-input=""Input File Path""");
            sb.AppendLine(@"-output=""Output Path""");
            sb.AppendLine(@"-template=""Template Path""");
            sb.AppendLine(@"-testproject (optional)");
            sb.AppendLine(@"-private (optional)");
            sb.AppendLine(@"-internal (optional)");
            sb.AppendLine(@"-protected (optional)");
            sb.AppendLine(@"-overwrite (optional)");
            sb.AppendLine();

            sb.AppendLine("Examples:");
            sb.AppendLine();

            sb.Append(@"NUnit-Test-Generator-Console.exe");
            sb.Append(@" -input=""C:\MyInputFile.cs""");
            sb.Append(@" -output=""C:\My Documents""");
            sb.AppendLine(@" -template=""C:\MyTemplate.cs""");

            sb.AppendLine();

            sb.Append(@"NUnit-Test-Generator-Console.exe");
            sb.Append(@" -template=""C:\MyTemplate.cs""");
            sb.Append(@" -output=""C:\My Documents""");
            sb.Append(@" -input=""C:\*.cs""");
            sb.Append(@" -testproject");
            sb.Append(@" -private");
            sb.Append(@" -internal");
            sb.Append(@" -protected");
            sb.AppendLine(@" -overwrite");
            Console.WriteLine(sb.ToString());
        }
        #endregion
    }
}
