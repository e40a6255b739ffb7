/*
 * Holds one project's generation choices: which layers to generate, the items to generate, CRUD
 * options, namespace, target .NET and database versions, and custom methods. It also holds a table
 * schema and logging and auto-update flags.
 */
using JustGenerate.Forms;
using System;
using System.Collections.Generic;

namespace JustGenerate.Data
{
    public class ProjectSettings
    {


        public string CurrentProject { get; set; }
        public bool businessLayer { get; set; }
        public bool dataAccess { get; set; }
        public bool businessObjects { get; set; }
        public GenerationItem[] objectsToGen { get; set; }
        public MySqlStoredProcGenerator.Data.CRUDOptions crudOptions { get; set; }
        public bool adoTransaction { get; set; }
        public bool wcfLayer { get; set; }
        public string nameSpace { get; set; }
        public Constants.Enums.DotNetVersion dotNetVersion { get; set; }
        public Constants.Enums.DBVersion dbVersion { get; set; }
        /// <summary>
        /// Each string key maps to a list of CustomField entries describing one custom method.
        /// </summary>
        public Dictionary<String, List<CustomField>> customMethods { get; set; }

        public bool Logging { get; set; }
        public string TableSchema { get; set; }
        public bool AutoUpdateServer { get; set; }
    }
}
