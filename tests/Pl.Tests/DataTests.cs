using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;

using Quest.Compare.Schema.Common.Pl;
using Xunit;

namespace Pl.Tests
{
	public class DataTests
	{
		static DataTable Table(params object[][] rows)
		{
			var dt = new DataTable("T");
			dt.Columns.Add("Id", typeof(int));
			dt.Columns.Add("Name", typeof(string));
			dt.Columns.Add("When", typeof(DateTime));
			foreach (var row in rows)
				dt.Rows.Add(row);
			return dt;
		}

		static DataTable ThreeRows()
		{
			return Table(new object[] { 1, "one", new DateTime(2020, 1, 2, 3, 4, 5) },
				new object[] { 2, DBNull.Value, new DateTime(1999, 12, 31) },
				new object[] { 3, "three", DBNull.Value });
		}

		static void AssertSameRows(DataTable expected, DataTable actual)
		{
			Assert.Equal(expected.Columns.Cast<DataColumn>().Select(c => c.ColumnName + ":" + c.DataType),
				actual.Columns.Cast<DataColumn>().Select(c => c.ColumnName + ":" + c.DataType));
			Assert.Equal(expected.Rows.Count, actual.Rows.Count);
			for (int i = 0; i < expected.Rows.Count; i++)
				Assert.Equal(expected.Rows[i].ItemArray, actual.Rows[i].ItemArray);
		}

		static string TempPath()
		{
			return Path.Combine(Path.GetTempPath(), "DataTests_" + Guid.NewGuid().ToString("N") + ".snap");
		}

		// D1
		[Fact]
		public void Snapshot_Written_By_DataWriter_Reads_Back_Equal()
		{
			string sPath = TempPath();
			try
			{
				var dt = ThreeRows();
				CNSDataWriter.Write(dt, sPath);
				AssertSameRows(dt, CNSDataFileReader.Read(sPath));
			}
			finally { File.Delete(sPath); }
		}

		[Fact]
		public void Snapshot_Copied_While_Reading_Keeps_Values_Nulls_And_Complex_Cells()
		{
			var dt = new DataTable();
			dt.Columns.Add("Id", typeof(int));
			dt.Columns.Add("Bytes", typeof(byte[]));
			dt.Columns.Add("Key", typeof(Guid));
			dt.Columns.Add("Any", typeof(object));
			var g = Guid.NewGuid();
			dt.Rows.Add(1, new byte[] { 1, 2, 3 }, g, 42);
			dt.Rows.Add(2, new byte[0], DBNull.Value, "text");
			dt.Rows.Add(3, DBNull.Value, g, DBNull.Value);

			// the copy as CNSDataReader's doc says: Write after each Read, last on the last row, then Close
			string sPath = TempPath();
			try
			{
				var copy = new CNSDataReader(dt.CreateDataReader(), sPath);
				var seen = new List<object>();
				int n = 0;
				while (copy.Read())
				{
					seen.Add(copy["Id"]);
					copy.Write(++n == dt.Rows.Count);
				}
				copy.Close();
				Assert.Equal(new object[] { 1, 2, 3 }, seen);

				var reader = new CNSDataFileReader(sPath);
				try
				{
					Assert.Equal(4, reader.FieldCount);
					Assert.Equal("Bytes", reader.GetName(1));
					Assert.True(reader.Read());
					Assert.Equal(1, reader.GetInt32(0));
					Assert.Equal(new byte[] { 1, 2, 3 }, (byte[])reader["Bytes"]);
					Assert.Equal(g, reader.GetGuid(2));
					Assert.Equal(42, reader[3]);
					Assert.True(reader.Read());
					Assert.Empty((byte[])reader[1]);
					Assert.True(reader.IsDBNull(2));
					Assert.Equal("text", reader.GetValue(3));
					Assert.True(reader.Read());
					Assert.True(reader.IsDBNull(1));
					Assert.True(reader.IsDBNull(3));
					Assert.Null(reader["NoSuchColumn"]);
					Assert.False(reader.Read());
				}
				finally { reader.Close(); }
				Assert.True(reader.IsClosed);
				AssertSameRows(dt, CNSDataFileReader.Read(sPath));
			}
			finally { File.Delete(sPath); }
		}

		[Fact]
		public void Snapshot_Empty_Table_And_Several_Tables_In_One_Stream()
		{
			string sPath = TempPath();
			try
			{
				var empty = Table();
				CNSDataWriter.Write(empty, sPath);
				AssertSameRows(empty, CNSDataFileReader.Read(sPath));
			}
			finally { File.Delete(sPath); }

			// a caller's writer is only flushed, so the next snapshot follows in the same stream;
			// closing twice (Close, then Dispose) must not add a second end mark
			var ms = new MemoryStream();
			var bw = new BinaryWriter(ms, Encoding.Unicode);
			CNSDataWriter.Write(ThreeRows(), bw);
			using (var copy = new CNSDataReader(Table().CreateDataReader(), bw))
			{
				while (copy.Read()) copy.Write(false);
				copy.Close();
			}
			CNSDataWriter.Write(Table(new object[] { 7, "seven", DBNull.Value }), bw);

			ms.Position = 0;
			var br = new BinaryReader(ms, Encoding.Unicode);
			AssertSameRows(ThreeRows(), CNSDataFileReader.Read(br));
			AssertSameRows(Table(), CNSDataFileReader.Read(br));
			AssertSameRows(Table(new object[] { 7, "seven", DBNull.Value }), CNSDataFileReader.Read(br));
			Assert.Equal(ms.Length, ms.Position);

			// a reader of two result sets: each reads back through its own file reader
			var two = new DataSet();
			two.Tables.Add(ThreeRows());
			var second = Table(new object[] { 7, "seven", DBNull.Value });
			second.TableName = "T2";
			two.Tables.Add(second);
			ms = new MemoryStream();
			using (var copy = new CNSDataReader(two.CreateDataReader(), new BinaryWriter(ms, Encoding.Unicode)))
				do while (copy.Read()) copy.Write(false); while (copy.NextResult());
			ms.Position = 0;
			br = new BinaryReader(ms, Encoding.Unicode);
			AssertSameRows(ThreeRows(), CNSDataFileReader.Read(br));
			AssertSameRows(second, CNSDataFileReader.Read(br));
			Assert.Equal(ms.Length, ms.Position);
		}

		// D2
		[Fact]
		public void Named_Queries_Recorded_Into_One_Stream_Replay_In_Order()
		{
			var ms = new MemoryStream();
			var bw = new BinaryWriter(ms);
			foreach (var q in new[] { "first", "second" })
			{
				var rec = new CNS2DataReader(q, Table(new object[] { q.Length, q, DBNull.Value }).CreateDataReader(), bw);
				while (rec.Read()) ;
			}

			ms.Position = 0;
			var br = new BinaryReader(ms);
			foreach (var q in new[] { "first", "second" })
			{
				var replay = new CNS2DataReader(br);
				Assert.Equal(q, replay.Queryname);
				Assert.True(replay.Read());
				Assert.Equal(q.Length, replay[0]);
				Assert.Equal(q, replay["Name"]);
				Assert.True(replay.IsDBNull(2));
				Assert.False(replay.Read());
			}
			Assert.Equal(ms.Length, ms.Position);
		}

		[Fact]
		public void Recording_Passes_Rows_Through_And_Keeps_Names_Types_And_Objects()
		{
			var when = new DateTime(2021, 5, 6, 7, 8, 9);
			var dt = Table(new object[] { 1, "a", when }, new object[] { 2, DBNull.Value, DBNull.Value });
			dt.Columns.Add("Blob", typeof(byte[]));
			dt.Rows[0]["Blob"] = new byte[] { 9, 8 };

			var ms = new MemoryStream();
			var rec = new CNS2DataReader("q", dt.CreateDataReader(), new BinaryWriter(ms));
			Assert.Equal(4, rec.FieldCount);
			Assert.True(rec.Read());
			Assert.Equal("a", rec["Name"]);
			Assert.True(rec.Read());
			Assert.True(rec.IsDBNull(1));
			Assert.False(rec.Read());

			// a query with no rows records nothing
			var none = new CNS2DataReader("none", Table().CreateDataReader(), new BinaryWriter(ms));
			Assert.False(none.Read());

			ms.Position = 0;
			var replay = new CNS2DataReader(new BinaryReader(ms));
			Assert.Equal("Blob", replay.GetName(3));
			Assert.Equal(4, replay.FieldCount);
			Assert.True(replay.Read());
			Assert.Equal(when, replay["When"]);
			Assert.Equal(new byte[] { 9, 8 }, (byte[])replay[3]);
			Assert.True(replay.Read());
			Assert.True(replay.IsDBNull(1) && replay.IsDBNull(2) && replay.IsDBNull(3));
			Assert.False(replay.Read());
			Assert.Equal(ms.Length, ms.Position);
		}

		// D3
		[Fact]
		public void DataSet_Round_Trip_Keeps_Row_States()
		{
			var dt = Table(new object[] { 1, "kept", DBNull.Value }, new object[] { 2, "old", DBNull.Value },
				new object[] { 3, "gone", DBNull.Value });
			dt.Columns["Id"].AllowDBNull = false;
			dt.AcceptChanges();
			dt.Rows[1]["Name"] = "new";
			dt.Rows[2].Delete();
			dt.Rows.Add(4, "added", new DateTime(2022, 3, 4));
			var ds = new DataSet("S");
			ds.Tables.Add(dt);

			var ms = new MemoryStream();
			DataSerializer.SerializeDataSet(ms, ds);
			ms.Position = 0;
			var back = DataSerializer.DeserializeDataSet(ms);

			Assert.Equal("S", back.DataSetName);
			var rows = back.Tables["T"].Rows;
			Assert.Equal(new[] { DataRowState.Unchanged, DataRowState.Modified, DataRowState.Deleted, DataRowState.Added },
				rows.Cast<DataRow>().Select(r => r.RowState).ToArray());
			Assert.Equal("new", rows[1]["Name"]);
			Assert.Equal("old", rows[1]["Name", DataRowVersion.Original]);
			Assert.Equal("gone", rows[2]["Name", DataRowVersion.Original]);
			Assert.Equal(new DateTime(2022, 3, 4), rows[3]["When"]);
			Assert.Equal(DBNull.Value, rows[0]["When"]);
			Assert.Equal(new[] { false, true, true }, back.Tables["T"].Columns.Cast<DataColumn>().Select(c => c.AllowDBNull));
		}

		[Fact]
		public void Serializer_Object_Columns_And_Empty_Stream()
		{
			var dt = new DataTable("O");
			dt.Columns.Add("Any", typeof(object));
			dt.Rows.Add(5);
			dt.Rows.Add("five");
			dt.Rows.Add(new byte[] { 5 });
			dt.Rows.Add(DBNull.Value);
			var guid = Guid.NewGuid();
			dt.Rows.Add(guid);
			dt.Rows.Add(TimeSpan.FromSeconds(7));

			var ms = new MemoryStream();
			DataSerializer.SerializeDataTable(ms, dt);
			ms.Position = 0;
			var back = DataSerializer.DeserializeTable(ms);
			Assert.Equal(new object[] { 5, "five", new byte[] { 5 }, DBNull.Value, guid, TimeSpan.FromSeconds(7) },
				back.Rows.Cast<DataRow>().Select(r => r[0]).ToArray());
			Assert.All(back.Rows.Cast<DataRow>(), r => Assert.Equal(DataRowState.Added, r.RowState));

			Assert.Empty(DataSerializer.DeserializeDataSet(new MemoryStream()).Tables);
		}

		// D4
		[Fact]
		public void TextStorage_Keeps_Long_Text_In_Temp_File_Until_Dispose()
		{
			string sText = new string('x', 29999) + "y";
			var before = Directory.GetFiles(Path.GetTempPath(), "SC_*.tmp");
			var storage = new TextStorage();
			storage.Text = sText;
			var files = Directory.GetFiles(Path.GetTempPath(), "SC_*.tmp").Except(before)
				.Where(f => File.ReadAllText(f, Encoding.Unicode) == sText).ToArray();
			Assert.Single(files);
			Assert.Equal(sText, storage.Text);

			var serializer = new DataContractSerializer(typeof(TextStorage));
			var ms = new MemoryStream();
			serializer.WriteObject(ms, storage);
			ms.Position = 0;
			Assert.Equal(sText, ((TextStorage)serializer.ReadObject(ms)).Text);
			Assert.Equal(sText, storage.Text);

			((IDisposable)storage).Dispose();
			Assert.False(File.Exists(files[0]));
			Assert.Null(storage.Text);
		}

		[Fact]
		public void TextStorage_Size_Limit_Memory_Mode_And_Null()
		{
			string sAtLimit = new string('m', 20 * 1024);
			var before = Directory.GetFiles(Path.GetTempPath(), "SC_*.tmp");
			var storage = new TextStorage();
			storage.Text = sAtLimit;
			var memory = new TextStorage(StorageType.Memory);
			memory.Text = sAtLimit + "more";
			Assert.DoesNotContain(Directory.GetFiles(Path.GetTempPath(), "SC_*.tmp").Except(before),
				f => File.ReadAllText(f, Encoding.Unicode).StartsWith(sAtLimit));
			Assert.Equal(sAtLimit, storage.Text);
			Assert.Equal(sAtLimit + "more", memory.Text);

			memory.Text = "";
			Assert.Equal("", memory.Text);
			memory.Text = null;
			Assert.Null(memory.Text);

			string sPath = TempPath();
			try
			{
				var hdd = new TextStorage(sPath);
				hdd.Text = "short";
				Assert.Equal("short", File.ReadAllText(sPath, Encoding.Unicode));
				hdd.Text = "2";
				Assert.Equal("2", hdd.Text);
				((IDisposable)hdd).Dispose();
				Assert.False(File.Exists(sPath));
			}
			finally { File.Delete(sPath); }
		}

		[Fact]
		public void DataRowWrapper_Reads_A_Row_As_A_Record()
		{
			var dt = ThreeRows();
			IDataRecord rec = new DataRowWrapper { Row = dt.Rows[1] };
			Assert.Equal(3, rec.FieldCount);
			Assert.Equal("When", rec.GetName(2));
			Assert.Equal(1, rec.GetOrdinal("Name"));
			Assert.Equal(2, rec.GetInt32(0));
			Assert.True(rec.IsDBNull(1));
			Assert.Equal(new DateTime(1999, 12, 31), rec.GetDateTime(2));
			Assert.Throws<InvalidCastException>(() => rec.GetInt64(0));

			((DataRowWrapper)rec).Row = dt.Rows[0];
			Assert.Equal("one", rec["Name"]);
			Assert.Equal("one", rec.GetString(1));
			Assert.False(rec.IsDBNull(1));
		}

		[Fact]
		public void BinaryReaderExt_Typed_Values_And_BitArray_Bytes()
		{
			var values = new object[] { true, (byte)1, 'c', new DateTime(2000, 1, 2), 1.5m, 2.5, (short)-3, 4, 5L,
				(sbyte)-6, 7.5f, "s", (ushort)8, 9u, 10UL, Guid.NewGuid(), TimeSpan.FromMinutes(3), new byte[] { 1, 2 },
				new DateTimeOffset(2000, 1, 2, 3, 4, 5, TimeSpan.FromHours(2)) };
			var ms = new MemoryStream();
			var bw = new BinaryWriter(ms);
			foreach (var v in values) bw.Write(v);
			bw.Write((object)DBNull.Value);
			bw.Write((object)null);
			bw.Write(new MemoryStream(new byte[] { 0xAB, 0xCD }));

			ms.Position = 0;
			var br = new BinaryReader(ms);
			foreach (var v in values)
				Assert.Equal(v, br.Read(Type.GetTypeCode(v.GetType())));
			Assert.Null(br.Read(TypeCode.Empty));
			Assert.Equal(DBNull.Value, br.Read(TypeCode.DBNull));
			Assert.Equal(new byte[] { 0xAB, 0xCD }, br.ReadBytes(2));
			Assert.Equal(ms.Length, ms.Position);

			// only the values a data column holds are made from the data
			ms = new MemoryStream();
			new BinaryWriter(ms).Write((object)new List<int> { 1, 2 });
			ms.Position = 0;
			Assert.Throws<SerializationException>(() => new BinaryReader(ms).Read(TypeCode.Object));

			var bits = new BitArray(9);
			bits[0] = true;
			bits[8] = true;
			Assert.Equal(new byte[] { 1, 1 }, bits.ToBytes());
			Assert.Empty(new BitArray(0).ToBytes());
		}
	}
}
