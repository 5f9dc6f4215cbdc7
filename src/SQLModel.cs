/*
 * Maps a product name to three database names and runs a query against one of them, returning the
 * first column of the first row as a string. fetchData picks the base, trac or audit database by
 * type and connects to a local named instance. It returns "" when there are no rows or any error
 * occurs.
 */
using System.Data.SqlClient;

namespace Paytm
{
    public class SQLModel
    {
        public string connectionString { get; set; }
        public string baseDbName { get; set; }
        public string TracDbName { get; set; }
        public string AudDbName { get; set; }
        public string productName { get; set; }

        /// <summary>
        /// Two specific product names select fixed sets of names; any other value, null included,
        /// falls through to the third set.
        /// </summary>
        public SQLModel(string productName)
        {
            this.productName = productName;
            if (productName == "RPOS7")
            {
                baseDbName = "RPOS7";
                TracDbName = "RPOS7TracDB";
                AudDbName = "MedAudDBRPOS7";
            }
            else if (productName == "RPOS6")
            {
                baseDbName = "medishopdb";
                TracDbName = "RPOSTracDB";
                AudDbName = "rposauditdb";
            }
            else
            {
                baseDbName = "AlreLin";
                TracDbName = "DETRACDB";
                AudDbName = "MedAudDBDE";
            }
        }
        public string fetchData(string query,string type)
        {
            try
            {
                string currDatabase = "";
                // "base" and "trac" are matched exactly and case-sensitively; every other type,
                // null included, selects the audit database.
                if (type == "base")
                {
                    currDatabase = baseDbName;
                }
                else if (type == "trac")
                {
                    currDatabase = TracDbName;
                }
                else
                {
                    currDatabase = AudDbName;
                }

                // The connection string is rebuilt on every call, so changing baseDbName and the
                // others takes effect on the next query.
                connectionString = "Data Source=.\\gft;Initial Catalog=" + currDatabase + ";User id=<user>;Password=<password>;";
                using (SqlConnection conn = new SqlConnection(connectionString))
                {
                    using (SqlCommand cmd = new SqlCommand(query, conn))
                    {
                        conn.Open();
                        using (SqlDataReader dr = cmd.ExecuteReader())
                        {

                            // Returning inside the loop reads only the first row. A DBNull value
                            // becomes "" through ToString.
                            while (dr.Read())
                            {
                                return dr[0].ToString();
                            }

                        }
                    }
                }
            }
            catch (System.Exception e)
            {
            }
            // Reached both when there are no rows and after an exception, so the caller cannot
            // tell the two apart.
            return "";
        }
    }
}
