/*
 * Reads and writes translation pairs as comma-separated text, one entry per line in five fields:
 * original text, its accelerator, translated text, its accelerator and a type. ExiReadOpen queues
 * the files picked in a dialog and takes a code page from the language. Each ExiReadData call then
 * pulls lines through OpenNextFile, which steps from file to file, and splits them with ReadText
 * until one line qualifies. ExiWriteOpen creates the writer that ExiWriteData appends to and
 * ExiWriteClose closes.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace Localize.Net.Dictionary
{
    public class CsvEI : IDictExportImport
    {
        public event EventInitProgress ExiInitProgress;
        public event EventProgress ExiProgress;
        /// <summary>
        /// ANSI code page of the language given to ExiReadOpen; every queued file is decoded with
        /// it, so ExiReadOpen must run before reading.
        /// </summary>
        private int codePage = 0;
        /// <summary>
        /// Files still waiting to be read, in dialog order; null until ExiReadOpen succeeds.
        /// </summary>
        private Queue<string> nameList = null;
        private StreamReader reader = null;
        private StreamWriter writer = null;
        private string language;

        /// <summary>
        /// Returns the next qualifying entry or null once every queued file is used up. The reader
        /// and queue persist between calls, so each call resumes after the line returned last.
        /// </summary>
        public ReadDataResult ExiReadData()
        {
            ReadDataResult result = null;
            string origText = "", translText = "";
            try
            {
                string line;
                int pos;
                while (OpenNextFile())
                {
                    // The added comma ends the last field: ReadText gives null for a field with no
                    // separator after it, so without it the type would never be read.
                    line = reader.ReadLine() + ",";
                    pos = 0;
                    origText = ReadText(line, ref pos);
                    string origAccelerator = ReadText(line, ref pos);
                    translText = ReadText(line, ref pos);
                    string translAccelerator = ReadText(line, ref pos);
                    string type = ReadText(line, ref pos);
                    // type is null when the line has fewer than five fields. Lines of type NUM or
                    // ACL, multi-char accelerators and empty translations are skipped.
                    if (type != null && type.CompareTo("NUM") != 0 && type.CompareTo("ACL") != 0 &&
                        origAccelerator.Length < 2 && translAccelerator.Length < 2 && translText.Length > 0)
                    {
                        // The accelerator is marked by inserting & before its first occurrence,
                        // e.g. text File with accelerator F becomes &File; if the character is
                        // absent the text is left unchanged.
                        if (origAccelerator.Length > 0)
                        {
                            pos = origText.IndexOf(origAccelerator);
                            if (pos >= 0)
                                origText = origText.Insert(pos, "&");
                        }
                        if (translAccelerator != "")
                        {
                            pos = translText.IndexOf(translAccelerator);
                            if (pos >= 0)
                                translText = translText.Insert(pos, "&");
                        }
                        // The original language is reported as en whatever the file holds.
                        result = new ReadDataResult(origText, "en", translText);
                        break;
                    }
                }
                // Reached with an open reader only when a line was returned; when the files run
                // out, OpenNextFile has already reported the end and set reader to null.
                if (reader != null)
                    DoProgress(reader.BaseStream.Position, false);
            }
            catch (Exception)
            {
                // On any error the current file is dropped and reading moves on to the next
                // queued file.
                if (reader != null)
                    reader.Close();
                reader = null;
                // The recursive call resumes with the next queued file because reader is now null.
                // If ExiReadOpen was never called, nameList is null, the failure lands here and
                // null is returned.
                if (nameList != null)
                    result = ExiReadData();
            }
            return result;
        }

        /// <summary>
        /// The culture's ANSI code page decides how the CSV bytes are decoded. Returns false and
        /// keeps the previous queue when the dialog is cancelled.
        /// </summary>
        public bool ExiReadOpen(string language)
        {
            bool result = false;
            this.language = language;
            System.Globalization.CultureInfo cult = System.Globalization.CultureInfo.CreateSpecificCulture(language);
            codePage = cult.TextInfo.ANSICodePage;
            System.Windows.Forms.OpenFileDialog openDialog = new System.Windows.Forms.OpenFileDialog();
            openDialog.DefaultExt = "CSV";
            openDialog.Filter = Properties.Resources.ExpImpCsvFilter;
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

        public bool ExiWriteClose()
        {
            bool result = false;
            if (writer != null)
            {
                writer.Close();
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Writes one line in the layout ExiReadData parses: quoted original, empty accelerator,
        /// quoted translation, empty accelerator and type TXT. Returns false and writes nothing
        /// without a writer or when either text is empty.
        /// </summary>
        public bool ExiWriteData(string origString, string origLang, string translString, string translLang, 
                                 bool lockTranslation, bool defaultTranslation)
        {
            bool result = false;
            if (writer != null && origString.Length > 0 && translString.Length > 0)
            {
                // Text fields are written as raw bytes in each language's own code page, so the
                // writer is flushed first to keep its buffered output in order. Quotes inside the
                // texts are doubled.
                writer.Write("\"");
                writer.Flush();
                byte[] bytes;
                System.Globalization.CultureInfo cult = System.Globalization.CultureInfo.CreateSpecificCulture(origLang);
                Encoding encoding = Encoding.GetEncoding(cult.TextInfo.ANSICodePage);
                bytes = encoding.GetBytes(origString.Replace("\"", "\"\""));
                writer.BaseStream.Write(bytes, 0, bytes.Length);
                writer.Write("\",,\"");
                writer.Flush();
                cult = System.Globalization.CultureInfo.CreateSpecificCulture(translLang);
                encoding = Encoding.GetEncoding(cult.TextInfo.ANSICodePage);
                bytes = encoding.GetBytes(translString.Replace("\"", "\"\""));
                writer.BaseStream.Write(bytes, 0, bytes.Length);
                writer.WriteLine("\",,TXT");
                result = true;
            }
            return result;
        }

        /// <summary>
        /// An existing file is replaced only if the user answers Yes, with No preselected; on
        /// cancel or No the method returns false and writer is left as it was.
        /// </summary>
        public bool ExiWriteOpen()
        {
            bool result = false;
            System.Windows.Forms.SaveFileDialog saveDialog = new System.Windows.Forms.SaveFileDialog();
            saveDialog.DefaultExt = "CSV";
            saveDialog.Filter = Properties.Resources.ExpImpCsvFilter;
            if (saveDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                bool needCreate = true;
                if (File.Exists(saveDialog.FileName))
                    needCreate = System.Windows.Forms.MessageBox.Show(Properties.Resources.Rewrite, Properties.Resources.Question, 
                                                                      System.Windows.Forms.MessageBoxButtons.YesNo,
                                                                      System.Windows.Forms.MessageBoxIcon.Question,
                                                                      System.Windows.Forms.MessageBoxDefaultButton.Button2) 
                                                                      == 
                                                                      System.Windows.Forms.DialogResult.Yes;
                if (needCreate)
                {
                    writer = new StreamWriter(saveDialog.FileName);
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Keeps the current file while characters remain; otherwise reports its full length with
        /// the stop flag, closes it and opens the next queued file. Returns false only when the
        /// current file is done and the queue is empty.
        /// </summary>
        private bool OpenNextFile()
        {
            bool result = reader != null && reader.Peek() >= 0;
            if (!result)
            {
                if (reader != null)
                {
                    DoProgress(reader.BaseStream.Length, true);
                    reader.Close();
                    reader = null;
                }
                if (nameList.Count > 0)
                {
                    string filename = nameList.Dequeue();
                    Encoding encoding = Encoding.GetEncoding(codePage);
                    reader = new StreamReader(filename, encoding);
                    DoInitProgress(filename, reader.BaseStream.Length);
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Reads one field starting at pos and leaves pos past its comma or semicolon. A field
        /// opening with a quote runs to a quote followed by a separator; an unquoted one runs to
        /// the next separator. Returns null when no separator follows.
        /// </summary>
        private string ReadText(string s, ref int pos)
        {
            int len = s.Length;
            string res = "";
            bool quoted = len > pos && s[pos] == '"';
            if (quoted)
                ++pos;
            while (pos < len)
            {
                // Inside quotes a doubled quote gives one quote, and a single quote not followed
                // by a separator is kept as a quote too; the field "a ""b""" followed by a comma
                // yields a "b".
                while (quoted && s[pos] == '"')
                {
                    ++pos;
                    if (s[pos] == '"')
                        ++pos;
                    else
                        if (s[pos] == ',' || s[pos] == ';')
                        {
                            quoted = false;
                            break;
                        }
                    res += '"';
                }
                if (!quoted && (s[pos] == ',' || s[pos] == ';'))
                    break;
                res += s[pos];
                ++pos;
            }
            if (pos >= len)
                return null;
            else
            {
                // An empty field between two separators comes back as an empty string, not null.
                if (s[pos] == ',' || s[pos] == ';')
                    ++pos;
                return res;
            }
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
                return Properties.Resources.ExpImpCsv;
            }
        }
    }
}
