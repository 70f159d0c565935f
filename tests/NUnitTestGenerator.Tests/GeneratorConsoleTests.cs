/*
 * Checks the NUnit test generator console by starting its built DLL with dotnet and inspecting
 * standard output and the files it writes. xUnit creates a new instance per test, so the
 * constructor gives each test its own temp work folder, an "out" folder and a Calculator.cs
 * holding Source. Run starts the program next to the test assembly, while RunIn can start a copy
 * elsewhere so a test can change its config. Generate adds the three required options. Some tests
 * go further, compiling the output with Roslyn or running dotnet test on a generated project.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Xunit;

namespace NUnitTestGenerator.Tests
{
    /// <summary>
    /// Runs the built console on C# files that each test writes, with the template that ships with it.
    /// </summary>
    public class GeneratorConsoleTests
    {
        /// <summary>
        /// Calculator has an Add overload and one method at each access level; the tests expect the
        /// second Add to become Add2Test and non-public methods to appear only with their flags.
        /// </summary>
        private const string Source = @"namespace Demo.Maths
{
    public class Calculator
    {
        public int Add(int a, int b) { return a + b; }
        public int Add(int a, int b, int c) { return a + b + c; }
        internal void Reset() { }
        protected void Log() { }
        private void Secret() { }
    }

    public class Printer
    {
        public void Print() { }
    }
}";

        /// <summary>
        /// A field initializer, so the folder exists before the constructor builds _output inside
        /// it.
        /// </summary>
        private readonly string _work = Directory.CreateTempSubdirectory("gen").FullName;
        private readonly string _output;
        private readonly string _input;
        private static readonly string Template = Path.Combine(AppContext.BaseDirectory, "NUnitTestTemplate.cs");

        public GeneratorConsoleTests()
        {
            _output = Directory.CreateDirectory(Path.Combine(_work, "out")).FullName;
            _input = Path.Combine(_work, "Calculator.cs");
            File.WriteAllText(_input, Source);
        }

        private string Run(params string[] args) => RunIn(AppContext.BaseDirectory, args);

        private string RunIn(string programFolder, params string[] args)
        {
            // Standard output is redirected and read back, but standard error is not. ArgumentList
            // passes each argument as one item with no shell quoting.
            var start = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, WorkingDirectory = _work };
            start.ArgumentList.Add(Path.Combine(programFolder, "NUnit-Test-Generator-Console.dll"));
            foreach (string arg in args) start.ArgumentList.Add(arg);
            using var process = Process.Start(start);
            // Output is read to the end before WaitForExit, so a full pipe buffer cannot stall the
            // child process.
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            return output;
        }

        private string Generate(params string[] flags) =>
            Run(new[] { "-input=" + _input, "-output=" + _output, "-template=" + Template }.Concat(flags).ToArray());

        private string TestFile(string name) => File.ReadAllText(Path.Combine(_output, name));

        [Fact]
        public void NoArgumentsShowsUsage()
        {
            Assert.StartsWith("NUnit Test Generator Command Line Help", Run());
        }

        [Fact]
        public void EachValidationMessage()
        {
            string missing = Path.Combine(_work, "missing");
            // The checks run in order: input, then output, then template. Each call supplies valid
            // earlier options so that the next message can be reached.
            Assert.Contains("Input File Path parameter (-input) is required.", Run("-output=" + _output));
            Assert.Contains("Input File Path is null or empty.", Run("-input"));
            Assert.Contains("Input File does not exist: " + missing, Run("-input=" + missing));
            Assert.Contains("Output Path parameter (-output) is required.", Run("-input=" + _input));
            Assert.Contains("Output Path is null or empty.", Run("-input=" + _input, "-output"));
            Assert.Contains("Output Path does not exist: " + missing, Run("-input=" + _input, "-output=" + missing));
            Assert.Contains("Template Path parameteter (-template) is required.", Run("-input=" + _input, "-output=" + _output));
            Assert.Contains("Template Path is null or empty.", Run("-input=" + _input, "-output=" + _output, "-template"));
            Assert.Contains("Template does not exist: " + missing,
                Run("-input=" + _input, "-output=" + _output, "-template=" + missing));
            // A wildcard with no match gets a message of its own, separate from a single missing
            // file.
            string wildcard = Path.Combine(_work, "*.none");
            Assert.Contains("Input Files do not exist: " + wildcard,
                Run("-input=" + wildcard, "-output=" + _output, "-template=" + Template));
            // None of the failed runs may leave a file behind.
            Assert.Empty(Directory.GetFiles(_output));
        }

        [Fact]
        public void OneTestFilePerClassThatCompilesAgainstNUnit()
        {
            // The input path is wrapped in literal quotes, so the console must strip them to find
            // the file.
            Run("-input=\"" + _input + "\"", "-output=" + _output, "-template=" + Template);

            string calculatorTest = TestFile("CalculatorTest.cs");
            Assert.Contains("namespace Demo.Maths", calculatorTest);
            Assert.Contains("public class CalculatorTest", calculatorTest);
            Assert.Contains("private Calculator calculator;", calculatorTest);
            Assert.Contains("public void AddTest()", calculatorTest);
            Assert.Contains("public void Add2Test()", calculatorTest);
            Assert.DoesNotContain("Secret", calculatorTest);
            Assert.DoesNotContain("Reset", calculatorTest);
            Assert.Contains("public void PrintTest()", TestFile("PrinterTest.cs"));

            // The source and both generated files are compiled together against the runtime's own
            // assemblies plus NUnit, and any error diagnostic fails the test.
            var trees = new[] { Source, calculatorTest, TestFile("PrinterTest.cs") }.Select(text => CSharpSyntaxTree.ParseText(text));
            var references = ((string)AppContext.GetData("TRUSTED_PLATFORM_ASSEMBLIES")).Split(Path.PathSeparator)
                .Append(typeof(NUnit.Framework.Assert).Assembly.Location)
                .Select(path => MetadataReference.CreateFromFile(path));
            var compilation = CSharpCompilation.Create("GeneratedTests", trees, references,
                new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));
            var errors = compilation.GetDiagnostics().Where(d => d.Severity == DiagnosticSeverity.Error);
            Assert.Empty(errors);
        }

        [Fact]
        public void WildcardInputCoversEveryMatch()
        {
            // Second.cs has no namespace and must get "Tests"; notes.txt falls outside *.cs and
            // must produce nothing.
            File.WriteAllText(Path.Combine(_work, "Second.cs"), "class Second { public void Run() { } }");
            File.WriteAllText(Path.Combine(_work, "notes.txt"), "class Ignored { }");

            Run("-input=" + Path.Combine(_work, "*.cs"), "-output=" + _output, "-template=" + Template);

            Assert.Equal(new[] { "CalculatorTest.cs", "PrinterTest.cs", "SecondTest.cs" },
                Directory.GetFiles(_output).Select(Path.GetFileName).OrderBy(name => name));
            Assert.Contains("namespace Tests", TestFile("SecondTest.cs"));
        }

        [Fact]
        public void AccessFlagsAddTheirMethods()
        {
            Generate("-private", "-internal", "-protected");

            string calculatorTest = TestFile("CalculatorTest.cs");
            Assert.Contains("public void SecretTest()", calculatorTest);
            Assert.Contains("public void ResetTest()", calculatorTest);
            Assert.Contains("public void LogTest()", calculatorTest);
        }

        [Fact]
        public void ExistingFileIsKeptUnlessOverwrite()
        {
            string path = Path.Combine(_output, "CalculatorTest.cs");
            File.WriteAllText(path, "mine");

            // Without -overwrite, the console reports the clash and leaves the file as it was.
            Assert.Contains("File exists", Generate());
            Assert.Equal("mine", File.ReadAllText(path));

            Generate("-overwrite");
            Assert.Contains("public class CalculatorTest", File.ReadAllText(path));
        }

        [Fact]
        public void TestProjectBuildsAndRunsTheGeneratedTests()
        {
            string src = Directory.CreateDirectory(Path.Combine(_work, "src")).FullName;
            File.WriteAllText(Path.Combine(src, "Plain.cs"),
                "namespace Demo { public class Plain { public int One() { return 1; } } public static class Helper { public static void Help() { } } }");
            File.WriteAllText(Path.Combine(src, "Part.cs"), "namespace Demo { public partial class Part { public void First() { } } }");
            File.WriteAllText(Path.Combine(src, "Part.2.cs"), "namespace Demo { public partial class Part { public void Second() { } } }");

            Run("-input=" + Path.Combine(src, "*.cs"), "-output=" + _output, "-template=" + Template, "-testproject");
            // The partial class must yield one PartTest entry in the generated project, not one
            // per file.
            Assert.Single(Regex.Matches(TestFile("out.csproj"), "PartTest"));

            // dotnet test runs in the output folder, where the generated project is named after
            // the folder: out.csproj.
            var start = new ProcessStartInfo("dotnet", "test") { RedirectStandardOutput = true, WorkingDirectory = _output };
            using var process = Process.Start(start);
            string output = process.StandardOutput.ReadToEnd();
            process.WaitForExit();
            Assert.True(process.ExitCode == 0, output);
            // The template's tests are inconclusive, which the runner lists as skipped.
            Assert.Equal(4, Regex.Matches(output, @"^\s+Skipped \w+Test\b", RegexOptions.Multiline).Count);
        }

        [Fact]
        public void ConfigSettingsChangeTheNames()
        {
            string program = Directory.CreateDirectory(Path.Combine(_work, "program")).FullName;
            // A copy of the program gives this test a config file it can change without touching
            // the shared one.
            foreach (string file in Directory.GetFiles(AppContext.BaseDirectory))
                File.Copy(file, Path.Combine(program, Path.GetFileName(file)));
            string configPath = Path.Combine(program, "NUnit-Test-Generator-Console.dll.config");
            // Replace only takes effect when the shipped config has exactly this line break and
            // indentation. If it does not, the text is left unchanged and the name assertions
            // below fail.
            string config = File.ReadAllText(configPath)
                .Replace("<setting name=\"FilePrefix\" serializeAs=\"String\">\n        <value />", "<setting name=\"FilePrefix\" serializeAs=\"String\">\n        <value>Pre</value>")
                .Replace("<value>Test</value>", "<value>Fixture</value>")
                .Replace("<setting name=\"ClassVariablePrefix\" serializeAs=\"String\">\n        <value />", "<setting name=\"ClassVariablePrefix\" serializeAs=\"String\">\n        <value>m</value>")
                .Replace("<value>Camel</value>", "<value>Pascal</value>");
            File.WriteAllText(configPath, config);

            RunIn(program, "-input=" + _input, "-output=" + _output, "-template=" + Template);

            // Prefix "Pre" and suffix "Fixture" shape the file and class name; "m" with Pascal
            // case gives the field mCalculator.
            string calculatorTest = TestFile("PreCalculatorFixture.cs");
            Assert.Contains("public class PreCalculatorFixture", calculatorTest);
            Assert.Contains("private Calculator mCalculator;", calculatorTest);
        }
    }
}
