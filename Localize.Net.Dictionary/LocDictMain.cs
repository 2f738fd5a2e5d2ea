/*
 * Keeps one dictionary in a LocDictStruct2 DataSet: a Dictionary table looked up by original text
 * and language, with Seconds rows holding extra translations per entry. Files live in the
 * application base directory as {prefix}LocNet2_{language}.dictionary; OpenName loads one and
 * records its path in fullName, which SaveDictionary and Rename then use. Every edit method raises
 * Modified(true) and a successful save raises Modified(false). RefCount is a plain counter that
 * callers move with AddRef and RemoveRef, never going below zero.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;


namespace Localize.Net.Dictionary
{
    public class LocDictMain : ILocDictionary
    {
        public event Action<bool> Modified;
        /// <summary>
        /// Every dictionary file is looked for, listed, created, renamed and deleted in this
        /// directory.
        /// </summary>
        private string runDirectory;
        /// <summary>
        /// Path that SaveDictionary writes to; empty until OpenName runs, so a save before it fails
        /// and returns false.
        /// </summary>
        protected string fullName = "";

        private string prefix = "";
        protected string openedName = "";

        private LocDictStruct2 locDictStruct;
        public LocDictStruct2 DictStruct { get { return locDictStruct; } }

        private int refCount = 0;
        public int RefCount { get { return refCount; } }

        private bool forceView = false;
        public bool ForceView { get { return forceView; } set { forceView = value; } }

        private string language = "";
        public string Language { get { return language; } set { language = value; } }

        public string OpenedName { get { return openedName; } }

        public LocDictMain()
        {
            runDirectory = AppDomain.CurrentDomain.BaseDirectory;
            locDictStruct = new LocDictStruct2();
            locDictStruct.BeginInit();
            locDictStruct.DataSetName = "LocDictStruct2";
            // An empty culture name gives the invariant culture, so string comparisons inside the
            // tables do not depend on the machine's culture.
            locDictStruct.Locale = new System.Globalization.CultureInfo("");
            locDictStruct.Namespace = "LocDictStruct2.xsd";
            locDictStruct.EndInit();
        }

        public void AddRef()
        {
            ++refCount;
        }

        public void RemoveRef()
        {
            if (refCount > 0)
                --refCount;
        }

        /// <summary>
        /// A new entry takes translText as its main translation only when defaultTranslation is
        /// set, otherwise the original text. For an existing entry the flag is ignored: a
        /// translText differing from the main translation is stored as a second translation unless
        /// already present. Example: entry Open with main translation Öffnen; incoming Aufmachen
        /// adds a Seconds row and returns true, incoming Öffnen adds nothing and returns false.
        /// Empty origText returns false.
        /// </summary>
        public bool AddForeignTranslate(string origText, string origLang, string translText, bool lockTranslation, bool defaultTranslation)
        {
            bool result = false;
            if (origText.Length > 0)
            {
                LocDictStruct2.DictionaryRow row = locDictStruct.Dictionary.FindByOrigTextLanguage(origText, origLang);
                if (row == null)
                {
                    row = locDictStruct.Dictionary.AddDictionaryRow(lockTranslation, origLang, origText, 
                                                                    defaultTranslation ? translText : origText);
                    DoModified();
                    result = true;
                }
                else
                    defaultTranslation = false;
                if (!defaultTranslation && row.TranslText.CompareTo(translText) != 0)
                {
                    LocDictStruct2.SecondsRow secondsRow = locDictStruct.Seconds.
                                                            FindByDictionary_IdTranslText(row.Dictionary_Id, translText);
                    if (secondsRow == null)
                    {
                        locDictStruct.Seconds.AddSecondsRow(row, translText);
                        DoModified();
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns only the main translation, or null when no row matches; second translations are
        /// not consulted.
        /// </summary>
        public string AutoTranslate(string origText, string origLang)
        {
            string result = null;
            LocDictStruct2.DictionaryRow row = locDictStruct.Dictionary.FindByOrigTextLanguage(origText, origLang);
            if (row != null)
                result = row.TranslText;
            return result;
        }

        public void DeleteTranslation(LocDictStruct2.DictionaryRow row)
        {
            locDictStruct.Dictionary.RemoveDictionaryRow(row);
            DoModified();
        }

        public LocDictStruct2.DictionaryRow FindRow(string language, string origText)
        {
            return locDictStruct.Dictionary.FindByOrigTextLanguage(origText, language);
        }

        public List<string> GetNameList(string language)
        {
            List<string> result = new List<string>();
            string[] fileNames = System.IO.Directory.GetFiles(runDirectory,
                                                              string.Format("*LocNet2_{0}.dictionary", language));
            foreach (string fname in fileNames)
                result.Add(Path.GetFileName(fname));
            return result;
        }

        /// <summary>
        /// Accepts either a file name or a bare prefix: MyLocNet2_de.dictionary gives My,
        /// LocNet2_de.dictionary gives an empty string, My gives My, and null or empty gives an
        /// empty string.
        /// </summary>
        public string GetNamePrefix(string Name)
        {
            string result = "";
            if (Name != null && Name.Length > 0)
            {
                int i = Name.IndexOf("LocNet2_");
                if (i < 0)
                    result = Name;
                else
                    if (i > 0)
                        result = Name.Substring(0, i);
            }
            return result;
        }

        /// <summary>
        /// Compares against the raw prefix last passed to OpenName, so a file name and the bare
        /// prefix inside it do not match each other although both open the same file.
        /// </summary>
        public bool IsMyDictionary(string prefix, string language)
        {
            return this.language.CompareTo(language) == 0 && this.prefix.CompareTo(prefix) == 0;
        }

        public LocDictStruct2.DictionaryRow NewDictionaryRow(string language, string origText)
        {
            LocDictStruct2.DictionaryRow row = locDictStruct.Dictionary.NewDictionaryRow();
            row.Lock = false;
            row.Language = language;
            row.OrigText = origText;
            row.TranslText = "";
            locDictStruct.Dictionary.AddDictionaryRow(row);
            DoModified();
            return row;
        }

        /// <summary>
        /// Prefix, language and fullName are set even when the file is missing, so a later
        /// SaveDictionary creates it. AcceptChanges marks the loaded rows as unchanged; openedName
        /// changes only when a file was read.
        /// </summary>
        public bool OpenName(string prefix, string language)
        {
            bool result = false;
            this.prefix = prefix;
            this.language = language;
            fullName = String.Format("{0}\\{1}LocNet2_{2}.dictionary", runDirectory,
                                                                       GetNamePrefix(prefix), language);
            if (File.Exists(fullName))
            {
                result = locDictStruct.ReadXml(fullName) == XmlReadMode.IgnoreSchema;
                locDictStruct.AcceptChanges();
                openedName = Path.GetFileName(fullName);
            }
            return result;
        }

        /// <summary>
        /// Only the file is deleted; rows already loaded stay in memory.
        /// </summary>
        public void Remove(string prefix, string language)
        {
            string fullName = String.Format("{0}\\{1}LocNet2_{2}.dictionary", runDirectory, GetNamePrefix(prefix),
                                                                              language);
            if (File.Exists(fullName))
                File.Delete(fullName);
        }

        /// <summary>
        /// Moves the file and then repoints prefix, fullName and openedName to it; when the old
        /// file does not exist nothing changes.
        /// </summary>
        public void Rename(string oldPrefix, string newPrefix, string language)
        {
            string oldName = String.Format("{0}\\{1}LocNet2_{2}.dictionary", runDirectory, GetNamePrefix(oldPrefix),
                                                                             language);
            if (File.Exists(oldName))
            {
                string newFullName = String.Format("{0}\\{1}LocNet2_{2}.dictionary", runDirectory, 
                                                                   GetNamePrefix(newPrefix), language);
                File.Move(oldName, newFullName);
                prefix = newPrefix;
                fullName = newFullName;
                openedName = Path.GetFileName(newFullName);
            }
        }

        /// <summary>
        /// Writes the data without schema; on any exception false is returned and Modified is not
        /// raised, so the dictionary still counts as modified.
        /// </summary>
        public bool SaveDictionary()
        {
            try
            {
                locDictStruct.WriteXml(fullName, XmlWriteMode.IgnoreSchema);
                locDictStruct.AcceptChanges();
                if (Modified != null)
                    Modified(false);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public void UpdateDictionaryRow(LocDictStruct2.DictionaryRow row, string language, string origText,
                                                                           string translText)
        {
            row.Language = language;
            row.OrigText = origText;
            row.TranslText = translText;
            DoModified();
        }

		/// <summary>
		/// Replaces all second translations of the row with texts in the given order; an empty
		/// array clears them. Modified is raised even when nothing differs.
		/// </summary>
		public void UpdateSecondTranslates(LocDictStruct2.DictionaryRow row, string[] texts)
        {
            LocDictStruct2.SecondsRow[] oldSeconds = row.GetSecondsRows();
            foreach (LocDictStruct2.SecondsRow secondsRow in oldSeconds)
                locDictStruct.Seconds.RemoveSecondsRow(secondsRow);
            foreach (string text in texts)
                locDictStruct.Seconds.AddSecondsRow(row, text);
            DoModified();
        }

        private void DoModified()
        {
            if (Modified != null)
                Modified(true);
        }
        #region Stubs for old KbdNavigation, AxTypingTool

        public int DicCopyCrossLanguage(string OrigText, string OrigLang, string TranslText, string TranslLang, 
                                         ILocDictionary Dictionary)
        {
            return 0;
        }

        public void DicCopyToDifferent(ILocDictionary Dictionary)
        {
        }

        public string DicEventID()
        {
            return "";
        }

        public void DicFindClose()
        {
        }

        public void DicFindFirst(bool FromBegin)
        {
        }

        public int DicFindText(string AText, int Flag1, int Flag2)
        {
            return 0;
        }

        public string DicGetCompleteName(string PartName, string LangName)
        {
            return "";
        }

        public int DicTranslate(string OrigText, string OrigLang, ref string TranslText)
        {
            return 0;
        }
        #endregion
    }
}
