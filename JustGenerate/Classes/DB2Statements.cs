/*
 * Holds a string-to-string dictionary, which the constructor creates empty, behind the settable
 * DropCreateSP property.
 */
using System;
using System.Collections.Generic;

namespace JustGenerate.Classes
{
    public class DB2Statements
    {
        public DB2Statements()
        {
            DropCreateSP = new Dictionary<String, String>();
        }
        public Dictionary<String, String> DropCreateSP { get; set; }
    }
}
