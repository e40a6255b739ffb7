/*
 * Groups the option enums that the generators switch on: target .NET version, method kind,
 * database engine and output language.
 */
namespace JustGenerate.Constants
{
    public class Enums
    {
        public enum DotNetVersion
        {
            VERSION2 =0,
           VERSION3_5=1
        }
        public enum MethodType
        {
            SELECT,
            UPDATE,
            DELETE
        }
        public enum DBVersion
        {
            SQLSERVER=0,
            DB2=1

        }
        public enum Language
        {
            CSharp = 0,
            VisualBasic = 1
        }
    }
}
