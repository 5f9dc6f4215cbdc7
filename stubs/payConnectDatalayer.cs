// Stand-in for the maker's payConnectDatalayer assembly, which can't be had here. A POS build references
// the real assembly instead. It answers the plug-in's queries from DataSet XML files beside the assembly
// (one file a database, <dbName>.xml) and writes clsLogs lines to <name>.log there.
using System;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;

namespace payConnectDatalayer
{
    public class payConnectDatalayer : Paytm.SQLModel
    {
        public payConnectDatalayer(string productName, bool isClientOffline) : base(productName)
        {
        }

        public string getValueFromTbl(string query, string dbName)
        {
            try
            {
                Match m = Regex.Match(query, @"^\s*select\s+(?:top\s+\d+\s+)?(\w+)\s+from\s+(\w+)(?:\s+where\s+(.+?))?(?:\s+order\s+by\s+(.+?))?\s*$", RegexOptions.IgnoreCase);
                DataSet db = new DataSet();
                db.ReadXml(Path.Combine(folder(), dbName + ".xml"), XmlReadMode.InferTypedSchema);
                DataRow[] rows = db.Tables[m.Groups[2].Value].Select(m.Groups[3].Value, m.Groups[4].Value);
                if (rows.Length > 0)
                {
                    return rows[0][m.Groups[1].Value].ToString();
                }
            }
            catch
            {
            }
            return "";
        }

        internal static string folder()
        {
            return Path.GetDirectoryName(typeof(payConnectDatalayer).Assembly.Location);
        }
    }

    public class clsLogs
    {
        private string path;

        public clsLogs(string name)
        {
            path = Path.Combine(payConnectDatalayer.folder(), name + ".log");
        }

        public void info(string msg)
        {
            File.AppendAllText(path, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + msg + Environment.NewLine);
        }
    }
}
