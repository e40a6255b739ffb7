/*
 * Describes one database column: its name, database type, length as text, primary and foreign key
 * flags, nullability and parent table. Each constructor fills a different subset, and any member
 * it leaves out keeps its default value. CustomField adds stored procedure, database, table and
 * method family details on top of a copied Field.
 */
using System;

namespace JustGenerate.Data
{
    public class Field
    {
        public Field()
        {
        }

        /// <summary>
        /// Copy constructor; a null argument leaves every member at its default. ParentTable is not
        /// copied.
        /// </summary>
        public Field(Field field)
        {
            if (field == null)
                return;

            Name = field.Name;
            DBDataType = field.DBDataType;
            length = field.length;
            FK = field.FK;
            PK = field.PK;
            Nullable = field.Nullable;
        }

        public Field(string name, string dbDataType, string _length)
        {
            Name = name;
            DBDataType = dbDataType;
            length = _length;
            PK = false;
            FK = false;
        }

        /// <summary>
        /// PK and FK are not set here, so they stay false.
        /// </summary>
        public Field(string name, string dbDataType, string _length, bool _nullable)
        {
            Name = name;
            DBDataType = dbDataType;
            length = _length;
            Nullable = _nullable;
        }

        /// <summary>
        /// Stores the parent table name; PK and FK stay false.
        /// </summary>
        public Field(string name, string dbDataType, string _length, bool _nullable, string _parentTable)
        {
            Name = name;
            DBDataType = dbDataType;
            length = _length;
            Nullable = _nullable;
            ParentTable = _parentTable;
        }

        public Field(string name, string dbDataType, string _length, bool _PK, bool _FK, bool _nullable)
        {
            Name = name;
            DBDataType = dbDataType;
            length = _length;
            PK = _PK;
            FK = _FK;
            Nullable = _nullable;
        }

        public string Name { get; set; }
        public string DBDataType { get; set; }
        public string length { get; set; }
        public bool FK { get; set; }
        public bool PK { get; set; }
        public bool Nullable { get; set; }
        public string ParentTable { get; set; }
    }

    public class CustomField : Field
    {

        /// <summary>
        /// Copies through the base copy constructor, so a null field gives an empty CustomField.
        /// The added properties start unset.
        /// </summary>
        public CustomField(Field field) : base(field)
        {

        }

        public bool IsCustom { get; set; }
        public string SpName { get; set; }
        public string DbName { get; set; }
        public string TableName { get; set; }
        public Constants.Enums.MethodType MethodFamily { get; set; }

    }
}
