/*
 * Passes four command-line arguments, three of them parsed as numbers, to MSSQL.AddTick, prints
 * its code, then prints each row GetAllTicks returns.
 */
using System;
using System.Data;
using MSSQLWorker;

class Example
{
	static void Main(string[] args)
	{
		int RetCode = MSSQL.AddTick(args[0], int.Parse(args[1]), double.Parse(args[2]), double.Parse(args[3]));
		Console.WriteLine("RetCode " + RetCode);
		DataTable Tbl = MSSQL.GetAllTicks();
		// A null table means nothing further is printed.
		if (Tbl != null)
		{
			foreach (DataRow Row in Tbl.Rows)
			{
				Console.WriteLine(string.Join(" ", Row.ItemArray));
			}
		}
	}
}
