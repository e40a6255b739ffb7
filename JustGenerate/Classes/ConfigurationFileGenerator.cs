/*
 * Builds the text of an App.config file and writes it to disk. Create collects the XML in one
 * StringBuilder: optional Enterprise Library sections, one connection string entry chosen by the
 * database version, and a service section for each entry in the service map. It then passes the
 * text to WriteGeneratedCode, which writes it under the generation path from the settings. Nothing
 * is returned, and errors while writing are shown and logged rather than thrown.
 */
using System;
using System.Collections.Generic;
using System.Text;
using JustGenerate.Constants;
using System.IO;
using JustGenerate.Properties;
using System.Windows.Forms;
namespace JustGenerate.Classes
{
    public class ConfigurationFileGenerator
    {
        /// <summary>
        /// Connection string copied into the file, XML-escaped when written.
        /// </summary>
        String connection;
        /// <summary>
        /// Maps a service name, prefixed with nameSpaceName, to its contract; null or empty means
        /// no service section is written.
        /// </summary>
        Dictionary<string, string> serviceNames;
        string nameSpaceName;
        /// <summary>
        /// Holds the text being built; Create replaces it on each call, so calling Create twice
        /// does not append to the earlier text.
        /// </summary>
        StringBuilder generatedCode;
        bool _useEntLib;
        JustGenerate.Constants.Enums.DBVersion _dbVersion;

        /// <summary>
        /// Only stores the arguments; nothing is checked or generated until Create runs.
        /// </summary>
        public ConfigurationFileGenerator(string _connection, Dictionary<string, string> _serviceNames, string _nameSpace, bool useEntLib, JustGenerate.Constants.Enums.DBVersion dbVersion)
        {
            connection = _connection;
            serviceNames = _serviceNames;
            nameSpaceName = _nameSpace;
            _useEntLib = useEntLib;
            _dbVersion = dbVersion;
        }

        public void Create()
        {
            generatedCode = new StringBuilder();

            generatedCode.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\" ?>");
            generatedCode.AppendLine("<configuration>");

            // The configSections element has to be the first child of configuration in a .NET
            // config file, so it is written before connectionStrings.
            if (_useEntLib)
            {
                generatedCode.AppendLine("\t<configSections>");
                generatedCode.AppendLine("\t\t<section name=\"loggingConfiguration\" type=\"Microsoft.Practices.EnterpriseLibrary.Logging.Configuration.LoggingSettings, Microsoft.Practices.EnterpriseLibrary.Logging, Version=3.1.0.0, Culture=neutral, PublicKeyToken=null\" />");
                generatedCode.AppendLine("\t\t<section name=\"exceptionHandling\" type=\"Microsoft.Practices.EnterpriseLibrary.ExceptionHandling.Configuration.ExceptionHandlingSettings, Microsoft.Practices.EnterpriseLibrary.ExceptionHandling, Version=3.1.0.0, Culture=neutral, PublicKeyToken=null\" />");
                generatedCode.AppendLine("\t\t<section name=\"dataConfiguration\" type=\"Microsoft.Practices.EnterpriseLibrary.Data.Configuration.DatabaseSettings, Microsoft.Practices.EnterpriseLibrary.Data, Version=3.1.0.0, Culture=neutral, PublicKeyToken=null\" />");
                generatedCode.AppendLine("\t</configSections>");
                // The default database name must match the name given to the add element below,
                // "DbConnectionString".
                generatedCode.AppendLine("\t<dataConfiguration defaultDatabase=\"DbConnectionString\" />");
            }

            generatedCode.AppendLine("\t<connectionStrings>");
            // At most one add entry is written; for any other version the connectionStrings
            // element stays empty.
            if (_dbVersion == JustGenerate.Constants.Enums.DBVersion.SQLSERVER)
            {
                // The connection string is XML-escaped, so a quote or ampersand in it stays text.
                generatedCode.AppendFormat("\t\t<add name=\"DbConnectionString\" connectionString=\"{0}\" providerName=\"System.Data.SqlClient\"/>", System.Security.SecurityElement.Escape(connection));

            }
            if (_dbVersion == JustGenerate.Constants.Enums.DBVersion.DB2)
            {
                generatedCode.AppendFormat("\t\t<add name=\"DbConnectionString\" connectionString=\"{0}\" providerName=\"IBM.Data.DB2\"/>", System.Security.SecurityElement.Escape(connection));

            }
            // AppendFormat adds no line break, so this ends the add line; with no entry it leaves
            // a blank line.
            generatedCode.AppendLine();
            generatedCode.AppendLine("\t</connectionStrings>");

            if (_useEntLib)
            {
                generatedCode.AppendLine("\t<loggingConfiguration name=\"Logging Application Block\" tracingEnabled=\"true\" defaultCategory=\"General\" logWarningsWhenNoCategoriesMatch=\"true\">");
                generatedCode.AppendLine("\t\t<!-- TODO configure logging -->");
                generatedCode.AppendLine("\t</loggingConfiguration>");
                generatedCode.AppendLine("\t<exceptionHandling>");
                generatedCode.AppendLine("\t\t<exceptionPolicies>");
                generatedCode.AppendLine("\t\t<!-- TODO Configure Exception Handling Policies -->");
                generatedCode.AppendLine("\t\t</exceptionPolicies>");
                generatedCode.AppendLine("\t</exceptionHandling>");
            }

            //store reference to web services if used
            if (serviceNames != null && serviceNames.Count > 0)
            {
                generatedCode.AppendLine("\t<system.serviceModel>");
                generatedCode.AppendLine("\t\t<services>");

                foreach (KeyValuePair<string, string> keyVal in serviceNames)
                {
                    // The key is qualified with the namespace, e.g. namespace "Shop" and key
                    // "OrderService" give "Shop.OrderService"; the value becomes the contract.
                    generatedCode.AppendFormat("\t\t\t<service name=\"{0}\">", nameSpaceName + "." + keyVal.Key);
                    generatedCode.AppendLine();
                    // Every endpoint gets the same placeholder address and binding; they are not
                    // taken from the map.
                    generatedCode.AppendLine("\t\t\t\t<endpoint address=\"http://myServiceAddress\"");
                    generatedCode.AppendLine("\t\t\t\t\tbinding=\"wsHttpBinding\"");
                    generatedCode.AppendFormat("contract=\"{0}\" />", keyVal.Value);
                    generatedCode.AppendLine("\t\t\t</service>");
                }

                generatedCode.AppendLine("\t\t</services>");

                generatedCode.AppendLine("\t</system.serviceModel>");
            }

            generatedCode.AppendLine("</configuration>");

            // Write out (optional) file
            WriteGeneratedCode(generatedCode);
        }
        private void WriteGeneratedCode(StringBuilder generatedCode)
        {
            StreamWriter wrtrFile = null;

            try
            {
                // With a write path of C:\Out this gives C:\Out\DataAccessLayer\App.config.
                string filePath = Path.Combine(Settings.Default.GenerationWritePath, "DataAccessLayer") + @"\" + "App.config";
                // StreamWriter creates the file or overwrites an existing one. A missing
                // DataAccessLayer folder makes this throw, and the catch below handles it.
                wrtrFile = new StreamWriter(filePath);
                wrtrFile.Write(generatedCode.ToString());
            }
            catch (Exception ex)
            {
                // The error is shown and logged but not rethrown, so Create returns normally even
                // when nothing was written.
                MessageBox.Show(ex.Message);
                ExceptionLogger.LogException(ex);
            }
            finally
            {
                // The writer is null if the constructor failed, so flush and close only run for a
                // file that was actually opened.
                if (wrtrFile != null)
                {
                    wrtrFile.Flush();
                    wrtrFile.Close();
                }
            }
        }
    }
}
