/*
 * Drives the library from Main. It builds a script from a comment and a custom statement and
 * prints its text, then prints a quoted name. It writes a two-row table to a snapshot file in the
 * temp folder, reads it back and prints its rows. Last, it prints one option of new platform
 * settings.
 */
using System;
using System.Data;
using System.IO;

using Quest.Compare.Schema.Common.Pl;
using Quest.Compare.Schema.Common.PlInterfaces;

namespace Example
{
	/// <summary>
	/// A caller's use of the library: a script, a quoted name, a snapshot round trip and an option.
	/// </summary>
	static class Program
	{
		static int Main()
		{
			var script = new CNSScript();
			script.AddBlock("Tables", new IScriptAction[]
			{
				new ScriptActionComment("Create the audit table", true),
				new ScriptActionCustom("CREATE TABLE \"APP\".\"AUDIT\" (ID INTEGER NOT NULL);\r\n")
			});
			Console.WriteLine("Script:");
			Console.Write(script.Text);

			Console.WriteLine("Quoted name: " + CNSTextHelper.Quote("Order Lines", false));

			var table = new DataTable("ITEMS");
			table.Columns.Add("ID", typeof(int));
			table.Columns.Add("NAME", typeof(string));
			table.Rows.Add(1, "bolt");
			// The DBNull in NAME tests a null round trip; the loop below prints it as <null> by
			// checking IsNull.
			table.Rows.Add(2, DBNull.Value);
			// A fresh GUID in the name keeps runs from sharing one file.
			string sSnap = Path.Combine(Path.GetTempPath(), "example_" + Guid.NewGuid().ToString("N") + ".snap");
			try
			{
				CNSDataWriter.Write(table, sSnap);
				DataTable read = CNSDataFileReader.Read(sSnap);
				Console.WriteLine("Rows read back: " + read.Rows.Count);
				foreach (DataRow row in read.Rows)
					Console.WriteLine("  {0} | {1}", row["ID"], row.IsNull("NAME") ? "<null>" : row["NAME"]);
			}
			finally
			{
				// This sits in finally, so the temp file is removed even when Write or Read
				// throws.
				File.Delete(sSnap);
			}

			var settings = new CNSPLSettings();
			Console.WriteLine("Option ScriptSeparator: " + settings.GetOption(PlOptionIdx.ScriptSeparator));
			return 0;
		}
	}
}
