// Stand-in for IBM.Data.DB2's DB2DataReader, the part the Informix stand-in's reader is built on.
namespace IBM.Data.DB2
{
    public partial class DB2DataReader
    {
        internal DB2DataReader(DB2DataReader other) : this(other.reader) { }
    }
}
