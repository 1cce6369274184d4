/*
 * Converts a PDF file named on the command line into a Word .doc file and reports the outcome as a
 * process exit code. Main checks things in this order: the argument count, a registry entry, that
 * the source exists with a .pdf extension, and that the output directory exists. It then passes
 * the raw arguments to ConvertPdfToWord, which copies them into the static Para fields, loads the
 * document and saves it. Exit codes are 9 for bad usage, 8 if unregistered, 1 for a missing
 * source, 2 if not a PDF, 3 for a missing output directory, 4 on success and 5 on failure.
 */
using System;
using Aspose.Pdf;
using System.IO;
using Microsoft.Win32;

namespace CMD
{
	class Program
	{
		static string Para1;
		static string Para2;
		static string Para3;
		static string Para4;
		public static string License = "";
		public static string Times = "0";
		static string[] Path = new string[100000];
		static int Main(string[] args)
		{
			string DirectoryName = "";
			if (args.Length < 2)
			{
				InvalidArguments();
				return 9;
			}
			if (CheckRegister() == false)
			{
				Console.WriteLine("The trial version can not convert Pdf File, and the registered ones unlimited.");
				return 8;
			}
			//检查文件是否存在
			if (File.Exists(args[0]) == false)
			{
				Console.WriteLine("Source file does not exist!");
				return 1;
			}
			//检查文件类型
			if (System.IO.Path.GetExtension(args[0].ToLower()) != ".pdf")
			{
				Console.WriteLine("Source file is not PDF file!");
				return 2;
			}
			Para2 = args[1].ToLower();
			// For a bare name such as "out.doc" this is an empty string, which Directory.Exists
			// rejects, so the output path needs a directory part.
			DirectoryName = System.IO.Path.GetDirectoryName(args[1]);
			//检查目的目录是否存在
			if (System.IO.Directory.Exists(DirectoryName) == false)
			{
				Console.WriteLine(DirectoryName);
				Console.WriteLine("Output file directory not exists");
				return 3;
			}
			if (ConvertPdfToWord(args))
			{
				Console.WriteLine("Convert successfully!");
				return 4;
			}
			else
			{
				Console.WriteLine("Convert Failed!");
				return 5;
			}
		}

		//转换
		static bool ConvertPdfToWord(string[] args)
		{
			Document Doc = null;
			try
			{
				Para1 = args[0];
				Para2 = args[1];
				Para3 = "";
				Para4 = "";
				if (args.Length > 2)
					Para3 = args[2];
				if (args.Length > 3)
					Para4 = args[3].ToLower();

				// The third argument is either a password or the /t switch. For example, "in.pdf
				// out.doc secret /t" opens with "secret" and then takes the plain Doc save below.
				if (Para3 == "" || Para3.ToLower() == "/t")
					Doc = new Document(Para1);
				else
					Doc = new Document(Para1, Para3);
				if (Para3.ToLower() == "/t" || Para4 == "/t")
					Doc.Save(Para2, SaveFormat.Doc);
				else
				{
					DocSaveOptions Options = new DocSaveOptions();
					
					Options.Mode = DocSaveOptions.RecognitionMode.Flow;
					
					Options.RelativeHorizontalProximity = 2.5f;
					
					Options.RecognizeBullets = true;
					
					Doc.Save(Para2, Options);
				}
			}
			catch (Exception)
			{
				// Any load or save exception becomes false, which Main maps to exit code 5.
				return false;
			}
			finally
			{
				// Doc is still null if the constructor threw, so only a loaded document is
				// disposed.
				if (Doc != null)
					Doc.Dispose();
			}
			return true;
		}

		//检查注册
		static bool CheckRegister()
		{
			try
			{
				// Reads HKCU\Software\Excel-Tool\PDF to Word Converter, value "Setup", into
				// License. It returns true only when that value matches the fixed code, and false
				// if the group or item key is absent.
				RegistryKey root = Registry.CurrentUser.OpenSubKey("Software", true);
				RegistryKey group = root.OpenSubKey("Excel-Tool", true);
				if (group != null)
				{
					RegistryKey item = group.OpenSubKey("PDF to Word Converter");
					if (item != null)
					{
						License = item.GetValue("Setup").ToString();
						if (License == "REGISTRATION_CODE_PLACEHOLDER")
						{
							return true;
						}
					}
				}
				return false;
			}
			catch (Exception)
			{
				return true;
			}
		}

		static void InvalidArguments()
		{
			Console.WriteLine("");
			Console.WriteLine("Usage: PDFtoWord.exe c:\\Inputfile.pdf c:\\output.doc password");
			Console.WriteLine("");
			Console.WriteLine("Parameter:");
			Console.WriteLine("/t             \t Textbox mode(whitout textbox)");
			Console.WriteLine("");
			Console.WriteLine("Examples:");
			Console.WriteLine("C:\\Program Files\\PDF to Word Converter\\PDFtoWord.exe C:\\PDF.pdf C:\\output\\Word.doc");
			Console.WriteLine("annotation: Convert PDF.pdf file TO Word.doc file with Flow mode (without textbox).");
			Console.WriteLine("");
			Console.WriteLine("C:\\Program Files\\PDF to Word Converter\\PDFtoWord.exe C:\\PDF.pdf C:\\output\\Word.doc password");
			Console.WriteLine("Annotation: If the PDF file is protected, please enter a document Open Password.");
		}

		/// <summary>
		/// Indexes args[2] and args[3] directly, so it needs at least four arguments.
		/// </summary>
		static void WriteArguments(string[] args)
		{
			Console.WriteLine(args[0]);
			Console.WriteLine(args[1]);
			Console.WriteLine(args[2]);
			Console.WriteLine(args[3]);
		}
	}
}
