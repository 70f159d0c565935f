/*
 * Generates NUnit test source from C# code. GenerateTests parses each input file with Roslyn,
 * groups class declarations by namespace and nested class path so a partial class's parts merge,
 * and writes one file per group from the template through Expand. Expand drops class-variable
 * lines for a static class, repeats the test block for each method that IsProcessed accepts, then
 * fills the placeholders. When asked, it also writes a project file listing the generated files
 * and the inputs. WriteFile keeps existing files unless overwriting is on, and Report prints only
 * when console output is on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Microsoft.CodeAnalysis.CSharp.Syntax;

namespace TortaliaSoftware.NUnitTestGenerator_Library
{
    /// <summary>
    /// Writes one NUnit test file per class of the input C# files (a partial class's parts taken
    /// together), made from a template with the placeholders $Namespace$, $ClassName$,
    /// $TestClassName$ and $ClassVariable$ (whose lines a static class goes without); the lines
    /// between $BeginTest$ and $EndTest$ are repeated for each method, with $MethodName$ and
    /// $TestMethodName$.
    /// </summary>
    public sealed class TestGenerator
    {
        private const string BeginTest = "$BeginTest$";
        private const string EndTest = "$EndTest$";

        private readonly bool mWriteToConsole;
        private readonly string mFilePrefix;
        private readonly string mFileSuffix;
        private readonly string mClassVariablePrefix;
        private readonly Casing mClassVariableCasing;
        private readonly bool mGenerateProject;
        private readonly bool mProcessInternalMethods;
        private readonly bool mProcessProtectedMethods;
        private readonly bool mProcessPrivateMethods;
        private readonly bool mOverwriteFiles;

        /// <param name="runAsAddIn">false: no development environment hosts the generator, so the
        /// files are only written to the output folder.</param>
        /// <param name="writeToConsole">true: what is written or kept is reported on the console.</param>
        public TestGenerator(bool runAsAddIn, bool writeToConsole, string filePrefix, string fileSuffix,
            string classVariablePrefix, Casing classVariableCasing, bool generateProject,
            bool processInternalMethods, bool processProtectedMethods, bool processPrivateMethods, bool overwriteFiles)
        {
            mWriteToConsole = writeToConsole;
            mFilePrefix = filePrefix ?? string.Empty;
            mFileSuffix = fileSuffix ?? string.Empty;
            mClassVariablePrefix = classVariablePrefix ?? string.Empty;
            mClassVariableCasing = classVariableCasing;
            mGenerateProject = generateProject;
            mProcessInternalMethods = processInternalMethods;
            mProcessProtectedMethods = processProtectedMethods;
            mProcessPrivateMethods = processPrivateMethods;
            mOverwriteFiles = overwriteFiles;
        }

        /// <param name="hostProject">The add-in's project that would take the files; null from the
        /// console.</param>
        public void GenerateTests(List<string> inputFiles, string templatePath, string outputPath, object hostProject)
        {
            string template = File.ReadAllText(templatePath);
            List<string> testFiles = new List<string>();

            // DescendantNodes includes nested classes, so each gets its own group and file; the
            // key joins namespace and dotted class path, such as App.Math:Outer.Inner.
            var classes = inputFiles
                .SelectMany(inputFile => CSharpSyntaxTree.ParseText(File.ReadAllText(inputFile)).GetRoot().DescendantNodes().OfType<ClassDeclarationSyntax>())
                .GroupBy(classDeclaration => NameSpace(classDeclaration) + ":" + ClassName(classDeclaration));
            foreach (var parts in classes)
            {
                string testClassName = mFilePrefix + parts.First().Identifier.Text + mFileSuffix;
                string fileName = testClassName + ".cs";
                WriteFile(Path.Combine(outputPath, fileName), Expand(template, parts.ToList(), testClassName));
                // The check keeps the project's Compile list from naming one file twice when two
                // groups map to the same file name.
                if (!testFiles.Contains(fileName)) testFiles.Add(fileName);
            }

            if (mGenerateProject)
            {
                StringBuilder project = new StringBuilder();
                project.AppendLine("<Project Sdk=\"Microsoft.NET.Sdk\">");
                project.AppendLine("  <PropertyGroup>");
                project.AppendLine("    <TargetFramework>net10.0</TargetFramework>");
                // Default compile items are off, so only the files listed below are compiled.
                project.AppendLine("    <EnableDefaultCompileItems>false</EnableDefaultCompileItems>");
                project.AppendLine("  </PropertyGroup>");
                project.AppendLine("  <ItemGroup>");
                // Generated files are listed by bare name since they sit beside the project, while
                // each input file is listed by its path relative to the output folder.
                foreach (string testFile in testFiles) project.AppendLine("    <Compile Include=\"" + testFile + "\" />");
                // The code under test is compiled into the test project too.
                foreach (string inputFile in inputFiles) project.AppendLine("    <Compile Include=\"" + Path.GetRelativePath(outputPath, Path.GetFullPath(inputFile)) + "\" />");
                project.AppendLine("  </ItemGroup>");
                project.AppendLine("  <ItemGroup>");
                project.AppendLine("    <PackageReference Include=\"NUnit\" Version=\"4.0.1\" />");
                project.AppendLine("    <PackageReference Include=\"NUnit3TestAdapter\" Version=\"5.2.0\" />");
                project.AppendLine("    <PackageReference Include=\"Microsoft.NET.Test.Sdk\" Version=\"18.0.1\" />");
                project.AppendLine("  </ItemGroup>");
                project.AppendLine("</Project>");
                // A trailing separator is trimmed first, so an output path ending in Tests and a
                // separator still gives Tests.csproj rather than an empty name.
                string projectName = Path.GetFileName(outputPath.TrimEnd(Path.DirectorySeparatorChar)) + ".csproj";
                WriteFile(Path.Combine(outputPath, projectName), project.ToString());
            }
        }

        private static string ClassName(ClassDeclarationSyntax classDeclaration)
        {
            // After Reverse the outermost type comes first, so Inner nested in Outer gives
            // Outer.Inner; enclosing structs, interfaces and records count too, being type
            // declarations.
            return string.Join(".", classDeclaration.AncestorsAndSelf().OfType<TypeDeclarationSyntax>()
                .Reverse().Select(type => type.Identifier.Text));
        }

        private static string NameSpace(ClassDeclarationSyntax classDeclaration)
        {
            // Namespace blocks are joined outermost first, so namespace A holding namespace B.C
            // gives A.B.C; file-scoped namespaces count as well, and a class outside any namespace
            // gives an empty string.
            return string.Join(".", classDeclaration.Ancestors().OfType<BaseNamespaceDeclarationSyntax>()
                .Reverse().Select(declaration => declaration.Name.ToString()));
        }

        private string Expand(string template, List<ClassDeclarationSyntax> parts, string testClassName)
        {
            // The first part supplies the names; every part of the group shares them through the
            // grouping key.
            string className = ClassName(parts[0]);
            string nameSpace = NameSpace(parts[0]);
            string name = parts[0].Identifier.Text;
            // A static class cannot be the type of a variable.
            if (parts.Any(part => part.Modifiers.Any(SyntaxKind.StaticKeyword)))
                template = string.Join("\n", template.Split('\n').Where(line => !line.Contains("$ClassVariable$")));
            // Only the first letter is recased: Calculator gives calculator with Camel and
            // Calculator with Pascal; the prefix is put in front unchanged later.
            string cased = (mClassVariableCasing == Casing.Camel ? char.ToLowerInvariant(name[0]) : char.ToUpperInvariant(name[0])) + name.Substring(1);

            // The block is used only when $BeginTest$ comes before $EndTest$; otherwise the
            // markers stay in the text and no tests are added.
            int begin = template.IndexOf(BeginTest, StringComparison.Ordinal);
            int end = template.IndexOf(EndTest, StringComparison.Ordinal);
            if (begin >= 0 && end > begin)
            {
                // The block runs from the line after the $BeginTest$ line through the line before
                // $EndTest$, so the marker lines are not repeated. Example:
                // "A\n$BeginTest$\nT\n$EndTest$\nB" gives the block "T\n".
                int blockStart = template.IndexOf('\n', begin) + 1;
                int blockEnd = template.LastIndexOf('\n', end) + 1;
                string block = template.Substring(blockStart, blockEnd - blockStart);
                StringBuilder tests = new StringBuilder();
                Dictionary<string, int> seen = new Dictionary<string, int>();
                // Methods are taken from every part in order and kept when IsProcessed accepts
                // their access.
                foreach (MethodDeclarationSyntax method in parts.SelectMany(part => part.Members.OfType<MethodDeclarationSyntax>()).Where(IsProcessed))
                {
                    string methodName = method.Identifier.Text;
                    // Overloads get numbered test names: the first Add stays Add, the second
                    // becomes Add2 and the third Add3.
                    seen[methodName] = seen.TryGetValue(methodName, out int count) ? count + 1 : 1;
                    string testMethodName = seen[methodName] == 1 ? methodName : methodName + seen[methodName];
                    tests.Append(block.Replace("$MethodName$", methodName).Replace("$TestMethodName$", testMethodName));
                }

                // Everything from the start of the $BeginTest$ line through the end of the
                // $EndTest$ line is replaced by the tests; with no newline after $EndTest$ nothing
                // follows them. The example above becomes "A\nT\nB".
                int lineStart = template.LastIndexOf('\n', begin) + 1;
                int lineEnd = template.IndexOf('\n', end);
                template = template.Substring(0, lineStart) + tests + (lineEnd < 0 ? string.Empty : template.Substring(lineEnd + 1));
            }

            // A class outside any namespace is tested in namespace Tests.
            return template.Replace("$Namespace$", nameSpace.Length > 0 ? nameSpace : "Tests")
                .Replace("$TestClassName$", testClassName)
                .Replace("$ClassName$", className)
                .Replace("$ClassVariable$", mClassVariablePrefix + cased);
        }

        private bool IsProcessed(MethodDeclarationSyntax method)
        {
            SyntaxTokenList modifiers = method.Modifiers;
            // Public always counts; internal and protected count when their option is on, so
            // protected internal passes if either option is on.
            if (modifiers.Any(SyntaxKind.PublicKeyword)) return true;
            if (modifiers.Any(SyntaxKind.InternalKeyword) && mProcessInternalMethods) return true;
            if (modifiers.Any(SyntaxKind.ProtectedKeyword) && mProcessProtectedMethods) return true;
            // A method with no access modifier is private by C# default and is treated as such;
            // private protected passes when either protected or private methods are on.
            bool isPrivate = modifiers.Any(SyntaxKind.PrivateKeyword) ||
                !(modifiers.Any(SyntaxKind.InternalKeyword) || modifiers.Any(SyntaxKind.ProtectedKeyword));
            return isPrivate && mProcessPrivateMethods;
        }

        private void WriteFile(string path, string text)
        {
            // This holds for the project file as well as for test files.
            if (File.Exists(path) && !mOverwriteFiles)
            {
                Report("File exists and is kept (use -overwrite to replace it): " + path);
                return;
            }

            File.WriteAllText(path, text);
            Report("Written: " + path);
        }

        private void Report(string message)
        {
            if (mWriteToConsole) Console.WriteLine(message);
        }
    }
}
