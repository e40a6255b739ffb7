/*
 * Builds a DataSet holding one typed table, TableObjectMapping, whose four columns pair a database
 * table name with an object name and two flags. The constructor creates that table and adds it to
 * Tables, so the property and the set share one table. A row comes from NewTableObjectMappingRow,
 * is filled through the typed properties, and is then added with AddTableObjectMappingRow. The row
 * overrides make every row of the table a TableObjectMappingRow.
 */
using System;
using System.Data;

namespace JustGenerate.Data
{
    /// <summary>
    /// Typed set behind the generation grid: one TableObjectMapping row per fetched table, with
    /// the object name it maps to and whether it is shown and selected.
    /// </summary>
    public class GenerationItemData : DataSet
    {
        public GenerationItemData()
        {
            DataSetName = "GenerationItemData";
            TableObjectMapping = new TableObjectMappingDataTable();
            Tables.Add(TableObjectMapping);
        }

        public TableObjectMappingDataTable TableObjectMapping { get; private set; }

        public class TableObjectMappingDataTable : TypedTableBase<TableObjectMappingRow>
        {
            public TableObjectMappingDataTable()
            {
                TableName = "TableObjectMapping";
                Columns.Add("DBTableName", typeof(string));
                Columns.Add("ObjectName", typeof(string));
                Columns.Add("Selected", typeof(bool));
                Columns.Add("Visible", typeof(bool));
            }

            public TableObjectMappingRow NewTableObjectMappingRow()
            {
                // The cast holds only because NewRowFromBuilder below builds a
                // TableObjectMappingRow; the new row stays detached until it is added.
                return (TableObjectMappingRow)NewRow();
            }

            public void AddTableObjectMappingRow(TableObjectMappingRow row)
            {
                Rows.Add(row);
            }

            protected override Type GetRowType()
            {
                return typeof(TableObjectMappingRow);
            }

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder)
            {
                return new TableObjectMappingRow(builder);
            }

            /// <summary>
            /// DataTable.Clone and Copy create the new table through this, so a clone is still a
            /// TableObjectMappingDataTable.
            /// </summary>
            protected override DataTable CreateInstance()
            {
                return new TableObjectMappingDataTable();
            }
        }

        public class TableObjectMappingRow : DataRow
        {
            internal TableObjectMappingRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string DBTableName
            {
                get { return this["DBTableName"] as string; }
                set { this["DBTableName"] = value; }
            }

            /// <summary>
            /// A cell cleared in the grid holds DBNull, which reads as null.
            /// </summary>
            public string ObjectName
            {
                get { return this["ObjectName"] as string; }
                set { this["ObjectName"] = value; }
            }

            public bool Selected
            {
                // The columns have no default, so a new row's flag is DBNull until it is set; the
                // is test turns that into false instead of an InvalidCastException.
                get { return this["Selected"] is bool && (bool)this["Selected"]; }
                set { this["Selected"] = value; }
            }

            public bool Visible
            {
                get { return this["Visible"] is bool && (bool)this["Visible"]; }
                set { this["Visible"] = value; }
            }
        }
    }
}
