/*
 * Sends market ticks to a SQL Server stored procedure and reads the tick table back. Each call
 * builds its own connection string from the static settings and uses a short-lived connection;
 * errors are shown in a message box instead of being thrown.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Data.SqlClient;

namespace MSSQLWorker
{
	public static class MSSQL
	{
		/// <summary>
		/// The MSSQL_DATASOURCE environment variable wins; the fixed host is used only when it is
		/// unset.
		/// </summary>
		static string _DataSource = Environment.GetEnvironmentVariable("MSSQL_DATASOURCE") ?? "203.0.113.10";
		static string _UserID = "fentazo";
		static string _Password = "<password>";
		static string _InitialCatalog  = "MT4TRADE";

		public static int AddTick(string symbol, int dateTime, double ask, double bid)
		{			
			SqlConnectionStringBuilder SB = new SqlConnectionStringBuilder();
			SB.DataSource = _DataSource;
			SB.UserID = _UserID;
			SB.Password = _Password;
			SB.InitialCatalog = _InitialCatalog;

			// Stays -1 if opening, executing or converting the output throws.
			int RetCode = -1;
			using (SqlConnection SqlCn = new SqlConnection(SB.ToString()))
			{
				SqlCommand SqlCmd = new SqlCommand("YZ_MT4_TICK", SqlCn);
				SqlCmd.CommandType = CommandType.StoredProcedure;
				SqlCmd.Parameters.Add("@RetCode", SqlDbType.Int).Direction = ParameterDirection.Output;
				SqlCmd.Parameters.Add("@psSymbol", SqlDbType.Char).Value = symbol;
				SqlCmd.Parameters.Add("@piDateTime", SqlDbType.BigInt).Value = dateTime;
				SqlCmd.Parameters.Add("@pdAsk", SqlDbType.Float).Value = ask;
				SqlCmd.Parameters.Add("@pdBid", SqlDbType.Float).Value = bid;
				try {
					SqlCn.Open();
					SqlCmd.ExecuteNonQuery();
					SqlCn.Close();
					// The output parameter is read only after ExecuteNonQuery; a DBNull value
					// makes Convert throw, leaving -1.
					RetCode = Convert.ToInt32(SqlCmd.Parameters["@RetCode"].Value);
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message, "MSSQL.AddTick()", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
			}	
			
			return RetCode;
		}
		public static DataTable GetAllTicks()
		{
			SqlConnectionStringBuilder SB = new SqlConnectionStringBuilder();
			SB.DataSource = _DataSource;
			SB.UserID = _UserID;
			SB.Password = _Password;
			SB.InitialCatalog = _InitialCatalog;

			DataTable Tbl = new DataTable();
			using (SqlConnection SqlCn = new SqlConnection(SB.ToString()))
			{				
				try {
					// Fill opens and closes the closed connection itself, so no explicit Open is
					// needed.
					SqlDataAdapter SqlDA = new SqlDataAdapter("SELECT * FROM MT4TICK", SqlCn);
					SqlDA.Fill(Tbl);
				}
				catch (Exception ex)
				{
					MessageBox.Show(ex.Message, "MSSQL.GetAllTicks()", MessageBoxButtons.OK, MessageBoxIcon.Error);
					// Callers must check for null, which distinguishes failure from an empty
					// table.
					Tbl = null;
				}
			}	
			
			return Tbl;
		}
		
	}
}
