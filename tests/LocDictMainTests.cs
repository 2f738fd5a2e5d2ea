/*
 * xUnit tests of LocDictMain against real dictionary files named
 * <name>LocNet2_<language>.dictionary. Each test first removes its own names so that a leftover
 * file cannot change the outcome. The tests cover adding foreign translations, saving, listing,
 * reopening, the Modified event, row and alternative editing, deletion, reference counting and
 * renaming.
 */
using System.Collections.Generic;
using System.Linq;
using Localize.Net.Dictionary;
using Xunit;

namespace Localize.Tests
{
    public class LocDictMainTests
    {
        private static string[] Seconds(LocDictStruct2.DictionaryRow row)
        {
            return row.GetSecondsRows().Select(s => s.TranslText).ToArray();
        }

        [Fact]
        public void DictionaryIsSavedListedOpenedAndRemoved()
        {
            LocDictMain main = new LocDictMain();
            main.Remove("Test", "de");
            // No file exists yet, so OpenName returns false, but the adds and the save that follow
            // still work on the empty dictionary and create the file.
            Assert.False(main.OpenName("Test", "de"));
            // The first translation of a text becomes its main one, and the next distinct one,
            // "Aufmachen", becomes a second; repeating either returns false, whatever the default
            // flag.
            Assert.True(main.AddForeignTranslate("Open", "en", "Öffnen", false, true));
            Assert.True(main.AddForeignTranslate("Open", "en", "Aufmachen", false, true));
            Assert.False(main.AddForeignTranslate("Open", "en", "Aufmachen", false, false));
            Assert.False(main.AddForeignTranslate("Open", "en", "Öffnen", false, false));
            // The lock flag is true here, and after reopening, the main translation is "Close"
            // itself while "Schließen" is stored as a second.
            Assert.True(main.AddForeignTranslate("Close", "en", "Schließen", true, false));
            Assert.True(main.SaveDictionary());
            Assert.Contains("TestLocNet2_de.dictionary", main.GetNameList("de"));

            LocDictMain opened = new LocDictMain();
            // OpenName accepts the full file name here as well as the short prefix used at the
            // start.
            Assert.True(opened.OpenName("TestLocNet2_de.dictionary", "de"));
            Assert.Equal("TestLocNet2_de.dictionary", opened.OpenedName);
            Assert.Equal("Öffnen", opened.AutoTranslate("Open", "en"));
            Assert.Equal(new[] { "Aufmachen" }, Seconds(opened.FindRow("en", "Open")));
            LocDictStruct2.DictionaryRow close = opened.FindRow("en", "Close");
            Assert.Equal("Close", close.TranslText);
            Assert.True(close.Lock);
            Assert.Equal(new[] { "Schließen" }, Seconds(close));

            opened.Remove("TestLocNet2_de.dictionary", "de");
            Assert.DoesNotContain("TestLocNet2_de.dictionary", main.GetNameList("de"));
        }

        [Fact]
        public void EditingRaisesModifiedUntilSaved()
        {
            LocDictMain main = new LocDictMain();
            main.Remove("Edit", "de");
            main.OpenName("Edit", "de");
            List<bool> modified = new List<bool>();
            main.Modified += modified.Add;

            LocDictStruct2.DictionaryRow row = main.NewDictionaryRow("en", "Open");
            main.UpdateDictionaryRow(row, "en", "Open", "Öffnen");
            main.UpdateSecondTranslates(row, new[] { "Aufmachen", "Öffne" });
            main.UpdateSecondTranslates(row, new[] { "Öffne" });
            Assert.Equal(new[] { "Öffne" }, Seconds(row));
            // Lowercase "open" makes a separate entry, because the dictionary keys compare
            // case-sensitively.
            Assert.True(main.AddForeignTranslate("open", "en", "öffnen", false, true));
            Assert.Equal("Öffnen", main.AutoTranslate("Open", "en"));
            Assert.Equal("öffnen", main.AutoTranslate("open", "en"));
            main.DeleteTranslation(row);
            Assert.Null(main.FindRow("en", "Open"));
            Assert.Null(main.AutoTranslate("Open", "en"));
            // Each of the six editing calls, from NewDictionaryRow through DeleteTranslation, is
            // expected to report true.
            Assert.Equal(new[] { true, true, true, true, true, true }, modified);

            Assert.True(main.SaveDictionary());
            // Saving reports false, which clears the modified state.
            Assert.False(modified.Last());
            main.Remove("Edit", "de");

            main.AddRef();
            main.RemoveRef();
            main.RemoveRef();
            Assert.Equal(0, main.RefCount);
        }

        [Fact]
        public void RenameMovesTheOpenedDictionary()
        {
            LocDictMain main = new LocDictMain();
            main.Remove("Ren", "de");
            main.Remove("Ren2", "de");
            main.OpenName("Ren", "de");
            main.AddForeignTranslate("Open", "en", "Öffnen", false, true);
            main.SaveDictionary();

            // Rename takes full file names; the opened name follows the rename, and the next save
            // writes to the new file.
            main.Rename("RenLocNet2_de.dictionary", "Ren2LocNet2_de.dictionary", "de");
            Assert.Equal("Ren2LocNet2_de.dictionary", main.OpenedName);
            main.AddForeignTranslate("Close", "en", "Schließen", false, true);
            main.SaveDictionary();

            List<string> names = main.GetNameList("de");
            Assert.DoesNotContain("RenLocNet2_de.dictionary", names);
            Assert.Contains("Ren2LocNet2_de.dictionary", names);
            LocDictMain renamed = new LocDictMain();
            renamed.OpenName("Ren2", "de");
            Assert.Equal("Schließen", renamed.AutoTranslate("Close", "en"));
            main.Remove("Ren2", "de");
        }
    }
}
