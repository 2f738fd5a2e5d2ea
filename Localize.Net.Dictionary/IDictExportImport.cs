/*
 * Declares the contract shared by the CSV and older-format importers and exporters, with progress
 * callbacks: one when a source opens, giving its size, and one giving a position and a stop flag.
 */
using System.Collections.Generic;

namespace Localize.Net.Dictionary
{
	public delegate void EventInitProgress(string dictionaryName, long size);
	public delegate void EventProgress(long pos, bool stop);

    public interface IDictExportImport
    {
        //property
        string ExiName { get; }

        //event
        event EventInitProgress ExiInitProgress;
        event EventProgress ExiProgress;

        //methods
        ReadDataResult ExiReadData();
        bool ExiReadOpen(string language);
        bool ExiWriteClose();
        bool ExiWriteData(string origString, string origLang, string translString, string translLang, bool lockTranslation, bool defaultTranslation);
        bool ExiWriteOpen();
    }
}
