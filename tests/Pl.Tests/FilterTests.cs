using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;

using Quest.Compare.Schema.Common.Pl;
using Quest.Compare.Schema.Common.Pl.DataGenerator;
using Quest.Compare.Schema.Common.Pl.Properties;
using Quest.Compare.Schema.Common.PlInterfaces;
using Quest.Compare.Schema.Common.PlInterfaces.DataGenerator;
using Xunit;
using DGOptions = Quest.Compare.Schema.Common.PlInterfaces.DataGenerator.IConnectionOptions;
using ScripterOptions = Quest.Compare.Schema.Common.PlInterfaces.Scripter.IConnectionOptions;

namespace Pl.Tests
{
	public class FilterTests
	{
		[Serializable]
		class Col : DGColumnInfo
		{
			public Col(string sName, DataTypeInd indType, Type oType) { m_sName = sName; m_indType = indType; m_oTypeOfValue = oType; }
			public override decimal MaxValue => 0;
			public override decimal MinValue => 0;
			public override IList<InsertActionTypeInd> PossibleActions => null;
		}

		[Serializable]
		class Constr : DGConstraintInfo
		{
			public Constr(SQLObject indType) { m_indType = indType; }
		}

		[Serializable]
		class Table : DGTableInfo
		{
			public Table(NodeId id, params IDGConstraintInfo[] constraints)
			{
				m_iId = id;
				m_ilistColumns = new List<IDGColumnInfo> { new Col("A", DataTypeInd.Int, typeof(int)), new Col("B", DataTypeInd.DateTime, typeof(DateTime)) };
				m_icollConstraints = new List<IDGConstraintInfo>(constraints);
			}
			public override DataTable GeneratePreview() => null;
		}

		class ColOptions : DGColumnOptions { }

		class FakeDb : IDbConnection
		{
			public string Log = "";
			public string ConnectionString { get; set; }
			public int ConnectionTimeout => 0;
			public string Database => null;
			public ConnectionState State => ConnectionState.Open;
			public IDbTransaction BeginTransaction() => null;
			public IDbTransaction BeginTransaction(IsolationLevel l) => null;
			public void ChangeDatabase(string s) => Log += "use " + s + ";";
			public void Close() => Log += "close;";
			public IDbCommand CreateCommand() => null;
			public void Open() { }
			public void Dispose() => Log += "dispose;";
		}

		class Conn : CNSConnection
		{
			public Exception ConnectError; public ArrayList Dbs; public FakeDb Db;
			public override ICNSVersion ServerVersion { get; set; }
			public override void Connect()
			{
				m_idbConnection = Db = new FakeDb();
				if (ConnectError != null)
					throw ConnectError;
			}
			public override ArrayList GetList(SQLObject type) => type == SQLObject.DB_LIST ? Dbs : new ArrayList { "S1", 2 };
			public override DataTable ExecuteQuery(ref string q, SortedList p) => null;
			public override string ExecuteNonQuery(ref string c) => null;
			public override IDataReader ExecuteReader(ref string q, SortedList p) => null;
			public override string ExecuteNonQuery(ref string c, IDbTransaction t) => null;
			public override Dictionary<string, string> GetParams(string a) => null;
		}

		static void AssertClauses(string sExpected, Func<FilterClauseType, bool> isValid)
		{
			var allowed = Enum.GetValues(typeof(FilterClauseType)).Cast<FilterClauseType>().Where(isValid).Select(c => c.ToString());
			Assert.True(new HashSet<string>(sExpected.Split(' ')).SetEquals(allowed), string.Join(" ", allowed));
		}

		const string c_sTextClauses = "Equal NotEqual Contain NotContain StartWith NotStartWith IncludePatterns ExcludePatterns IncludePatternsMulti ExcludePatternsMulti";
		const string c_sListClauses = "Equal NotEqual IncludePatternsMulti ExcludePatternsMulti";

		// The one item is the name of the type the handler was asked for.
		static readonly GetCollectionListEventHandler s_handler = (sender, indType) => new[] { indType.ToString() };

		[Fact]
		public void F1_SchemaColumn_Asks_Handler_Once_And_Allows_Its_Clauses()
		{
			int nCalls = 0;
			object oSender = null;
			var col = new FilterColumnSchema("SCHEMA", (sender, indType) => { nCalls++; oSender = sender; return new[] { indType.ToString(), "B" }; });

			Assert.Equal(new[] { "Schema", "B" }, col.ColumnItems);
			Assert.Same(col.ColumnItems, col.ColumnItems);
			Assert.Equal(1, nCalls);
			Assert.Same(col, oSender);
			Assert.Equal((Resources.FilterColumnSchemaName, FilterColumnClauseType.INCOMPATIBLE), (col.ColumnCaption, col.ClauseClass));
			AssertClauses(c_sTextClauses, col.IsValidClause);
			Assert.Null(col.Default);
		}

		[Fact]
		public void F1_Columns_Without_Items_Give_Caption_Type_And_Clauses()
		{
			var date = new FilterColumnCrDate("CR");
			Assert.Equal((Resources.FilterColumnCreatedDate, FilterColumnClauseType.Date), (date.ColumnCaption, date.ClauseClass));
			AssertClauses("Between LessOrEqual GreaterOrEqual Equal NotEqual GreaterThen LessThen Today", date.IsValidClause);

			var deps = new FilterColumnDependencies("DEP");
			Assert.Equal((Resources.FilterColumnIncludeDependencies, FilterColumnClauseType.BOOLEAN), (deps.ColumnCaption, deps.ClauseClass));
			AssertClauses("Equal", deps.IsValidClause);

			var name = new FilterColumnObjName("NAME");
			Assert.Equal((Resources.FilterColumnObjectName, FilterColumnClauseType.VALUE), (name.ColumnCaption, name.ClauseClass));
			AssertClauses(c_sTextClauses, name.IsValidClause);

			var full = new FilterColumnObjectFullName("FULL");
			Assert.Equal((Resources.FilterColumnObject, FilterColumnClauseType.VALUE), (full.ColumnCaption, full.ClauseClass));
			AssertClauses("Equal NotEqual", full.IsValidClause);
		}

		[Fact]
		public void F1_List_Columns_Take_Items_Given_Or_From_Handler()
		{
			var sqlobj = new FilterColumnSQLObject("TYPE", new[] { "Table" });
			Assert.Equal(Resources.FilterColumnSQLObject, sqlobj.ColumnCaption);
			Assert.Equal(new[] { "Table" }, sqlobj.ColumnItems);
			AssertClauses(c_sListClauses, sqlobj.IsValidClause);

			var dbset = new FilterColumnDbSet("DBSET", s_handler);
			Assert.Equal((Resources.FilterColumnDbSetName, FilterColumnClauseType.String), (dbset.ColumnCaption, dbset.ClauseClass));
			Assert.Equal(new[] { "All" }, dbset.ColumnItems);
			Assert.Equal("", dbset.Default);
			AssertClauses("Equal NotEqual BeginsWith EndsWith PatternMatch PatternNotMatch IsEmpty IsNotEmpty EqualCS NotEqualCS", dbset.IsValidClause);
			Assert.Equal("D1", new FilterColumnDbSet("DBSET", new[] { "D1" }, "D1").Default);

			var group = new FilterColumnStGroup("GROUP", s_handler);
			Assert.Equal(Resources.FilterColumnStGroup, group.ColumnCaption);
			Assert.Equal(new[] { "StatisticsGroup" }, group.ColumnItems);
			AssertClauses(c_sListClauses, group.IsValidClause);

			var tsFromSet = new FilterColumnTSFromDbSet("TS", s_handler);
			Assert.Equal(Resources.FilterColumnTSFromDbSet, tsFromSet.ColumnCaption);
			Assert.Equal(new[] { "DBSet" }, tsFromSet.ColumnItems);
			Assert.Equal("", tsFromSet.Default);
			AssertClauses(c_sTextClauses, tsFromSet.IsValidClause);

			var ts = new FilterColumnTablespace("TS", s_handler);
			Assert.Equal(Resources.FilterColumnTablespace, ts.ColumnCaption);
			Assert.Equal(new[] { "Tablespace" }, ts.ColumnItems);
			AssertClauses(c_sListClauses + " IncludePatterns ExcludePatterns", ts.IsValidClause);
		}

		static readonly NodeId s_schema = NodeId.Create("S", SQLObject.Schema);

		[Fact]
		public void F2_NodeInfo_Name_Is_Name_And_Version()
		{
			var info = new FilterNodeInfo(DBInd.Oracle, NodeId.Create(s_schema, NodeId.Create("P", SQLObject.Table, "2")));
			Assert.Equal("P (2)", info.Name);
			Assert.Equal("S", info.Schema);
		}

		[Fact]
		public void F2_NodeInfo_Names_And_Display_Types()
		{
			NodeId key = NodeId.Create(s_schema, NodeId.Create("T", SQLObject.Table));
			NodeId index = NodeId.Create(s_schema, NodeId.Create("I", SQLObject.Index));
			var info = new FilterNodeInfo(DBInd.Oracle, key);
			Assert.Equal("T", info.Name);
			Assert.Equal("", info.DependentObjectDisplayName);

			info.RefObject = index;
			Assert.Equal("Index: S.I", info.DependentObjectDisplayName);
			info.Names = new Dictionary<NodeId, string> { { key, "Shown" }, { index, "Idx" } };
			Assert.Equal("Shown", info.Name);
			Assert.Equal("Index: S.Idx", info.DependentObjectDisplayName);

			Assert.Equal("Table", info.DisplayType);
			info.TableType = ActionObjectType.ActionCloneTable;
			Assert.Equal("Table (Clone Table)", info.DisplayType);
		}

		[Fact]
		public void F2_NodeInfo_Statistics_And_Data_Flags()
		{
			NodeId stats = NodeId.Create("ST", SQLObject.Statistics);
			Assert.True(new FilterNodeInfo(DBInd.Oracle, NodeId.Create("I", SQLObject.Index)).HasStatistics);
			Assert.False(new FilterNodeInfo(DBInd.Oracle, stats).HasStatistics);
			Assert.True(new FilterNodeInfo(DBInd.DBInd_ASE, stats).HasStatistics);

			Assert.False(new FilterNodeInfo(DBInd.Oracle, NodeId.Create("V", SQLObject.View)).HasData);
			var table = new FilterNodeInfo(DBInd.Oracle, NodeId.Create("T", SQLObject.Table));
			Assert.True(table.HasData);
			table.HasData = false;
			Assert.False(table.HasData);

			table.RunStatistics = true;
			Assert.Equal(MigrateStatiscticType.RepeatStatistics, table.Statistics);
			table.MigrateStatistics = true;
			Assert.False(table.RunStatistics);
			table.RunStatistics = false;
			Assert.True(table.MigrateStatistics);
			table.MigrateStatistics = false;
			Assert.Equal(MigrateStatiscticType.Nothing, table.Statistics);
		}

		static readonly NodeId s_table = NodeId.Create(s_schema, NodeId.Create("T", SQLObject.Table));

		[Fact]
		public void F3_Table_Refresh_Indexes_Columns_And_Finds_Foreign_Keys()
		{
			var table = new Table(s_table, new Constr(SQLObject.Check), new Constr(SQLObject.ForeignKey));
			Assert.Empty(table.ColumnsDict);
			table.RefreshProperties();
			Assert.Equal(new[] { "A", "B" }, table.ColumnsDict.Keys.OrderBy(k => k));
			Assert.Same(table.Columns[1], table.ColumnsDict["B"]);
			Assert.True(table.ContainsForeignKeys);
		}

		[Fact]
		public void F3_Table_Refresh_Rebuilds_After_Changes_And_Deserialization()
		{
			var table = new Table(s_table, new Constr(SQLObject.ForeignKey));
			table.RefreshProperties();
			table.Constraints.Clear();
			table.Columns.RemoveAt(0);
			table.RefreshProperties();
			Assert.Equal(new[] { "B" }, table.ColumnsDict.Keys);
			Assert.False(table.ContainsForeignKeys);

			table.Constraints.Add(new Constr(SQLObject.ForeignKey));
			var stream = new MemoryStream();
			new BinaryFormatter().Serialize(stream, table);
			stream.Position = 0;
			var copy = (Table)new BinaryFormatter().Deserialize(stream);
			Assert.Equal(new[] { "B" }, copy.ColumnsDict.Keys);
			Assert.True(copy.ContainsForeignKeys);

			table.Columns.Add(new Col("B", DataTypeInd.Int, typeof(int)));
			Assert.Throws<ArgumentException>(() => table.RefreshProperties());
		}

		[Fact]
		public void F3_Option_Limits_And_Column_Value_Kinds()
		{
			var options = new ColOptions();
			foreach (var (nGiven, nKept) in new[] { (150, 100), (-5, 0), (40, 40) })
			{
				options.NullFillFactor = options.DefaultsFillFactor = nGiven;
				Assert.Equal(new[] { nKept, nKept }, new[] { options.NullFillFactor, options.DefaultsFillFactor });
			}

			var date = new Col("D", DataTypeInd.DateTime, typeof(DateTime));
			var text = new Col("S", DataTypeInd.Unknown, typeof(string));
			Assert.True(date.IsNumeric && date.HasMaxMinValues);
			Assert.False(text.IsNumeric || text.HasMaxMinValues);
			Assert.Equal(typeof(TimeSpan), date.TypeOfIncrementValue);
			Assert.Equal(typeof(string), text.TypeOfIncrementValue);
		}

		[Fact]
		public void F3_Exception_Messages_Are_Built_From_Their_Resource_Texts()
		{
			var inner = new Exception("boom");
			string sTable = string.Format(Resources.Exc_ErrorGenerating_Table, "\"S\".\"T\"");
			string sInner = Resources.Exc_ErrorGenerating_Message.Replace("{{EMessage}}", "boom");
			Assert.Equal(Resources.Exc_ErrorGenerating_Header + sTable + sInner, new DGGenerationExeption(inner, s_table).Message);
			Assert.Equal(Resources.Exc_ErrorGenerating_Header + sInner, new DGGenerationExeption(inner).Message);

			string sCommand = "DELETE FROM T", sLong = new string('x', 10001);
			var exec = new DGExecutionExeption(ref sCommand, inner) { TableId = s_table };
			Assert.Equal(Resources.Exc_ErrorExecutingCmd_Header + string.Format(Resources.Exc_ErrorExecutingCmd_Table, "\"S\".\"T\"")
				+ string.Format(Resources.Exc_ErrorExecutingCmd_Command, sCommand)
				+ Resources.Exc_ErrorExecutingCmd_Message.Replace("{{EMessage}}", "boom"), exec.Message);
			Assert.Equal(Resources.Exc_ErrorExecutingCmd_Header, new DGExecutionExeption(ref sLong, null).Message);
		}

		[Fact]
		public void F4_DB2Options_Round_Trip_Keeps_Alias_Flag()
		{
			foreach (bool bAlias in new[] { true, false })
			{
				var db2 = new DB2ConnectionOptions { Host = "h", Database = "d", Port = "5", ConnectByDBAlias = bAlias, DBAlias = "A", Login = "u", Password = "p", Timeout = 30 };
				foreach (ConnectionOptions co in new[] {
					DB2ConnectionOptions.ConvertConnectionOptions((ScripterOptions)db2),
					DB2ConnectionOptions.ConvertConnectionOptions((DGOptions)db2) })
				{
					Assert.Equal(bAlias, co.ConnectByDBAlias);
					var back = new DB2ConnectionOptions(co);
					Assert.Equal(new object[] { "h", "d", "5", bAlias, "A", "u", "p", 30 },
						new object[] { back.Host, back.Database, back.Port, back.ConnectByDBAlias, back.DBAlias, back.Login, back.Password, back.Timeout });
				}
			}
			Assert.Throws<ArgumentNullException>(() => DB2ConnectionOptions.ConvertConnectionOptions((ScripterOptions)null));
			Assert.Throws<ArgumentNullException>(() => DB2ConnectionOptions.ConvertConnectionOptions((DGOptions)null));
		}

		[Fact]
		public void F4_Connection_Keeps_Options_Path_Schema_And_Database()
		{
			var conn = new Conn();
			var options = new ConnectionOptions();
			conn.SetConnectionOptions(options);
			conn.SetPath("P");
			conn.SetCurrentSchema("S");
			conn.ChangeDatabase("D1");
			Assert.Equal(new[] { "P", "S", "D1" }, new[] { options.Path, options.CurrentSchema, options.CurrentDB });

			conn.Connect();
			FakeDb db = conn.Db;
			conn.ChangeDatabase("D2");
			conn.ChangeDatabase("");
			Assert.Equal("", options.CurrentDB);
			Assert.Equal("use D2;", db.Log);
			conn.SetConnectionOptions(new ConnectionOptions());
			Assert.Equal("use D2;close;dispose;", db.Log);
			Assert.Null(conn.Connection);
		}

		[Fact]
		public void F4_TestConnection_Reports_Failure_And_Disconnects()
		{
			var conn = new Conn { ConnectError = new InvalidOperationException("no server") };
			string sMessage;
			Assert.False(conn.TestConnection(out sMessage));
			Assert.Equal("no server", sMessage);
			Assert.Equal("close;dispose;", conn.Db.Log);
			Assert.Null(conn.Connection);

			conn.ConnectError = null;
			Assert.True(conn.TestConnection(out sMessage));
			Assert.Equal("", sMessage);
			Assert.Equal("close;dispose;", conn.Db.Log);
		}

		[Fact]
		public void F4_Database_And_Schema_Lists_Come_From_GetList()
		{
			var conn = new Conn { Dbs = new ArrayList { "DB1", 7 } };
			Assert.Equal(new[] { "DB1", "7" }, conn.GetDBsList());
			Assert.Equal(new[] { "S1", "2" }, conn.GetSchemasList());
			conn.Dbs = null;
			Assert.Empty(conn.GetDBsList());
		}
	}
}
