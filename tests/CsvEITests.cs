/*
 * xUnit tests of the CSV exchange format. They answer its file dialogs through Dialogs.Answer and
 * read results back through Dialogs.ReadAll, which joins each entry as
 * text|language|translation|lock|default. The import test checks which rows of a Windows-1252 file
 * become entries and what progress is reported. The export tests compare exact file bytes and
 * check the overwrite question, and a round trip checks quoted texts.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Localize.Net.Dictionary;
using Xunit;

namespace Localize.Tests
{
    public class CsvEITests
    {
        [Fact]
        public void ImportReadsTextLinesWithAccelerators()
        {
            string path = Path.Combine(Path.GetTempPath(), "CsvImport.csv");
            // Only the two TXT rows with a non-empty translation are expected back, with the
            // accelerator letters "O" and "f" turned into "&Open" and "Ö&ffnen"; the NUM row, the
            // ACL row and "Close" with its empty translation yield nothing.
            File.WriteAllText(path, "\"Open\",\"O\",\"Öffnen\",\"f\",TXT\n\"1\",,\"1\",,NUM\n" +
                                    "\"Ctrl+O\",,\"Strg+O\",,ACL\n\"Close\",\"C\",\"\",,TXT\n\"Save\",,\"Speichern\",,TXT\n",
                              Encoding.GetEncoding(1252));
            CsvEI csv = new CsvEI();
            List<string> progress = new List<string>();
            csv.ExiInitProgress += (name, length) => progress.Add(name + " " + length);
            csv.ExiProgress += (pos, stop) => progress.Add(pos + " " + stop);

            // The target language is passed as "de", but each entry comes back with original
            // language "en", lock False and default True.
            Assert.Equal(new[] { "&Open|en|Ö&ffnen|False|True", "Save|en|Speichern|False|True" }, Dialogs.ReadAll(csv, path, "de"));
            long size = new FileInfo(path).Length;
            Assert.Equal(path + " " + size, progress.First());
            // The first progress event gives the path and the file size; the last gives a position
            // equal to the size, with the stop flag True.
            Assert.Equal(size + " True", progress.Last());
        }

        [Fact]
        public void ExportWritesCodePagesAndAsksBeforeOverwriting()
        {
            string path = Path.Combine(Path.GetTempPath(), "CsvExport.csv");
            File.Delete(path);
            CsvEI csv = new CsvEI();
            using (Dialogs.Answer(path))
                Assert.True(csv.ExiWriteOpen());
            Assert.True(csv.ExiWriteData("Café", "en", "Öffnen", "de", false, true));
            Assert.True(csv.ExiWriteData("Yes", "en", "Да", "ru", false, false));
            // An empty translation is refused: the call returns False and adds no line.
            Assert.False(csv.ExiWriteData("No", "en", "", "de", false, true));
            Assert.True(csv.ExiWriteClose());
            // Each line is encoded by its target language, German in code page 1252 and Russian in
            // 1251, and the accelerator columns are left empty.
            byte[] expected = Encoding.GetEncoding(1252).GetBytes("\"Café\",,\"Öffnen\",,TXT" + System.Environment.NewLine)
                              .Concat(Encoding.GetEncoding(1251).GetBytes("\"Yes\",,\"Да\",,TXT" + System.Environment.NewLine)).ToArray();
            Assert.Equal(expected, File.ReadAllBytes(path));

            // The save dialog's own overwrite prompt comes first, then the question of CsvEI.
            using (Dialogs.Answer(path, "OK", "No"))
                Assert.False(csv.ExiWriteOpen());
            // After the overwrite is declined, the file bytes must be unchanged.
            Assert.Equal(expected, File.ReadAllBytes(path));
        }

        [Fact]
        public void QuotesInTextsSurviveExportAndImport()
        {
            string path = Path.Combine(Path.GetTempPath(), "CsvQuotes.csv");
            File.Delete(path);
            CsvEI csv = new CsvEI();
            using (Dialogs.Answer(path))
                Assert.True(csv.ExiWriteOpen());
            csv.ExiWriteData("Say \"hi\"", "en", "Sag \"hallo\"", "de", false, true);
            csv.ExiWriteClose();

            // Embedded quotes must come back exactly as they were written.
            Assert.Equal(new[] { "Say \"hi\"|en|Sag \"hallo\"|False|True" }, Dialogs.ReadAll(csv, path, "de"));
        }
    }
}
