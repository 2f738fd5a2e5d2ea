/*
 * Typed in-memory schema of the older dictionary format, built on an ADO.NET DataSet. The
 * constructor creates the Dictionary and Translates tables and links them through a hidden
 * auto-increment Dictionary_Id under a nested relation. Because of that relation, DataSet XML
 * places each entry's Translates elements inside its Dictionary element. Both tables override
 * their row factories, so NewRow, Rows and GetChildRows hand back the typed row classes, whose
 * properties cast column values directly. Dictionary rows are keyed by original text plus
 * language, so adding a second row with the same pair throws ConstraintException.
 */
using System;
using System.Data;

namespace Localize.Net.Dictionary
{
    /// <summary>
    /// Typed DataSet of the older dictionary format: Dictionary rows, each with its translations as
    /// nested Translates rows, the chosen one checked. Texts compare case-sensitively.
    /// </summary>
    public class LocDictStruct : DataSet
    {
        private DictionaryDataTable tableDictionary;
        private TranslatesDataTable tableTranslates;

        public LocDictStruct()
        {
            // This is set before the tables are added so that each table takes the DataSet's
            // setting, which makes "Open" and "open" distinct primary-key values.
            CaseSensitive = true;
            tableDictionary = new DictionaryDataTable();
            tableTranslates = new TranslatesDataTable();
            Tables.Add(tableDictionary);
            Tables.Add(tableTranslates);
            // Relations.Add also creates a unique constraint on the parent id and a foreign-key
            // constraint on the child, so a Translates row whose id has no Dictionary row cannot
            // be added.
            DataRelation relation = new DataRelation("Dictionary_Translates", tableDictionary.Columns["Dictionary_Id"],
                                                     tableTranslates.Columns["Dictionary_Id"]);
            // The ids are hidden from XML, so in the file the nesting alone ties each translation
            // to its entry.
            relation.Nested = true;
            Relations.Add(relation);
        }

        public DictionaryDataTable Dictionary { get { return tableDictionary; } }
        public TranslatesDataTable Translates { get { return tableTranslates; } }

        public class DictionaryDataTable : DataTable
        {
            internal DictionaryDataTable() : base("Dictionary")
            {
                DataColumn id = Columns.Add("Dictionary_Id", typeof(int));
                // NewRow assigns the id, which starts at 0 and steps by 1, so the first three rows
                // get 0, 1 and 2.
                id.AutoIncrement = true;
                id.ColumnMapping = MappingType.Hidden;
                Columns.Add("Lock", typeof(bool));
                Columns.Add("Language", typeof(string));
                Columns.Add("OrigText", typeof(string));
                Columns.Add("Default", typeof(bool));
                // Making these columns the key also disallows nulls in them; Find takes its values
                // in this order, text first and then language.
                PrimaryKey = new DataColumn[] { Columns["OrigText"], Columns["Language"] };
            }

            public int Count { get { return Rows.Count; } }
            public DictionaryRow this[int index] { get { return (DictionaryRow)Rows[index]; } }

            public DictionaryRow FindByOrigTextLanguage(string OrigText, string Language)
            {
                // Rows.Find returns null when no row matches, and the cast passes that null
                // through.
                return (DictionaryRow)Rows.Find(new object[] { OrigText, Language });
            }

            public DictionaryRow NewDictionaryRow()
            {
                // The row is detached until AddDictionaryRow; until they are set, Lock and Default
                // hold DBNull, and their getters throw InvalidCastException.
                return (DictionaryRow)NewRow();
            }

            public void AddDictionaryRow(DictionaryRow row)
            {
                Rows.Add(row);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                // This override is what lets the casts to DictionaryRow elsewhere in the class
                // succeed.
                return new DictionaryRow(builder);
            }

            protected override Type GetRowType()
            {
                // The base class uses this type when it builds row arrays, which is why the array
                // cast in GetTranslatesRows works.
                return typeof(DictionaryRow);
            }
        }

        public class TranslatesDataTable : DataTable
        {
            internal TranslatesDataTable() : base("Translates")
            {
                // AddTranslatesRow's ItemArray relies on this column order: Check, TranslText,
                // Dictionary_Id.
                Columns.Add("Check", typeof(bool));
                Columns.Add("TranslText", typeof(string));
                Columns.Add("Dictionary_Id", typeof(int)).ColumnMapping = MappingType.Hidden;
            }

            public TranslatesRow AddTranslatesRow(bool Check, string TranslText, DictionaryRow parentDictionaryRow)
            {
                TranslatesRow row = (TranslatesRow)NewRow();
                // The parent's id is copied into the child, so the parent must already be in the
                // Dictionary table or the foreign-key constraint rejects the row.
                row.ItemArray = new object[] { Check, TranslText, parentDictionaryRow["Dictionary_Id"] };
                Rows.Add(row);
                return row;
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new TranslatesRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(TranslatesRow);
            }
        }

        public class DictionaryRow : DataRow
        {
            internal DictionaryRow(DataRowBuilder builder) : base(builder)
            {
            }

            public bool Lock { get { return (bool)this["Lock"]; } set { this["Lock"] = value; } }
            public string Language { get { return (string)this["Language"]; } set { this["Language"] = value; } }
            public string OrigText { get { return (string)this["OrigText"]; } set { this["OrigText"] = value; } }
            public bool Default { get { return (bool)this["Default"]; } set { this["Default"] = value; } }

            public TranslatesRow[] GetTranslatesRows()
            {
                // Returns an empty array when the entry has no translations.
                return (TranslatesRow[])GetChildRows(Table.ChildRelations["Dictionary_Translates"]);
            }
        }

        public class TranslatesRow : DataRow
        {
            internal TranslatesRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// These values are read-only here; they are set only through AddTranslatesRow or by
            /// loading data.
            /// </summary>
            public bool Check { get { return (bool)this["Check"]; } }
            public string TranslText { get { return (string)this["TranslText"]; } }
        }
    }
}
