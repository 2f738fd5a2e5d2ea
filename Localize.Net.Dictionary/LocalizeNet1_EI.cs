/*
 * Imports and exports dictionaries in an older format held in LocDictStruct, whose Dictionary rows
 * carry OrigText, Language, Lock and Default plus child Translates rows with TranslText and Check.
 * Reading loads queued files one at a time into the shared DataSet via OpenNextFile, and each
 * ExiReadData call returns one entry, remembering its place in readIndex and translIndex. Writing
 * gathers rows in memory through ExiWriteData and writes them only in ExiWriteClose, to the file
 * chosen by ExiWriteOpen, which must therefore run first.
 */
using System;
using System.Collections.Generic;

namespace Localize.Net.Dictionary
{
    public class LocalizeNet1_EI : IDictExportImport
    {
        public event EventInitProgress ExiInitProgress;
        public event EventProgress ExiProgress;
        /// <summary>
        /// Queue of files to import; for export it holds the single target from ExiWriteOpen until
        /// ExiWriteClose takes it.
        /// </summary>
        private Queue<string> nameList = null;
        private LocDictStruct locDictStruct;
        /// <summary>
        /// Dictionary row being read in the loaded file; also the progress position, counted in
        /// rows.
        /// </summary>
        private int readIndex = 0;
        /// <summary>
        /// -1 means the current row's main entry is still due; 0 or more is the next Translates row
        /// to examine.
        /// </summary>
        private int translIndex = -1;
        private string language;

        public LocalizeNet1_EI()
        {
            locDictStruct = new LocDictStruct();
            locDictStruct.BeginInit();
            locDictStruct.DataSetName = "LocDictStruct";
            locDictStruct.Locale = new System.Globalization.CultureInfo("");
            locDictStruct.Namespace = "LocDictStruct.xsd";
            locDictStruct.EndInit();
        }

        /// <summary>
        /// Each row first yields its main entry flagged true, then one entry per unchecked
        /// translation flagged false. Example: row Open with Translates A checked and B unchecked
        /// gives Open/A on one call, Open/B on the next, and the call after moves on to the next
        /// row. Returns null when all files are used up.
        /// </summary>
        public ReadDataResult ExiReadData()
        {
            ReadDataResult readDataResult = null;
            try
            {
                while (OpenNextFile())
                {
                    while (readIndex < locDictStruct.Dictionary.Count && readDataResult == null)
                    {
                        LocDictStruct.DictionaryRow row = locDictStruct.Dictionary[readIndex];
                        LocDictStruct.TranslatesRow[] translates = row.GetTranslatesRows();
                        if (translIndex == -1)
                        {
                            // A Default row returns its original text as the translation;
                            // otherwise the last checked translation wins if several are checked.
                            if (row.Default)
                                readDataResult = new ReadDataResult(row.OrigText, row.Language, 
                                                                    row.OrigText, row.Lock, true);
                            else
                            {
                                foreach (LocDictStruct.TranslatesRow tr in translates)
                                    if (tr.Check)
                                        readDataResult = new ReadDataResult(row.OrigText, row.Language, 
                                                                            tr.TranslText, row.Lock, true);
                            }
                            // Set even when nothing was produced, so a row with neither Default
                            // nor a checked translation goes straight to its unchecked ones on the
                            // next pass.
                            translIndex = 0;
                            break;
                        }
                        while (translIndex <= translates.Length)
                        {
                            if (translIndex == translates.Length)
                            {
                                translIndex = -1;
                                ++readIndex;
                                break;
                            }
                            // Checked translations were already given as the main entry, so they
                            // are skipped here.
                            if (translates[translIndex].Check)
                                ++translIndex;
                            else
                            {
                                readDataResult = new ReadDataResult(row.OrigText, row.Language, 
                                                                    translates[translIndex].TranslText, 
                                                                    row.Lock, false);
                                ++translIndex;
                                break;
                            }
                        }
                    }
                    DoProgress(readIndex, false);
                    if (readDataResult != null)
                        break;
                }
            }
            catch (Exception)
            {
                // Any read or parse failure drops the loaded data and reading moves on to the next
                // queued file.
                locDictStruct.Clear();
                translIndex = -1;
                if (nameList != null)
                    readDataResult = ExiReadData();
            }
            return readDataResult;
        }

        public bool ExiReadOpen(string language)
        {
            bool result = false;
            this.language = language;
            System.Windows.Forms.OpenFileDialog openDialog = new System.Windows.Forms.OpenFileDialog();
            openDialog.DefaultExt = "dictionary";
            openDialog.Filter = String.Format(Properties.Resources.ExpImpLLNet1Filter, language);
            openDialog.Multiselect = true;
            if (openDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                nameList = new Queue<string>();
                foreach (string dname in openDialog.FileNames)
                    nameList.Enqueue(dname);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Writes everything gathered since ExiWriteOpen to its chosen file without schema, then
        /// empties the DataSet.
        /// </summary>
        public bool ExiWriteClose()
        {
            bool result = true;
            locDictStruct.WriteXml(nameList.Dequeue(), System.Data.XmlWriteMode.IgnoreSchema);
            locDictStruct.Clear();
            return result;
        }

        /// <summary>
        /// Rows are merged by original text and language; Lock is taken only when the row is first
        /// created. Default is set only when defaultTranslation is given and the translation equals
        /// the original, in which case no Translates row is added; a differing translation is added
        /// as a Translates row carrying defaultTranslation.
        /// </summary>
        public bool ExiWriteData(string origString, string origLang, string translString, string translLang, bool lockTranslation, bool defaultTranslation)
        {
            bool result = false;
            if (origString.Length > 0 && translString.Length > 0)
            {
                LocDictStruct.DictionaryRow row = locDictStruct.Dictionary.FindByOrigTextLanguage(origString, origLang);
                if (row == null)
                {
                    row = locDictStruct.Dictionary.NewDictionaryRow();
                    row.Lock = lockTranslation;
                    row.Language = origLang;
                    row.OrigText = origString;
                    row.Default = defaultTranslation && (origString.CompareTo(translString) == 0);
                    locDictStruct.Dictionary.AddDictionaryRow(row);
                }
                if (origString.CompareTo(translString) != 0)
                    locDictStruct.Translates.AddTranslatesRow(defaultTranslation, translString, row);
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Nothing is written here; only the chosen name is queued. An existing file is replaced
        /// only after a Yes answer, with No preselected.
        /// </summary>
        public bool ExiWriteOpen()
        {
            bool result = false;
            System.Windows.Forms.SaveFileDialog saveDialog = new System.Windows.Forms.SaveFileDialog();
            saveDialog.DefaultExt = "dictionary";
            saveDialog.Filter = String.Format(Properties.Resources.ExpImpLLNet1Filter, language);
            if (saveDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                bool needCreate = true;
                if (System.IO.File.Exists(saveDialog.FileName))
                    needCreate = System.Windows.Forms.MessageBox.Show(Properties.Resources.Rewrite, Properties.Resources.Question, 
                                                                      System.Windows.Forms.MessageBoxButtons.YesNo,
                                                                      System.Windows.Forms.MessageBoxIcon.Question,
                                                                      System.Windows.Forms.MessageBoxDefaultButton.Button2) 
                                                                      ==
                                                                      System.Windows.Forms.DialogResult.Yes;
                if (needCreate)
                {
                    nameList = new Queue<string>();
                    nameList.Enqueue(saveDialog.FileName);
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Keeps the loaded data while rows remain at or after readIndex; otherwise resets
        /// readIndex, clears the data and reads the next queued file, reporting its row count. An
        /// empty file passes here but is skipped on the next call.
        /// </summary>
        private bool OpenNextFile()
        {
            bool result = locDictStruct.Dictionary.Count > readIndex;
            if (!result)
            {
                readIndex = 0;
                locDictStruct.Clear();
                if (nameList.Count > 0)
                {
                    string filename = nameList.Dequeue();
                    locDictStruct.ReadXml(filename, System.Data.XmlReadMode.IgnoreSchema);
                    DoInitProgress(filename, locDictStruct.Dictionary.Count);
                    result = true;
                }
            }
            return result;
        }

        private void DoInitProgress(string dictionaryName, long size)
        {
            if (ExiInitProgress != null)
                ExiInitProgress(dictionaryName, size);
        }

        private void DoProgress(long pos, bool stop)
        {
            if (ExiProgress != null)
                ExiProgress(pos, stop);
        }

        public string ExiName
        {
            get
            {
                return Properties.Resources.ExpImpLLNet1;
            }
        }
    }
}
