/*
 * Declares the operations on a single-language dictionary: opening, saving, renaming and removing
 * its file, finding and editing LocDictStruct2 rows and their second translations, and a Modified
 * event raised with true on edits and false after a save.
 */
using System;
using System.Collections.Generic;

namespace Localize.Net.Dictionary
{
    public interface ILocDictionary
    {
        //Properties
        event Action<bool> Modified;
        string Language { get; set; }
        bool ForceView { get; set; }
        Dictionary.LocDictStruct2 DictStruct { get; }
        string OpenedName { get; }
        int RefCount { get; }

        //Methods
        void AddRef();
        void RemoveRef();
        string AutoTranslate(string origText, string origLang);
        void DeleteTranslation(LocDictStruct2.DictionaryRow row);
        Dictionary.LocDictStruct2.DictionaryRow FindRow(string language, string origText);
        List<string> GetNameList(string language);
        string GetNamePrefix(string Name);
        bool IsMyDictionary(string prefix, string language);
        Dictionary.LocDictStruct2.DictionaryRow NewDictionaryRow(string language, string origText);
        /// <summary>
        /// prefix and language together select the file; the result says whether it was found and
        /// loaded.
        /// </summary>
        bool OpenName(string prefix, string language);
        void Remove(string prefix, string language);
        void Rename(string oldPrefix, string newPrefix, string language);
        bool SaveDictionary();
        void UpdateDictionaryRow(LocDictStruct2.DictionaryRow row, string language, string origText,
                                                            string translText);
        void UpdateSecondTranslates(LocDictStruct2.DictionaryRow row, string[] texts);
        /// <summary>
        /// Merges an entry from an imported source; returns true only if a row or a second
        /// translation was added.
        /// </summary>
        bool AddForeignTranslate(string origText, string origLang, string translText, bool lockTranslation,
                                                                   bool defaultTranslation);

        #region Stubs for old KbdNavigation, AxTypingTool
        /// <summary>
        /// In LocDictMain each member of this region does nothing and returns 0, an empty string or
        /// nothing.
        /// </summary>
        int DicCopyCrossLanguage(string OrigText, string OrigLang, string TranslText, string TranslLang,
                                 ILocDictionary Dictionary);
        void DicCopyToDifferent(ILocDictionary Dictionary);
        string DicEventID();
        void DicFindClose();
        void DicFindFirst(bool FromBegin);
        int DicFindText(string AText, int Flag1, int Flag2);
        string DicGetCompleteName(string PartName, string LangName);
        int DicTranslate(string OrigText, string OrigLang, ref string TranslText);
        #endregion
    }
}
