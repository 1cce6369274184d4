/*
 * Drives the console program through reflection and checks its exit codes, its boolean results and
 * the RTF it writes. Call hands one string array to a static non-public method of CMD.Program, as
 * a command line would. MakePdf builds a fresh two-page PDF with PdfPig, and the conversion tests
 * match fixed RTF fragments in page order.
 */
using System;
using System.IO;
using System.Reflection;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;
using Xunit;

namespace CMD.Tests
{
	// Program keeps its arguments in static fields, so every test that calls it lives in this class.
	public class ProgramTests
	{
		static readonly Type Program = Assembly.Load("PDFtoWord").GetType("CMD.Program");
		static readonly string Protected = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "protected.pdf");
		/// <summary>
		/// This is set per instance, and xunit makes a new instance for each test, so every test
		/// writes in.pdf and out.doc into its own new temp folder.
		/// </summary>
		readonly string Folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())).FullName;

		static object Call(string method, params string[] args)
		{
			// The array is wrapped in an object[] so that Invoke passes it as the single string[]
			// parameter rather than as separate arguments.
			return Program.GetMethod(method, BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, new object[] { args });
		}

		// Page one: a plain line, a bullet line and two words far apart; page two: one line.
		string MakePdf()
		{
			PdfDocumentBuilder Builder = new PdfDocumentBuilder();
			PdfDocumentBuilder.AddedFont Font = Builder.AddStandard14Font(Standard14Font.Helvetica);
			PdfPageBuilder Page = Builder.AddPage(PageSize.A4);
			Page.AddText("Plain line", 12, new PdfPoint(50, 700), Font);
			Page.AddText("\u2022 Bullet item", 12, new PdfPoint(50, 680), Font);
			Page.AddText("Left", 12, new PdfPoint(50, 660), Font);
			Page.AddText("Right", 12, new PdfPoint(300, 660), Font);
			Builder.AddPage(PageSize.A4).AddText("Second page", 12, new PdfPoint(50, 700), Font);
			// This local hides System.IO.File, which is why the next line names the class in full.
			string File = Path.Combine(Folder, "in.pdf");
			System.IO.File.WriteAllBytes(File, Builder.Build());
			return File;
		}

		[Fact]
		public void MainWithOneArgumentShowsUsage()
		{
			Assert.Equal(9, Call("Main", "in.pdf"));
		}

		[Fact]
		public void MainRefusesAnUnregisteredCopy()
		{
			string Output = Path.Combine(Folder, "out.doc");
			Assert.Equal(8, Call("Main", MakePdf(), Output));
			Assert.False(File.Exists(Output));
		}

		[Fact]
		public void FlowModeWritesParagraphsBulletsAndTabs()
		{
			string Output = Path.Combine(Folder, "out.doc");
			Assert.True((bool)Call("ConvertPdfToWord", MakePdf(), Output));
			string Rtf = File.ReadAllText(Output);
			int Plain = Rtf.IndexOf(@" Plain line\par");
			int Bullet = Rtf.IndexOf(@"\pnlvlblt{\pntxtb\u8226?}} Bullet item\par");
			int Tab = Rtf.IndexOf(@" Left\tab Right\par");
			int Second = Rtf.IndexOf(@"\page\pard Second page\par");
			// Order is checked as well as presence: the wide gap between Left and Right became a
			// tab, the bullet glyph became a list-number group, and page two follows a page break.
			Assert.True(0 < Plain && Plain < Bullet && Bullet < Tab && Tab < Second, Rtf);
			Assert.DoesNotContain(@"\posx", Rtf);
		}

		[Fact]
		public void TextboxModePlacesEachLineInAFrame()
		{
			string Output = Path.Combine(Folder, "out.doc");
			Assert.True((bool)Call("ConvertPdfToWord", MakePdf(), Output, "/t"));
			string Rtf = File.ReadAllText(Output);
			int Plain = Rtf.IndexOf(@"\pard\pvpg\phpg\posx1000\posy2667\fs24 Plain line\par");
			int Bullet = Rtf.IndexOf(@"\pard\pvpg\phpg\posx1000\posy3067\fs24 \u8226? Bullet item\par");
			int Words = Rtf.IndexOf(@"\pard\pvpg\phpg\posx1000\posy3465\fs24 Left Right\par");
			Assert.True(0 < Plain && Plain < Bullet && Bullet < Words, Rtf);
			Assert.DoesNotContain(@"\pnlvlblt", Rtf);
		}

		[Fact]
		public void ProtectedPdfNeedsItsPassword()
		{
			string Output = Path.Combine(Folder, "out.doc");
			Assert.True((bool)Call("ConvertPdfToWord", Protected, Output, "right", "/t"));
			Assert.Contains("Secret text", File.ReadAllText(Output));
			Assert.False((bool)Call("ConvertPdfToWord", Protected, Output, "wrong"));
			Assert.False((bool)Call("ConvertPdfToWord", Protected, Output));
		}

		[Fact]
		public void FileThatIsNotAPdfFails()
		{
			string Input = Path.Combine(Folder, "in.pdf");
			File.WriteAllText(Input, "not a pdf");
			// The test passes only if bad input makes the method return false; an exception would
			// reach the test wrapped by Invoke.
			Assert.False((bool)Call("ConvertPdfToWord", Input, Path.Combine(Folder, "out.doc")));
		}
	}
}
