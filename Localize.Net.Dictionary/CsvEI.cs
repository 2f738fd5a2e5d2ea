using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

namespace Localize.Net.Dictionary
{
    /// <summary>
    /// Imports and exports CSV files encoded in the ANSI code page of a language. Each line holds
    /// source text, its accelerator char, translation, its accelerator char and a type.
    /// </summary>
    public class CsvEI : IDictExportImport
    {
        public event EventInitProgress ExiInitProgress;
        public event EventProgress ExiProgress;
        private int codePage = 0;
        private Queue<string> nameList = null;
        private StreamReader reader = null;
        private StreamWriter writer = null;
        private string language;

        public ReadDataResult ExiReadData()
        {
            ReadDataResult result = null;
            string value1 = "", value2 = "";
            try
            {
                string line;
                int pos;
                while (OpenNextFile())
                {
                    // The trailing comma makes ReadText find a terminator after the last field.
                    line = reader.ReadLine() + ",";
                    pos = 0;
                    value1 = ReadText(line, ref pos);
                    string spec1 = ReadText(line, ref pos);
                    value2 = ReadText(line, ref pos);
                    string spec2 = ReadText(line, ref pos);
                    string spec3 = ReadText(line, ref pos);
                    // spec3 is null when the line has fewer than five fields. Lines of type NUM or
                    // ACL, multi-char accelerators and empty translations are skipped.
                    if (spec3 != null && spec3.CompareTo("NUM") != 0 && spec3.CompareTo("ACL") != 0 &&
                        spec1.Length < 2 && spec2.Length < 2 && value2.Length > 0)
                    {
                        if (spec1.Length > 0)
                        {
                            // The accelerator is marked by inserting "&" before its first
                            // occurrence in the text, e.g. "Open" with "O" gives "&Open".
                            pos = value1.IndexOf(spec1);
                            if (pos >= 0)
                                value1 = value1.Insert(pos, "&");
                        }
                        if (spec2 != "")
                        {
                            pos = value2.IndexOf(spec2);
                            if (pos >= 0)
                                value2 = value2.Insert(pos, "&");
                        }
                        // Source language is always reported as "en", whatever the file holds.
                        result = new ReadDataResult(value1, "en", value2);
                        break;
                    }
                }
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
                if (nameList != null)
                    result = ExiReadData();
            }
            return result;
        }

        public bool ExiReadOpen(string language)
        {
            bool result = false;
            this.language = language;
            System.Globalization.CultureInfo cult = System.Globalization.CultureInfo.CreateSpecificCulture(language);
            // Every file read in this session is decoded with this language's ANSI code page.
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
                byte[] address;
                System.Globalization.CultureInfo cult = System.Globalization.CultureInfo.CreateSpecificCulture(origLang);
                System.Text.Encoding code = Encoding.GetEncoding(cult.TextInfo.ANSICodePage);
                address = code.GetBytes(origString.Replace("\"", "\"\""));
                writer.BaseStream.Write(address, 0, address.Length);
                writer.Write("\",,\"");
                writer.Flush();
                cult = System.Globalization.CultureInfo.CreateSpecificCulture(translLang);
                code = Encoding.GetEncoding(cult.TextInfo.ANSICodePage);
                address = code.GetBytes(translString.Replace("\"", "\"\""));
                writer.BaseStream.Write(address, 0, address.Length);
                // Output has empty accelerator fields and type TXT.
                writer.WriteLine("\",,TXT");
                result = true;
            }
            return result;
        }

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

        private bool OpenNextFile()
        {
            // Stays on the current file while it has unread characters.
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
                    string filename = nameList.Dequeue().ToString();
                    Encoding code = Encoding.GetEncoding(codePage);
                    reader = new StreamReader(filename, code);
                    DoInitProgress(filename, reader.BaseStream.Length);
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// Reads one comma- or semicolon-separated field from pos, leaving pos after the separator.
        /// Returns null when no separator ends the field.
        /// </summary>
        private string ReadText(string s, ref int pos)
        {
            int len = s.Length;
            string res = "";
            bool quated = len > pos && s[pos] == '"';
            if (quated)
                ++pos;
            while (pos < len)
            {
                // Inside quotes, a doubled quote stands for a literal quote; a quote followed by a
                // separator closes the field.
                while (quated && s[pos] == '"')
                {
                    ++pos;
                    if (s[pos] == '"')
                        ++pos;
                    else
                        if (s[pos] == ',' || s[pos] == ';')
                        {
                            quated = false;
                            break;
                        }
                    res += '"';
                }
                if (!quated && (s[pos] == ',' || s[pos] == ';'))
                    break;
                res += s[pos];
                ++pos;
            }
            if (pos >= len)
                return null;
            else
            {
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
