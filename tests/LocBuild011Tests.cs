/*
 * Integration tests that run LocBuild011.exe under mono as a separate process and judge it by its
 * console output and by the library it writes. Project recreates a temporary folder holding a
 * project.txt: seven header lines, followed by the full paths of the listed resx files. Resx then
 * writes each of those files with one string. The passing case loads the built library and checks
 * its culture, resource names, strings and version fields. The failure cases check the printed
 * text and that no library was written.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using Xunit;

namespace Localize.Tests
{
    public class LocBuild011Tests
    {
        private static string Run(params string[] arguments)
        {
            // Process.Start looks "mono" up on the search path and throws if it cannot find it.
            ProcessStartInfo start = new ProcessStartInfo("mono");
            // Each argument is wrapped in quotes so that paths containing spaces stay one
            // argument; with no arguments, only the program path is passed, which is the case the
            // help test needs.
            start.Arguments = string.Join(" ", new[] { Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LocBuild011.exe") }
                                                   .Concat(arguments).Select(a => "\"" + a + "\""));
            start.UseShellExecute = false;
            start.RedirectStandardInput = true;
            start.RedirectStandardOutput = true;
            using (Process process = Process.Start(start))
            {
                // Standard input is closed at once, so any line the tool tries to read meets end
                // of input instead of waiting at the console.
                process.StandardInput.Close();
                // The output is read to the end before WaitForExit, because a full output pipe
                // would otherwise block the child while the test waits for it to exit.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        private static string Project(string folder, params string[] resxLines)
        {
            string directory = Path.Combine(Path.GetTempPath(), folder);
            // The folder is deleted first so that a library left by an earlier run cannot satisfy,
            // or break, the checks that no library was written.
            if (Directory.Exists(directory))
                Directory.Delete(directory, true);
            Directory.CreateDirectory(directory);
            string project = Path.Combine(directory, "project.txt");
            // The header must be in this order, and each resx line is a full path inside the same
            // folder.
            File.WriteAllLines(project, new[] { "Project Name=App.Loc", "Language=de", "Product=App", "Product Version=1.2.3.4",
                                                "Company=Company", "Copyright=Copyright 2026", "Trademark=Trademark" }
                                        .Concat(resxLines.Select(r => Path.Combine(directory, r))));
            return project;
        }

        private static void Resx(string project, string name, string key, string value)
        {
            // ResXResourceWriter writes the file when it is disposed, so the using block is what
            // puts the resx on disk.
            using (ResXResourceWriter writer = new ResXResourceWriter(Path.Combine(Path.GetDirectoryName(project), name)))
                writer.AddResource(key, value);
        }

        [Fact]
        public void BuildsSatelliteLibraryFromProject()
        {
            string project = Project("LocBuildGood", "Form1.de.resx", "Form2.de.resx");
            Resx(project, "Form1.de.resx", "button1.Text", "Öffnen");
            Resx(project, "Form2.de.resx", "label1.Text", "Name");

            string output = Run(project);
            string library = Path.Combine(Path.GetDirectoryName(project), "App.Loc.dll");
            // The tool's output is passed as the failure message, so a missing library shows why.
            Assert.True(File.Exists(library), output);
            // Loading from bytes leaves the file unlocked, so the next run can delete the folder.
            Assembly assembly = Assembly.Load(File.ReadAllBytes(library));
            Assert.Equal("de", assembly.GetName().CultureInfo.Name);
            // Resource names are the resx file names with .resources in place of .resx; they are
            // sorted so that build order does not matter.
            Assert.Equal(new[] { "Form1.de.resources", "Form2.de.resources" }, assembly.GetManifestResourceNames().OrderBy(n => n));
            using (ResourceSet resources = new ResourceSet(assembly.GetManifestResourceStream("Form1.de.resources")))
                Assert.Equal("Öffnen", resources.GetString("button1.Text"));
            using (ResourceSet resources = new ResourceSet(assembly.GetManifestResourceStream("Form2.de.resources")))
                Assert.Equal("Name", resources.GetString("label1.Text"));
            FileVersionInfo version = FileVersionInfo.GetVersionInfo(library);
            Assert.Equal(new[] { "App", "1.2.3.4", "Company", "Copyright 2026", "Trademark" },
                         new[] { version.ProductName, version.ProductVersion, version.CompanyName, version.LegalCopyright,
                                 version.LegalTrademarks });
        }

        [Fact]
        public void MissingResxPrintsErrorAndWritesNoLibrary()
        {
            string project = Project("LocBuildMissing", "Form1.de.resx", "Missing.de.resx");
            Resx(project, "Form1.de.resx", "button1.Text", "Öffnen");

            string output = Run(project);
            Assert.Contains("Missing.de.resx", output);
            Assert.DoesNotContain("Compiled project", output);
            Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(project), "App.Loc.dll")));
        }

        [Fact]
        public void ShortHeaderPrintsWhatIsMissingAndWritesNoLibrary()
        {
            string project = Project("LocBuildShort");
            // Keeping three lines leaves Project Name, Language and Product, so Product Version is
            // the first header missing.
            File.WriteAllLines(project, File.ReadAllLines(project).Take(3));

            string output = Run(project);
            Assert.Contains("Product Version expected", output);
            Assert.Contains("Press enter to finish", output);
            Assert.False(File.Exists(Path.Combine(Path.GetDirectoryName(project), "App.Loc.dll")));
        }

        [Fact]
        public void NoArgumentPrintsHelp()
        {
            // With no argument, the tool is expected to print a description of the project file's
            // layout.
            Assert.Contains("Structure of project.txt:", Run());
        }
    }
}
