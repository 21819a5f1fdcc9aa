using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;

namespace BELLERIO.Tests
{
    // Straight reads and writes on the started program's database (ERPConnString, through the stand-in) for the
    // tests' setup and for checks no page shows; values are passed as @p0, @p1, ...
    internal static class Db
    {
        static SqlCommand Command(string sql, SqlConnection con, object[] values)
        {
            var com = new SqlCommand(sql, con);
            for (var i = 0; i < values.Length; i++) com.Parameters.AddWithValue("@p" + i, values[i]);
            return com;
        }

        static SqlConnection Connection() => new SqlConnection(ConfigurationManager.ConnectionStrings["ERPConnString"].ConnectionString);

        internal static void Execute(string sql, params object[] values)
        {
            using (var con = Connection())
            using (var com = Command(sql, con, values))
            {
                con.Open();
                com.ExecuteNonQuery();
            }
        }

        internal static string Scalar(string sql, params object[] values)
        {
            using (var con = Connection())
            using (var com = Command(sql, con, values))
            {
                con.Open();
                return Convert.ToString(com.ExecuteScalar(), CultureInfo.InvariantCulture);
            }
        }

        internal static DataTable Query(string sql, params object[] values)
        {
            using (var con = Connection())
            using (var com = Command(sql, con, values))
            {
                var dt = new DataTable();
                new SqlDataAdapter(com).Fill(dt);
                return dt;
            }
        }

        // The stock of a product's batch in a warehouse (M_ProductBalance).
        internal static double Balance(string product, string batch, string wh) =>
            Convert.ToDouble(Query("SELECT IFNULL(SUM(BalanceQty), 0) FROM M_ProductBalance WHERE ProductID = @p0 AND BatchNo = @p1 AND WHID = @p2", product, batch, wh).Rows[0][0]);
    }
}
