// Stand-in for IBM.Data.DB2's DB2Exception: DB2 message numbers and wording mapped from what PostgreSQL or the socket reported.
using System;
using System.Data.Common;
using System.Data.Odbc;
using System.Text.RegularExpressions;

namespace IBM.Data.DB2
{
    [Serializable]
    public class DB2Exception : DbException
    {
        internal DB2Exception(string sqlState, int sqlCode, string text)
            : base("ERROR [" + sqlState + "] [IBM] " + text + "  SQLSTATE=" + sqlState, sqlCode)
        {
        }

        /// <summary>A failed connect: no reply from a server is SQL30081N, a rejected login SQL30082N.</summary>
        internal static DB2Exception FromConnect(OdbcException e, DB2Keys keys)
        {
            string text = e.Errors.Count > 0 ? e.Errors[0].Message : e.Message;
            int fatal = text.IndexOf("FATAL:", StringComparison.Ordinal);
            if (fatal < 0)
            {
                // libpq: "connection to server at "h", port p failed: Connection refused ..."
                string code = "*";
                foreach (string[] errno in SocketErrors)
                    if (text.IndexOf(errno[0], StringComparison.OrdinalIgnoreCase) >= 0)
                        code = errno[1];
                return new DB2Exception("08001", -30081, string.Format(
                    "SQL30081N  A communication error has been detected. Communication protocol being used: \"TCP/IP\".  " +
                    "Communication API being used: \"SOCKETS\".  Location where the error was detected: \"{0}\".  " +
                    "Communication function detecting the error: \"connect\".  Protocol specific error code(s): \"{1}\", \"*\", \"*\".",
                    keys.Host, code));
            }
            string reason = text.Substring(fatal + 6).Trim();
            if (reason.Contains("password") || Regex.IsMatch(reason, "^role \".*\" does not exist"))
                return new DB2Exception("08001", -30082,
                    "SQL30082N  Security processing failed with reason \"24\" (\"USERNAME AND/OR PASSWORD INVALID\").");
            if (Regex.IsMatch(reason, "^database \".*\" does not exist"))
                return new DB2Exception("42705", -1013, "SQL1013N  The database alias name or database name \"" +
                    keys.Database.ToUpperInvariant() + "\" could not be found.");
            return new DB2Exception("08001", -30080, "SQL30080N  A communication error occurred: " + reason);
        }

        // errno of the socket failures libpq names (Linux numbering).
        private static readonly string[][] SocketErrors =
        {
            new[] { "Connection refused", "111" }, new[] { "timed out", "110" },
            new[] { "No route to host", "113" }, new[] { "Network is unreachable", "101" },
        };

        /// <summary>Runs an ODBC call, a failure of which is thrown as the DB2 error it stands for.</summary>
        internal static T Mapped<T>(Func<T> run)
        {
            try
            {
                return run();
            }
            catch (OdbcException e)
            {
                throw FromStatement(e);
            }
        }

        /// <summary>A failed statement, mapped by the SQLSTATE PostgreSQL reported.</summary>
        internal static DB2Exception FromStatement(OdbcException e)
        {
            string state = e.Errors.Count > 0 ? e.Errors[0].SQLState : "HY000";
            string text = e.Errors.Count > 0 ? e.Errors[0].Message : e.Message;
            text = Regex.Replace(text, @"^ERROR:\s*|;\s*Error while executing the query\s*$", "");
            Match name = Regex.Match(text, "\"([^\"]*)\"|^function ([^(]+)\\(");
            if (state == "42883" && name.Groups[2].Success) // function x(...) does not exist: a missing routine
                state = "42704";
            switch (state)
            {
                case "42P01": // relation "x" does not exist
                case "42704": // undefined object, as the catalog reports a missing procedure
                    return new DB2Exception("42704", -204, "SQL0204N  \"" + (name.Groups[1].Value + name.Groups[2].Value).ToUpperInvariant() + "\" is an undefined name.");
                case "42723": // the catalog already holds the procedure
                    return new DB2Exception(state, -454, "SQL0454N  The signature provided in the definition for routine \"" +
                        name.Groups[1].Value + "\" matches the signature of some other routine that already exists in the schema or for the type.");
                default:
                    return new DB2Exception(state, -1, text.Trim());
            }
        }
    }
}
