/*
 * xUnit tests of the old-format exchange class. Export saves a locked entry and three translations
 * of one text through an answered save dialog, and the reads check what comes back.
 */
using System.IO;
using Localize.Net.Dictionary;
using Xunit;

namespace Localize.Tests
{
    public class LocalizeNet1Tests
    {
        private static string Export(string name)
        {
            string path = Path.Combine(Path.GetTempPath(), name);
            File.Delete(path);
            LocalizeNet1_EI exi = new LocalizeNet1_EI();
            using (Dialogs.Answer(path))
                Assert.True(exi.ExiWriteOpen());
            exi.ExiWriteData("OK", "en", "OK", "de", true, true);
            exi.ExiWriteData("Open", "en", "Aufmachen", "de", false, false);
            exi.ExiWriteData("Open", "en", "Öffnen", "de", false, true);
            exi.ExiWriteData("Open", "en", "Öffne", "de", false, false);
            Assert.True(exi.ExiWriteClose());
            return path;
        }

        [Fact]
        public void ExportThenImportKeepsTranslationsLockAndDefault()
        {
            string path = Export("Old.dictionary");

            // The default translation comes first on import, ahead of "Aufmachen", which was
            // written before it; the non-default ones keep their written order.
            Assert.Equal(new[] { "OK|en|OK|True|True", "Open|en|Öffnen|False|True", "Open|en|Aufmachen|False|False",
                                 "Open|en|Öffne|False|False" },
                         Dialogs.ReadAll(new LocalizeNet1_EI(), path, "de"));
        }

        [Fact]
        public void BrokenFileDoesNotCostTheNextFileItsMainTranslation()
        {
            string path = Export("OldAfterBroken.dictionary");
            string broken = Path.Combine(Path.GetTempPath(), "Broken.dictionary");
            // This is truncated XML: reading it yields no entries, and the same instance must
            // still return the next file's entries starting with its main translation.
            File.WriteAllText(broken, "<LocDictStruct><Dictionary>");
            LocalizeNet1_EI exi = new LocalizeNet1_EI();

            Assert.Empty(Dialogs.ReadAll(exi, broken, "de"));
            Assert.Equal("OK|en|OK|True|True", Dialogs.ReadAll(exi, path, "de")[0]);
        }
    }
}
