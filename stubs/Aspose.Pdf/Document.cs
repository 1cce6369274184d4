// Stand-in for the Aspose.Pdf library, which no registry here serves: only the members that
// Program.cs calls. PdfPig reads the PDF; Save writes the Word document as RTF text.
using System;
using System.IO;
using System.Linq;
using System.Text;
using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;

namespace Aspose.Pdf
{
	public enum SaveFormat { Doc }

	public class DocSaveOptions
	{
		public enum RecognitionMode { Textbox, Flow }
		public RecognitionMode Mode = RecognitionMode.Textbox;
		public float RelativeHorizontalProximity;
		public bool RecognizeBullets;
	}

	public class Document : IDisposable
	{
		PdfDocument Pdf;

		public Document(string filename) : this(filename, null) { }

		public Document(string filename, string password)
		{
			Pdf = PdfDocument.Open(filename, new ParsingOptions { Password = password });
		}

		public void Save(string filename, SaveFormat format)
		{
			// The format argument is ignored and default options apply, so this stub always writes
			// RTF in Textbox mode, unlike Aspose.Pdf, which saves in the format it is given.
			Save(filename, new DocSaveOptions());
		}

		public void Save(string filename, DocSaveOptions options)
		{
			bool Flow = options.Mode == DocSaveOptions.RecognitionMode.Flow;
			string Bullet = Escape("\u2022");
			StringBuilder Rtf = new StringBuilder(@"{\rtf1\ansi\deff0{\fonttbl{\f0 Times New Roman;}}");
			foreach (Page page in Pdf.GetPages())
			{
				if (page.Number > 1)
					Rtf.Append(@"\page");
				// Words on one baseline form a line; lines run from the top, words from the left.
				foreach (var line in page.GetWords().GroupBy(w => Math.Round(w.Letters[0].StartBaseLine.Y)).OrderByDescending(g => g.Key))
				{
					Word[] words = line.OrderBy(w => w.BoundingBox.Left).ToArray();
					StringBuilder Text = new StringBuilder(Escape(words[0].Text));
					for (int i = 1; i < words.Length; i++)
					{
						double gap = words[i].BoundingBox.Left - words[i - 1].BoundingBox.Right;
						Text.Append(Flow && gap > options.RelativeHorizontalProximity * words[i].Letters[0].PointSize ? @"\tab " : " ");
						Text.Append(Escape(words[i].Text));
					}
					string text = Text.ToString();
					Rtf.Append(@"\pard");
					if (!Flow)
						Rtf.AppendFormat(@"\pvpg\phpg\posx{0}\posy{1}\fs{2}", (int)(words[0].BoundingBox.Left * 20), (int)((page.Height - line.Max(w => w.BoundingBox.Top)) * 20), (int)(words[0].Letters[0].PointSize * 2));
					else if (options.RecognizeBullets && text.StartsWith(Bullet))
					{
						text = text.Substring(Bullet.Length).TrimStart();
						Rtf.Append(@"\fi-360\li360{\pntext\u8226?\tab}{\*\pn\pnlvlblt{\pntxtb\u8226?}}");
					}
					Rtf.Append(" ").Append(text).Append(@"\par").AppendLine();
				}
			}
			File.WriteAllText(filename, Rtf.Append("}").ToString());
		}

		static string Escape(string text)
		{
			StringBuilder Out = new StringBuilder();
			foreach (char c in text)
			{
				if (c == '\\' || c == '{' || c == '}')
					Out.Append('\\').Append(c);
				else if (c > 127)
					Out.Append(@"\u").Append((short)c).Append('?');
				else
					Out.Append(c);
			}
			return Out.ToString();
		}

		public void Dispose()
		{
			Pdf.Dispose();
		}
	}
}
