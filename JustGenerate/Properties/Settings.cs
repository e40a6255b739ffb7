/*
 * Holds the user-scoped settings: two connection strings, a DB2 schema, the database kind and the
 * folder that generated files go to. Each setting falls back to its DefaultSettingValue until a
 * value is saved. One synchronized instance is shared through Default, so every form reads and
 * writes the same values. frmDatasource2 edits the connection strings and then calls Save.
 */
using System.Configuration;

namespace JustGenerate.Properties
{
    /// <summary>
    /// User settings with their defaults; Save writes them to the user's own config file.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized wraps the instance so that calls from several threads are serialized; the
        /// instance is created once, when the type is first used.
        /// </summary>
        private static Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        /// <summary>
        /// Mono writes a setting still at its default as an empty value, so each is set again first.
        /// </summary>
        public override void Save()
        {
            // Reading PropertyValue yields the default for a setting never set, and assigning it
            // back flags the value as changed, so the default itself is written.
            foreach (SettingsPropertyValue value in PropertyValues)
                value.PropertyValue = value.PropertyValue;
            base.Save();
        }

        [UserScopedSetting]
        [DefaultSettingValue("Data Source=127.0.0.1,1433;Initial Catalog=JustDemo;User ID=justgen;Password=justgen")]
        public string SqlServerConnection
        {
            get { return (string)this["SqlServerConnection"]; }
            set { this["SqlServerConnection"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Server=127.0.0.1:5433;Database=justdb2;UID=justgen;PWD=justgen")]
        public string DB2Connection
        {
            get { return (string)this["DB2Connection"]; }
            set { this["DB2Connection"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string DB2Schema
        {
            get { return (string)this["DB2Schema"]; }
            set { this["DB2Schema"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("SQLSERVER")]
        public string DBVersion
        {
            get { return (string)this["DBVersion"]; }
            set { this["DBVersion"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Generated")]
        public string GenerationWritePath
        {
            get { return (string)this["GenerationWritePath"]; }
            set { this["GenerationWritePath"] = value; }
        }
    }
}
