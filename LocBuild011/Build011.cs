/*
 * Reads a project text file whose first seven lines are fixed key=value headers and whose
 * remaining lines are paths to .resx files, then builds a resource assembly for the culture it
 * names. Each header is checked for its exact prefix in a fixed order, and a missing or misordered
 * header prints a message and jumps to the exit prompt. Every resx entry is copied into a public
 * resource of a single dynamic module. The assembly is saved, with version info, beside the
 * project file only if every resx file was read without error.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.Reflection;
using System.Reflection.Emit;
using System.Globalization;
using System.Resources;
using System.Collections;

namespace LocBuild011 {

	public class Build011 {

		/// <summary>
		/// The main entry point for the application.
		/// </summary>
		[STAThread]
		static void Main(string[] args) {

			Console.WriteLine(@"Localizator assembly builder for .NET 1.1");
			if (args.Length > 0)
			{
				if (File.Exists(args[0]))
				{
					using(StreamReader sr = File.OpenText(args[0]))
					{
						string projectName = sr.ReadLine();
						if (projectName == null || projectName.IndexOf(@"Project Name=") != 0 ) { Console.WriteLine(@"Project Name expected"); goto finish; }
						// Keeps everything after the first '=', so "Project Name=Foo.Bar" becomes
						// "Foo.Bar", and a value may itself contain '='.
						projectName = projectName.Remove(0, projectName.IndexOf('=')+1);

						string language = sr.ReadLine();
						if (language == null || language.IndexOf(@"Language=") != 0 ) { Console.WriteLine(@"Language expected"); goto finish; }
						language = language.Remove(0, language.IndexOf('=')+1);

						string product = sr.ReadLine();
						if (product == null || product.IndexOf(@"Product=") != 0 ) { Console.WriteLine(@"Product expected"); goto finish; }
						product = product.Remove(0, product.IndexOf('=')+1);

						string productVersion = sr.ReadLine();
						if (productVersion == null || productVersion.IndexOf(@"Product Version=") != 0 ) { Console.WriteLine(@"Product Version expected"); goto finish; }
						productVersion = productVersion.Remove(0, productVersion.IndexOf('=')+1);

						string company = sr.ReadLine();
						if (company == null || company.IndexOf(@"Company=") != 0 ) { Console.WriteLine(@"Company expected"); goto finish; }
						company = company.Remove(0, company.IndexOf('=')+1);

						string copyright = sr.ReadLine();
						if (copyright == null || copyright.IndexOf(@"Copyright=") != 0 ) { Console.WriteLine(@"Copyright expected"); goto finish; }
						copyright = copyright.Remove(0, copyright.IndexOf('=')+1);

						string trademark = sr.ReadLine();
						if (trademark == null || trademark.IndexOf(@"Trademark=") != 0 ) { Console.WriteLine(@"Trademark expected"); goto finish; }
						trademark = trademark.Remove(0, trademark.IndexOf('=')+1);

						AppDomain appDomain = Thread.GetDomain();
						AssemblyName assemblyName = new AssemblyName(); 
						assemblyName.Name = projectName;
						// The Language value must be a culture name that CultureInfo accepts, such
						// as "de-DE"; otherwise the constructor throws, and nothing here catches
						// it.
						assemblyName.CultureInfo = new CultureInfo(language);
						// The third argument makes the project file's own folder the directory the
						// assembly is saved to.
						AssemblyBuilder asmBuilder = appDomain.DefineDynamicAssembly(assemblyName, AssemblyBuilderAccess.RunAndSave, Path.GetDirectoryName(args[0]));
						// The assembly name was already set without the suffix; from here the
						// module file name and the saved file name both carry ".dll".
						projectName = projectName + ".dll";
						ModuleBuilder modBuilder = asmBuilder.DefineDynamicModule(projectName, projectName, false);
						bool bCompile = true;
						if (modBuilder != null)
						{
							string resxLine;
							while ((resxLine = sr.ReadLine()) != null)
							{
								try
								{
									IResourceReader rr = new ResXResourceReader(resxLine);
									// The resource name is the resx file name with its extension
									// swapped, so "Form1.de.resx" becomes "Form1.de.resources".
									string resourceName = Path.ChangeExtension(Path.GetFileName(resxLine), @".resources");
									IResourceWriter rw = modBuilder.DefineResource(resourceName, @"Description", ResourceAttributes.Public);
									IDictionaryEnumerator rEnumerator = rr.GetEnumerator();
									while (rEnumerator.MoveNext()) rw.AddResource((string)rEnumerator.Key, rEnumerator.Value);
									rr.Close();
									Console.WriteLine(@"Added assembly: " + resxLine);
								}
								catch (Exception exception)
								{
									Console.WriteLine(exception.Message);
									// Any failure on one resx line, such as a missing or malformed
									// file, stops reading further lines and blocks the save, so no
									// partial assembly is written.
									bCompile = false; 
									break;
								}
							}
						}

						if (bCompile)
						{
							// The version resource is defined before Save so that it is written
							// into the saved file.
							asmBuilder.DefineVersionInfoResource(product, productVersion, company, copyright, trademark);

							asmBuilder.Save(projectName);
							Console.WriteLine(@"Compiled project: " + projectName);
						}
					}
				}
			}
			else
			{
				Console.WriteLine(@"Help:");
				Console.WriteLine(@"LocBuild011.exe [path]\project.txt");
				Console.WriteLine(@"Structure of project.txt:");
				Console.WriteLine(@"Project Name=[...]");
				Console.WriteLine(@"Language=[...]");
				Console.WriteLine(@"Product=[...]");
				Console.WriteLine(@"Product Version=[...]");
				Console.WriteLine(@"Company=[...]");
				Console.WriteLine(@"Copyright=[...]");
				Console.WriteLine(@"Trademark=[...]");
				Console.WriteLine(@"list of resx files");
			}
			// Reached after success, after a header error or after a missing project file, so the
			// console stays open until Enter is pressed.
			finish:
			Console.WriteLine(@"");
			Console.WriteLine(@"Press enter to finish");
			Console.ReadLine();
		}
	}
}
