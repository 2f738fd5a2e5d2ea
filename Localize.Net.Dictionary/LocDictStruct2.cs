/*
 * Typed in-memory schema of the working dictionary, built on an ADO.NET DataSet. The Dictionary
 * table holds each original text with its language, lock flag and main translation. The Seconds
 * table holds alternative translations, linked through a hidden auto-increment Dictionary_Id under
 * a nested relation. Both tables override their row factories so that NewRow, Find and
 * GetChildRows return the typed rows. Both also have primary keys: Dictionary on text plus
 * language, and Seconds on parent id plus text. The relation requires every Seconds row to point
 * at a Dictionary row that already exists, so parents must be added before their children.
 */
using System;
using System.Data;

namespace Localize.Net.Dictionary
{
    /// <summary>
    /// Typed DataSet of the working dictionary: Dictionary rows, each with its alternative
    /// translations as nested Seconds rows. Texts compare case-sensitively.
    /// </summary>
    public class LocDictStruct2 : DataSet
    {
        private DictionaryDataTable tableDictionary;
        private SecondsDataTable tableSeconds;

        public LocDictStruct2()
        {
            // This is set before the tables are added so that both take it, which keeps
            // primary-key lookups case-sensitive in each table.
            CaseSensitive = true;
            tableDictionary = new DictionaryDataTable();
            tableSeconds = new SecondsDataTable();
            Tables.Add(tableDictionary);
            Tables.Add(tableSeconds);
            // Adding the relation also creates a unique constraint on the parent id and a
            // foreign-key constraint on Seconds.Dictionary_Id.
            DataRelation relation = new DataRelation("Dictionary_Seconds", tableDictionary.Columns["Dictionary_Id"],
                                                     tableSeconds.Columns["Dictionary_Id"]);
            relation.Nested = true;
            Relations.Add(relation);
        }

        public DictionaryDataTable Dictionary { get { return tableDictionary; } }
        public SecondsDataTable Seconds { get { return tableSeconds; } }

        public class DictionaryDataTable : DataTable
        {
            internal DictionaryDataTable() : base("Dictionary")
            {
                DataColumn id = Columns.Add("Dictionary_Id", typeof(int));
                // The id is assigned when NewRow builds the row, before it is added, and the
                // hidden mapping keeps it out of the XML.
                id.AutoIncrement = true;
                id.ColumnMapping = MappingType.Hidden;
                Columns.Add("Lock", typeof(bool));
                Columns.Add("Language", typeof(string));
                Columns.Add("OrigText", typeof(string));
                Columns.Add("TranslText", typeof(string));
                // Find takes its values in this key order: original text first, then language.
                PrimaryKey = new DataColumn[] { Columns["OrigText"], Columns["Language"] };
            }

            public DictionaryRow FindByOrigTextLanguage(string OrigText, string Language)
            {
                return (DictionaryRow)Rows.Find(new object[] { OrigText, Language });
            }

            public DictionaryRow AddDictionaryRow(bool Lock, string Language, string OrigText, string TranslText)
            {
                DictionaryRow row = NewDictionaryRow();
                // Slot 0 is null, which ItemArray treats as "no value", so the auto-incremented id
                // from NewDictionaryRow stays; the other slots follow column order.
                row.ItemArray = new object[] { null, Lock, Language, OrigText, TranslText };
                // This throws ConstraintException if the same text and language pair is already
                // present.
                Rows.Add(row);
                return row;
            }

            public void AddDictionaryRow(DictionaryRow row)
            {
                Rows.Add(row);
            }

            public DictionaryRow NewDictionaryRow()
            {
                return (DictionaryRow)NewRow();
            }

            public void RemoveDictionaryRow(DictionaryRow row)
            {
                // Rows.Remove takes the row out of the table at once, rather than only marking it
                // deleted, so it no longer appears in Rows or Find.
                Rows.Remove(row);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new DictionaryRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(DictionaryRow);
            }
        }

        public class SecondsDataTable : DataTable
        {
            internal SecondsDataTable() : base("Seconds")
            {
                // Unlike the older format's Translates table, the id comes first here, and
                // AddSecondsRow's ItemArray depends on that order.
                Columns.Add("Dictionary_Id", typeof(int)).ColumnMapping = MappingType.Hidden;
                Columns.Add("TranslText", typeof(string));
                // An entry cannot hold the same alternative twice: adding the pair (3, "Öffne") a
                // second time throws ConstraintException.
                PrimaryKey = new DataColumn[] { Columns["Dictionary_Id"], Columns["TranslText"] };
            }

            public SecondsRow FindByDictionary_IdTranslText(int Dictionary_Id, string TranslText)
            {
                // Returns null when the entry has no such alternative.
                return (SecondsRow)Rows.Find(new object[] { Dictionary_Id, TranslText });
            }

            public SecondsRow AddSecondsRow(DictionaryRow parentDictionaryRow, string TranslText)
            {
                SecondsRow row = (SecondsRow)NewRow();
                // If the parent has id 3, then "Aufmachen" becomes the row (3, "Aufmachen"); the
                // parent must already be added, or the foreign-key constraint rejects the row.
                row.ItemArray = new object[] { parentDictionaryRow.Dictionary_Id, TranslText };
                Rows.Add(row);
                return row;
            }

            public void RemoveSecondsRow(SecondsRow row)
            {
                Rows.Remove(row);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new SecondsRow(builder);
            }

            protected override Type GetRowType()
            {
                return typeof(SecondsRow);
            }
        }

        public class DictionaryRow : DataRow
        {
            internal DictionaryRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// This is read-only because the value comes from the column's auto-increment.
            /// </summary>
            public int Dictionary_Id { get { return (int)this["Dictionary_Id"]; } }
            public bool Lock { get { return (bool)this["Lock"]; } set { this["Lock"] = value; } }
            public string Language { get { return (string)this["Language"]; } set { this["Language"] = value; } }
            public string OrigText { get { return (string)this["OrigText"]; } set { this["OrigText"] = value; } }
            public string TranslText { get { return (string)this["TranslText"]; } set { this["TranslText"] = value; } }

            public SecondsRow[] GetSecondsRows()
            {
                // Returns an empty array when the entry has no alternatives.
                return (SecondsRow[])GetChildRows(Table.ChildRelations["Dictionary_Seconds"]);
            }
        }

        public class SecondsRow : DataRow
        {
            internal SecondsRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string TranslText { get { return (string)this["TranslText"]; } }
        }
    }
}
