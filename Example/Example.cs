/*
 * Command-line tool that copies entries between the working dictionary, opened by prefix and
 * language, and one of two exchange formats picked by the fourth argument. An import reads records
 * until ExiReadData returns null, adds each through AddForeignTranslate, and then saves the
 * dictionary. An export walks every Dictionary row, writing its main translation as the default
 * and each Seconds child as a non-default entry, and then closes the writer. The exit code is 1
 * for a wrong argument count or a failed open, save or close, and 0 otherwise.
 */
using System;
using Localize.Net.Dictionary;

namespace Example
{
    /// <summary>
    /// Does the part of the program's user interface: joins the working dictionary
    /// "&lt;prefix&gt;LocNet2_&lt;language&gt;.dictionary" in this program's folder to an import or export
    /// format. Example &lt;prefix&gt; &lt;language&gt; import|export csv|old
    /// </summary>
    public class Example
    {
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length != 4)
            {
                Console.WriteLine(@"Example <prefix> <language> import|export csv|old");
                return 1;
            }
            string language = args[1];
            LocDictMain dictionary = new LocDictMain();
            dictionary.OpenName(args[0], language);
            // Any fourth argument other than "csv" selects the old-format class, so "old" is never
            // compared literally.
            IDictExportImport exi = args[3] == "csv" ? (IDictExportImport)new CsvEI() : new LocalizeNet1_EI();
            Console.WriteLine(exi.ExiName);
            // Any third argument other than "import" falls through to export.
            if (args[2] == "import")
            {
                if (!exi.ExiReadOpen(language))
                    return 1;
                ReadDataResult data;
                while ((data = exi.ExiReadData()) != null)
                {
                    bool added = dictionary.AddForeignTranslate(data.OrigString, data.OrigLang, data.TranslString,
                                                                data.Lock, data.Default);
                    Console.WriteLine("{0} ({1}) = {2}: {3}", data.OrigString, data.OrigLang, data.TranslString,
                                      added ? "added" : "already there");
                }
                return dictionary.SaveDictionary() ? 0 : 1;
            }
            if (!exi.ExiWriteOpen())
                return 1;
            foreach (LocDictStruct2.DictionaryRow row in dictionary.DictStruct.Dictionary.Rows)
            {
                // The row's Language is passed as the original text's language, and the
                // command-line language is passed as the target.
                exi.ExiWriteData(row.OrigText, row.Language, row.TranslText, language, row.Lock, true);
                foreach (LocDictStruct2.SecondsRow second in row.GetSecondsRows())
                    exi.ExiWriteData(row.OrigText, row.Language, second.TranslText, language, row.Lock, false);
            }
            return exi.ExiWriteClose() ? 0 : 1;
        }
    }
}
