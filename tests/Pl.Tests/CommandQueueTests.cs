/*
 * xUnit tests drive CNSCommandManager, its manager factory reached through CNSInstance, and the
 * CNSCommander control, with TestRootManager as the root they create by type. Requests are queued,
 * run on a named command thread and end in Stop events, which Rec gathers under its own lock
 * together with the thread they ran on; tests wait on Rec until the expected number of Stops
 * arrives and then read each command's data by the Stop's index. Srv, Map, Pair, Script, Docs and
 * Filter return fixed values that the assertions trace. TestRootManager.Last and Entered are
 * static and shared by every test.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using Quest.Compare.General.SysInterfaces;
using Quest.Compare.Schema.Common.Pl;
using Quest.Compare.Schema.Common.PlInterfaces;
using Xunit;
using Act = Quest.Compare.Schema.Common.PlInterfaces.CNSCmdManagersAction;

namespace Pl.Tests
{
	// Every test that touches TestRootManager's static members stays in this class (run one by one).
	public class CommandQueueTests
	{
		[Fact]
		public void P1_Instance_Finds_Factory_Which_Creates_Swaps_And_Closes_Managers()
		{
			// The form's constructor builds the CNSInstance with TestRootManager as the root type.
			using (var form = new OwnerForm())
			{
				var button = new Button();
				var panel = new Panel();
				panel.Controls.Add(button);
				form.Controls.Add(panel);
				// The lookup finds the form's instance from a button nested two levels down, and
				// yields null for a button that has no parent.
				Assert.Same(form.Inst, CNSInstance.GetInstance(button));
				Assert.Null(CNSInstance.GetInstance(new Button()));

				ICNSCmdManagersFactory factory = form.Inst.GetCmdManagersFactory();
				Assert.Same(factory, form.Inst.GetCmdManagersFactory());
				// The name given on creation becomes the command thread's name once the queue
				// starts, as checked two lines below.
				var first = factory.GetCommandManager(Act.CreateNew_First, null, "P1First");
				var second = factory.GetCommandManager(Act.CreateNew_Second, null, "P1Second");
				Assert.Same(first, Cur(factory, Act.GetCurrent_First));
				first.StartCommandQueue();
				// The thread is captured before the swap so that it can still be checked after its
				// manager closes.
				Thread thread = first.CommandThread;
				Assert.Equal("P1First", thread.Name);

				factory.Modify(Act.MoveSecond2First);
				Assert.Same(second, Cur(factory, Act.GetCurrent_First));
				Assert.Same(first, Cur(factory, Act.GetCurrent_Second));
				// After the swap the second slot holds first, so this closes first and its thread
				// ends.
				factory.Modify(Act.Close_Second);
				Assert.Null(Cur(factory, Act.GetCurrent_Second));
				Assert.False(thread.IsAlive);
				factory.Clear();
				Assert.Null(Cur(factory, Act.GetCurrent_First));
			}
		}

		[Fact]
		public void P2_Connection_Requests_Run_On_The_Named_Thread_And_Fill_Their_Slots()
		{
			var args = new LogicalCommandArgs();
			var opts = new ConnectionOptions { DataSource = "srv1" };
			// Each request raises one Stop, so Data(i) is the data of the i-th request in this
			// list, counted from 0.
			Rec rec = Run(9, (m, r) =>
			{
				m.SetConnectParams(opts, true, r.Stop, args);
				m.GetConnectParams(true, r.Stop, args);
				m.SetDBName("DB_B", true, r.Stop, args);
				m.Connect(true, r.Stop, args);
				m.GetServer(true, r.Stop, args);
				m.GetDBList(true, r.Stop, args);
				m.GetSchemasList(true, r.Stop, args);
				m.GetObjectsList(true, SQLObject.Table, r.Stop, args);
				m.GetObjectsListRM(SQLObject.Schema, r.Stop, args);
			});
			// Every Stop carries the args object passed in and ran on the thread named in Run.
			Assert.All(rec.Stops, s =>
			{
				Assert.Equal(ExecuteResult.Success, s.E.Result);
				Assert.Same(args, s.E.CommandArgs);
				Assert.Equal("CmdThread", s.Thread.Name);
			});
			// GetConnectParams returns the very options object that was set, so SetDBName's change
			// shows on opts.
			Assert.Same(opts, rec.Data(1)[(int)CNSCmdGetConnectParams.Data.ConnectionOpts]);
			// Srv.ChangeDatabase accepts DB_B because it is in Srv's database list.
			Assert.Equal("DB_B", opts.CurrentDB);
			Assert.True(((Srv)rec.Data(4)[(int)CNSCmdGetServer.Data.Server]).Connected);
			Assert.Equal(new[] { "DB_A", "DB_B" }, rec.Data(5)[(int)CNSCmdGetDBList.Data.DBList]);
			Assert.Equal(new[] { "S1", "S2" }, rec.Data(6)[(int)CNSCmdGetSchemasList.Data.SchemasList]);
			// Srv.GetList builds the entry from the type and DataSource: Table and srv1 give
			// Table@srv1.
			Assert.Equal(new ArrayList { "Table@srv1" }, rec.Data(7)[(int)CNSCmdGetObjectsList.Data.OList]);
			// GetObjectsListRM comes from TestRootManager.GetList, which returns the type's name.
			Assert.Equal(new[] { "Schema" }, rec.Data(8)[(int)CNSCmdGetObjectListRM.Data.List]);
		}

		[Fact]
		public void P3_Settings_Are_Cloned_Filter_And_Mapper_Come_Back()
		{
			var settings = new CNSPLSettings();
			var filter = new Filter();
			var mapper = new Map();
			Rec rec = Run(7, (m, r) =>
			{
				// The option is false when the request is queued and set true right after, yet the
				// Get returns false, so the settings are expected to be copied when Set is
				// requested.
				settings.SetOption(PlOptionIdx.KeepPK, false);
				m.SetPLSettings(settings, r.Stop, null);
				settings.SetOption(PlOptionIdx.KeepPK, true);
				m.GetPLSettings(r.Stop, null);
				m.SetPLSettings(settings, ManageModeInd.ManageModeInd_Migrate, r.Stop, null);
				m.SetFilter(filter, r.Stop, null);
				m.GetFilter(r.Stop, null);
				m.SetMapper(mapper, r.Stop, null);
				m.GetMapper(r.Stop, null);
			});
			// Last is the root created for this test's manager, since each TestRootManager
			// constructor overwrites it.
			var root = TestRootManager.Last;
			var got = (ICNSPLSettings)rec.Data(1)[(int)CNSCmdGetPLSettings.Data.PLSettings];
			Assert.False(got.GetBoolean(PlOptionIdx.KeepPK));
			Assert.NotSame(root.PLSettings, got);
			// The root holds true because the third request copied the settings after KeepPK was
			// set true.
			Assert.True(root.PLSettings.GetBoolean(PlOptionIdx.KeepPK));
			Assert.Equal(ManageModeInd.ManageModeInd_Migrate, root.ManageMode);
			Assert.Same(filter, rec.Data(4)[(int)CNSCmdGetFilter.Data.Filter]);
			Assert.Same(mapper, rec.Data(6)[(int)CNSCmdGetMapper.Data.Mapper]);
		}

		[Fact]
		public void P4_Model_Requests_Raise_Start_Progress_Then_Stop()
		{
			var filter = new Filter();
			Rec rec = Run(9, (m, r) =>
			{
				m.SetFilter(filter, r.Stop, null);
				m.FillPairTree(r.Stop, r.Start, r.Exec, null);
				m.FillPairTree2(true, r.Stop, r.Start, r.Exec);
				m.ReassemblePairsTree(r.Stop, r.Start, r.Exec, null);
				m.GetRootPair(r.Stop, r.Start, r.Exec, null);
				m.CreateSnapshot(new ConnectionOptions { DataSource = "srv9" }, r.Stop, r.Start, r.Exec, null);
				m.SaveSnapshot(false, "t.snp", r.Stop, null);
				m.LoadProject("p.prj", new CNSPLSettings(), r.Stop, r.Start, r.Exec, null);
				m.SaveProject("p.prj", new CNSProjectOptions(), r.Stop, null);
			});
			// Set, save and filter requests raise only Stop; model requests raise Start, then the
			// Executing messages from TestRootManager.Step, then Stop.
			Assert.Equal("Stop SetFilter Success|Start FillPairTree|LoadModelForSchemaCompare|Stop FillPairTree Success|"
				+ "Start LoadModel|LoadModel True|Stop LoadModel Success|"
				+ "Start ReassemblePairsTree|ReassemblePairsTree|Stop ReassemblePairsTree Success|"
				+ "Start GetRootPair|GetRootPair|Stop GetRootPair Success|"
				+ "Start CreateSnapshot|CreateSnapshot srv9|Stop CreateSnapshot Success|Stop SaveSnapshot Success|"
				+ "Start LoadProject|LoadProject p.prj|Stop LoadProject Success|Stop SaveProject Success", string.Join("|", rec.Log));
			var root = TestRootManager.Last;
			// The test expects the root to hold the filter's own array, not a copy.
			Assert.Same(filter.Ids, root.SyncIdList);
			Assert.Same(root.RootPair, rec.Data(4)[(int)CNSCmdGetRootPair.Data.PairDB]);
			// SaveSnapshot with false reaches SaveTargetSnapshot, not SaveSourceSnapshot.
			Assert.Equal(new[] { "SaveTargetSnapshot t.snp", "SaveProject p.prj" }, root.Calls.Where(s => s.StartsWith("Save")));
		}

		[Fact]
		public void P5_Script_Requests_Return_Scripts_Into_The_Callers_Objects()
		{
			var settings = new CNSPLSettings();
			settings.SetOption(PlOptionIdx.Option_SuppressConstraints, true);
			var builder = new ScriptBuilder(true);
			builder.InitBuilder();
			var docs = new Docs();
			NodeId table = NodeId.Create("T1", SQLObject.Table);
			Rec rec = Run(9, (m, r) =>
			{
				m.SetConnectParams(new ConnectionOptions { CurrentSchema = "S1" }, true, r.Stop, null);
				m.SetConnectParams(new ConnectionOptions { CurrentSchema = "S2" }, false, r.Stop, null);
				m.SetPLSettings(settings, ManageModeInd.ManageModeInd_Migrate, r.Stop, null);
				// The node sync script comes from ScriptGenerate2: true and a sync list holding T1
				// give sync2 True T1 in the builder.
				m.GetNodeSyncScript(table, builder, r.Stop, null);
				m.GetTreeSyncScript(true, r.Stop, null);
				m.GetTreeSyncScript2(false, r.Stop, null, null, null);
				m.ExecuteScript(true, new Script("CREATE X"), r.Stop, null);
				m.GetDDLScripts(table, NodeId.Create("T2", SQLObject.Table), docs, r.Stop, null);
				m.GetDependentObjectList(true, new[] { table }, r.Stop, null);
			});
			Assert.All(rec.Stops, s => Assert.Equal(ExecuteResult.Success, s.E.Result));
			Assert.Equal("sync2 True T1", builder.BuiltScript);
			Assert.Equal("sync True", ((ICNSScript)rec.Data(4)[(int)CNSCmdGetTreeSyncScript.Data.TreeSyncScript]).Text);
			Assert.Equal("unload True", ((ICNSScript)rec.Data(4)[(int)CNSCmdGetTreeSyncScript.Data.UnloadDataFromSourceScript]).Text);
			// The second variant returns its script at index 1 and the root pair at index 3; the
			// sync list still holds T1 from the node request.
			Assert.Equal("sync2 False T1", ((ICNSScript)rec.Data(5)[1]).Text);
			Assert.Same(TestRootManager.Last.RootPair, rec.Data(5)[3]);
			// The Errors slot holds the string ScriptExecute returns.
			Assert.Equal("ran CREATE X", rec.Data(6)[(int)CNSCmdExecuteScript.Data.Errors]);
			// CreatePair names the pair T1/T2, and Pair.ScriptCreate adds left or right by the
			// builder's Direction, so the first text is scripted with Direction false and the
			// second with true.
			Assert.Equal("CREATE T1/T2 left", docs.First);
			Assert.Equal("CREATE T1/T2 right", docs.Second);
			// The root returns T1, I1 and FK1, and the test expects only T1 and I1 back.
			Assert.Equal(new[] { "T1", "I1" }, ((IEnumerable<NodeId>)rec.Data(8)[(int)CNSCmdGetDependentObjectList.Data.DependenceList]).Select(id => id.Name));
		}

		[Fact]
		public void P6_Queue_Empty_Sync_Mode_And_Close_Clears_Root()
		{
			var rec = new Rec();
			var emptied = new ManualResetEvent(false);
			var mgr = new CNSCommandManager(typeof(TestRootManager), "P6Thread");
			// QueueEmpty fires once the queue has run every queued request.
			mgr.QueueEmpty += (s, e) => emptied.Set();
			mgr.StartCommandQueue();
			mgr.GetObjectsListRM(SQLObject.Table, rec.Stop, null);
			Assert.True(emptied.WaitOne(5000));
			Assert.Single(rec.Stops);

			// In sync mode the request runs on the calling thread, so its Stop is raised before
			// the call returns.
			Assert.True(mgr.TrySetSycnThreadMode());
			mgr.GetObjectsListRM(SQLObject.Role, rec.Stop, null);
			Assert.Same(Thread.CurrentThread, rec.Stops[1].Thread);
			Assert.True(mgr.SetAsycnThreadMode());

			// The thread is captured before Close so that its end can be checked afterwards.
			Thread thread = mgr.CommandThread;
			TestRootManager root = TestRootManager.Last;
			mgr.Close();
			Assert.False(thread.IsAlive);
			// Close ran the root's Clear on the command thread, whose name Clear records.
			Assert.Equal("P6Thread", root.ClearedOn);
		}

		[Fact]
		public void Errors_No_Root_Type_And_A_Throwing_Command_Stop_Failed_With_The_Exception()
		{
			// With no root type the command fails, and its Stop carries an ArgumentException.
			Rec rec = Run(1, (m, r) => m.GetDBList(true, r.Stop, null), false);
			Assert.Equal(ExecuteResult.Failed, rec.Stops[0].E.Result);
			Assert.IsType<ArgumentException>(rec.Stops[0].E.Exception);

			rec = Run(3, (m, r) =>
			{
				m.SetConnectParams(new ConnectionOptions(), true, r.Stop, null);
				// Srv lists only DB_A and DB_B, so ChangeDatabase throws and this Stop is Failed;
				// the next request still succeeds, so one failure does not halt the queue.
				m.SetDBName("DB_X", true, r.Stop, null);
				m.GetDBList(true, r.Stop, null);
			});
			Assert.Equal(ExecuteResult.Failed, rec.Stops[1].E.Result);
			Assert.Equal("No database DB_X", rec.Stops[1].E.Exception.Message);
			Assert.Equal(ExecuteResult.Success, rec.Stops[2].E.Result);
		}

		[Fact]
		public void Cancel_Stops_Only_The_Running_Command_And_Never_Cuts_A_Stop_Handler()
		{
			var rec = new Rec();
			var inStop = new ManualResetEvent(false);
			bool bCancelSeen = false;
			// Entered is static and set by any earlier wait, so it is reset before this test
			// relies on it.
			TestRootManager.Entered.Reset();
			using (var mgr = new CNSCommandManager(typeof(TestRootManager), "Cancel"))
			{
				mgr.StartCommandQueue();
				// The wait project sets Entered and then sleeps for 10 seconds inside the root,
				// leaving time to cancel; the handler records whether the failure was a thread
				// abort.
				mgr.LoadProject("wait", new CNSPLSettings(), (s, e) => { bCancelSeen = CommonPLHelper.IsExceptionIsThreadAbortException(e.Exception); rec.Stop(s, e); }, null, null, null);
				mgr.GetObjectsListRM(SQLObject.Table, rec.Stop, null);
				// Waiting for Entered makes the cancel land while LoadProject runs.
				Assert.True(TestRootManager.Entered.WaitOne(5000));
				mgr.CancelCurrentCommand();
				// Two Stops follow: the aborted LoadProject and the queued Table request, which
				// runs after it.
				rec.Wait(2);

				// A cancel that comes while the Stop handlers run must not cut them.
				mgr.GetObjectsListRM(SQLObject.View, (s, e) => { inStop.Set(); Thread.Sleep(300); rec.Stop(s, e); }, null);
				mgr.GetObjectsListRM(SQLObject.Index, rec.Stop, null);
				// Once inStop is set, the View command is done and its handler is sleeping, so the
				// cancel lands during that handler.
				Assert.True(inStop.WaitOne(5000));
				mgr.CancelCurrentCommand();
				rec.Wait(4);
				Assert.True(mgr.CommandThread.IsAlive);
			}
			Assert.Equal(ExecuteResult.Failed, rec.Stops[0].E.Result);
			Assert.IsType<ThreadAbortException>(rec.Stops[0].E.Exception);
			Assert.True(bCancelSeen);
			// Slot 0 of each list command holds the object type it was requested with, and the
			// order shows that none was lost.
			Assert.Equal(new object[] { SQLObject.Table, SQLObject.View, SQLObject.Index }, Enumerable.Range(1, 3).Select(i => rec.Data(i)[0]));
			Assert.All(rec.Stops.Skip(1), s => Assert.Equal(ExecuteResult.Success, s.E.Result));
		}

		[Fact]
		public void P7_Commander_Raises_Events_On_Its_Own_Thread_With_Copies()
		{
			using (var form = new OwnerForm())
			{
				var cmdr = new CNSCommander { ThreadName = "P7Thread" };
				form.Controls.Add(cmdr);
				// Reading Handle creates the control's window handle before any command runs.
				Assert.NotEqual(IntPtr.Zero, cmdr.Handle);
				Thread ui = Thread.CurrentThread;
				var events = new List<string>();
				// Each entry is prefixed with whether it ran on the test's UI thread; every
				// expected entry starts with True.
				void Add(string s) => events.Add((Thread.CurrentThread == ui) + " " + s);
				object[] dbData = null;
				cmdr.CmdStart += (t, e, p) => Add("Start " + t.Name);
				cmdr.CmdExecuting += (t, e, p) => Add(e.Message);
				cmdr.CmdStop += (t, e, p) =>
				{
					Add("Stop " + t.Name + " " + Rec.Name(e.Result));
					// Only the GetDBList Stop keeps its data array.
					dbData = t == typeof(CNSCmdGetDBList) ? p : dbData;
				};
				cmdr.QueueEmpty += (s, e) => Add("Empty");

				ICNSCmdManagersFactory factory = form.Inst.GetCmdManagersFactory();
				// Passing true puts the new manager in the factory's first slot.
				ICNSCommandManager first = cmdr.CreateCmdManager(true);
				Assert.Same(first, Cur(factory, Act.GetCurrent_First));
				cmdr.Start();
				cmdr.SetConnectParams(new ConnectionOptions(), true, null);
				cmdr.FillPairTree(null);
				cmdr.GetDBList(true, null);
				// Pump runs DoEvents, so events raised on the UI thread are delivered while the
				// test waits.
				Pump(() => dbData != null && events.Last() == "True Empty");
				// QueueEmpty entries are left out, so however many of them arrive does not matter.
				Assert.Equal(new[] { "True Stop CNSCmdSetConnectParams Success", "True Start CNSCmdFillPairTree",
					"True LoadModelForSchemaCompare", "True Stop CNSCmdFillPairTree Success",
					"True Stop CNSCmdGetDBList Success" }, events.Where(s => s != "True Empty"));
				Assert.Equal(new[] { "DB_A", "DB_B" }, dbData[(int)CNSCmdGetDBList.Data.DBList]);
				// The data handed to CmdStop is a different array from the command's own data.
				Assert.NotSame(cmdr.LastExecutedCommand.GetCommandData(), dbData);

				ICNSCommandManager second = cmdr.CreateCmdManager(false);
				Thread thread1 = first.CommandThread;
				cmdr.Start();
				TestRootManager.Entered.Reset();
				cmdr.LoadProject("wait", new CNSPLSettings(), null);
				Pump(() => TestRootManager.Entered.WaitOne(0));
				// Making first current again returns it, so the cancel below goes to the manager
				// running LoadProject.
				Assert.Same(first, cmdr.SetCurrentCmdManager(true));
				cmdr.CancelCurrentCommand(false);
				Pump(() => events.Contains("True Stop CNSCmdLoadProject Failed"));

				// The exchange returns first and closes it, moves second into the first slot and
				// empties the second.
				Assert.Same(first, cmdr.ExchangeWClear());
				Assert.False(thread1.IsAlive);
				Assert.Same(second, Cur(factory, Act.GetCurrent_First));
				Assert.Null(Cur(factory, Act.GetCurrent_Second));
				Thread thread2 = second.CommandThread;
				cmdr.CloseCmdManagers();
				Assert.False(thread2.IsAlive);
				Assert.Null(Cur(factory, Act.GetCurrent_First));
			}
		}

		/// <summary>
		/// Disposing the manager at the end of the using comes only after the expected number of
		/// Stops has arrived; bRoot false passes a null root type.
		/// </summary>
		static Rec Run(int nStops, Action<CNSCommandManager, Rec> requests, bool bRoot = true)
		{
			var rec = new Rec();
			using (var mgr = new CNSCommandManager(bRoot ? typeof(TestRootManager) : null, "CmdThread"))
			{
				mgr.StartCommandQueue();
				requests(mgr, rec);
				rec.Wait(nStops);
			}
			return rec;
		}

		/// <summary>
		/// GetCurrent actions ignore the last two arguments, so both are null here.
		/// </summary>
		static ICNSCommandManager Cur(ICNSCmdManagersFactory factory, Act act) => factory.GetCommandManager(act, null, null);

		/// <summary>
		/// DoEvents is called every 5 ms for up to 5 seconds, then the condition is asserted once
		/// more so that a timeout fails the test.
		/// </summary>
		static void Pump(Func<bool> done)
		{
			DateTime end = DateTime.UtcNow.AddSeconds(5);
			while (!done() && DateTime.UtcNow < end)
			{
				Application.DoEvents();
				Thread.Sleep(5);
			}
			Assert.True(done());
		}
	}

	/// <summary>
	/// The object's own monitor guards Log and Stops, since handlers run on the command thread
	/// while the test reads on its own.
	/// </summary>
	class Rec
	{
		public readonly List<string> Log = new List<string>();
		public readonly List<(object Cmd, CommandStopEventArgs E, Thread Thread)> Stops = new List<(object, CommandStopEventArgs, Thread)>();

		public static string Name(ExecuteResult r) => r == ExecuteResult.Success ? "Success" : "Failed";
		/// <summary>
		/// Substring(6) drops the first six characters of the command type's name, so
		/// CNSCmdFillPairTree logs as FillPairTree.
		/// </summary>
		public void Start(object s, CommandStartEventArgs e) => Add("Start " + s.GetType().Name.Substring(6));
		public void Exec(object s, CommandExecutingEventArgs e) => Add(e.Message);
		public void Stop(object s, CommandStopEventArgs e)
		{
			lock (this)
			{
				Stops.Add((s, e, Thread.CurrentThread));
				Add("Stop " + s.GetType().Name.Substring(6) + " " + Name(e.Result));
				// PulseAll wakes Wait, which then checks the count again.
				Monitor.PulseAll(this);
			}
		}
		void Add(string s) { lock (this) Log.Add(s); }
		/// <summary>
		/// The sender of a Stop is the command itself, read here through ILogicalCommand.
		/// </summary>
		public object[] Data(int i) => ((ILogicalCommand)Stops[i].Cmd).GetCommandData();
		/// <summary>
		/// Each Monitor.Wait allows 5 seconds for the next Stop; if none comes, the assertion fails
		/// with the expected count.
		/// </summary>
		public void Wait(int n)
		{
			lock (this)
				while (Stops.Count < n)
					Assert.True(Monitor.Wait(this, 5000), "no Stop " + n);
		}
	}

	class OwnerForm : Form, ICNSInstantiated
	{
		public readonly CNSInstance Inst;
		public OwnerForm() { Inst = new CNSInstance(this, typeof(TestRootManager)); }
		/// <summary>
		/// GetInstance returns Inst, which P1 expects the lookup from a nested button to find.
		/// </summary>
		public object GetInstance() => Inst;
	}

	public class TestRootManager : ICNSRootManager
	{
		public static TestRootManager Last;
		/// <summary>
		/// LoadProject sets this for the wait project, so tests can tell when a slow command has
		/// started.
		/// </summary>
		public static readonly ManualResetEvent Entered = new ManualResetEvent(false);
		public readonly List<string> Calls = new List<string>();
		public readonly ICNSPair RootPair = new Pair("root");
		public string ClearedOn;

		public TestRootManager() { Last = this; PLSettings = new CNSPLSettings(); }

		public event CommandExecutingEventHandler Executing;
		public ICNSNode ServerFirst { get; private set; }
		public ICNSNode ServerSecond { get; private set; }
		public bool Direction { get; set; }
		public ICNSPLSettings PLSettings { get; set; }
		public ICNSMapper Mapper { get; set; }
		public ICNSAutoMapper AutoMapper => null;
		public ManageModeInd ManageMode { get; set; }
		public IFilterComponent FilterComponent { get; set; }
		public IEnumerable<NodeId> SyncIdList { get; set; }
		public IEnumerable<NodeId> ResolveList { get; set; }
		public object ExternalScriptList => "external";

		public void SetServerFirst(ConnectionOptions o) => ServerFirst = new Srv(o);
		public void SetServerSecond(ConnectionOptions o) => ServerSecond = new Srv(o);
		public ICNSPair CreatePair(NodeId a, NodeId b) => new Pair(a.Name + "/" + b.Name);
		public ICNSMapper GetDefaultMapping() => new Map();
		/// <summary>
		/// The requested ids come back followed by an index and a foreign key.
		/// </summary>
		public IEnumerable<NodeId> GetDependentObjectsList(IEnumerable<NodeId> ids) => ids.Concat(new[] { NodeId.Create("I1", SQLObject.Index), NodeId.Create("FK1", SQLObject.ForeignKey) });
		public string[] GetList(SQLObject t) => new[] { t.ToString() };
		public ICNSPair GetRootPair() => RootPair;
		public ICNSPair GetRootPair(ICommandProgress p) { Step("GetRootPair"); return RootPair; }
		public void LoadModel(ICommandProgress p, bool b) => Step("LoadModel " + b);
		public void LoadModelForSchemaCompare(ICommandProgress p, bool a, bool b) => Step("LoadModelForSchemaCompare");
		public void ReassemblePairsTree(ICommandProgress p) => Step("ReassemblePairsTree");
		public void CreateSnapshot(ConnectionOptions o, ICommandProgress p) => Step("CreateSnapshot " + o.DataSource);
		public void SaveSourceSnapshot(string f) => Step("SaveSourceSnapshot " + f);
		public void SaveTargetSnapshot(string f) => Step("SaveTargetSnapshot " + f);
		public void LoadProject(string f, ICommandProgress p)
		{
			// The 10-second sleep gives the cancel tests a command that is still running when they
			// cancel.
			if (f == "wait") { Entered.Set(); Thread.Sleep(10000); }
			Step("LoadProject " + f);
		}
		public void SaveProject(string f, CNSProjectOptions o) => Step("SaveProject " + f);
		public ICNSScript ScriptGenerate(bool d, ICommandProgress p) => new Script("sync " + d);
		/// <summary>
		/// The sync list is joined through NodeId.ToString, so a root id T1 gives T1.
		/// </summary>
		public ICNSScript ScriptGenerate2(bool d, ICommandProgress p) => new Script("sync2 " + d + " " + string.Join(",", SyncIdList));
		public ICNSScript UnloadMigrateData(bool d, bool s) => new Script("unload " + d);
		public string ScriptExecute(bool d, ICNSScript s, ICommandProgress p) => "ran " + s.Text;
		/// <summary>
		/// The thread name recorded here shows which thread closed the root.
		/// </summary>
		public void Clear() => ClearedOn = Thread.CurrentThread.Name;

		/// <summary>
		/// Each step is recorded in Calls and raised as Executing with the value 50; its text is
		/// what Rec.Exec logs.
		/// </summary>
		void Step(string s)
		{
			Calls.Add(s);
			Executing?.Invoke(this, new CommandExecutingEventArgs(50, s));
		}
	}

	// A server node that is its own container and connection.
	class Srv : ICNSNode, ICNSContainer, ICNSConnection
	{
		public bool Connected;
		ICNSMapper m_mapper;
		public Srv(ConnectionOptions o) { Parameters = o; }
		public string Name => Parameters.DataSource;
		public SQLObject ItemType => SQLObject.Server;
		public ICNSNode ParentSchema => null;
		public ICNSConnection Connection => this;
		// Like a model container, a mapper set to null gives way to a fresh one.
		public ICNSMapper Mapper { get => m_mapper ?? (m_mapper = new Map()); set => m_mapper = value; }
		public ConnectionOptions Parameters { get; private set; }
		public ICNSVersion ServerVersion { get; set; }
		public ICNSVersion CompatibleVersion { get; set; }
		public void SetConnectionOptions(ConnectionOptions o) => Parameters = o;
		public void Connect() => Connected = true;
		/// <summary>
		/// Only names from GetDBsList are accepted; any other name throws ArgumentException and
		/// leaves CurrentDB unchanged.
		/// </summary>
		public void ChangeDatabase(string s)
		{
			if (!GetDBsList().Contains(s))
				throw new ArgumentException("No database " + s);
			Parameters.CurrentDB = s;
		}
		public ArrayList GetList(SQLObject t) => new ArrayList { t + "@" + Name };
		public string[] GetDBsList() => new[] { "DB_A", "DB_B" };
		public string[] GetSchemasList() => new[] { "S1", "S2" };
	}

	class Map : ICNSMapper
	{
		public void Add(NodeId s, NodeId t, NodeId o, MappingItemTypeInd k) { }
		public IList<ICNSMapperItem> GetCurrentMapping() => null;
		public void Clear() { }
	}

	class Pair : ICNSPair
	{
		readonly string m_sName;
		public Pair(string s) { m_sName = s; }
		/// <summary>
		/// The builder's Direction picks the suffix: true gives right and false gives left.
		/// </summary>
		public string ScriptCreate(IScriptBuilder b, bool bFull = false) => "CREATE " + m_sName + (b.Direction ? " right" : " left");
		public void ScriptDrop(IScriptBuilder b) { }
		public void ScriptAlter(IScriptBuilder b) { }
		public void Script(IScriptBuilder b) { }
		public void ScriptRefresh(IScriptBuilder b) { }
		public void ScriptRestoreSource(IScriptBuilder b) { }
		public void ScriptRecreateSource(IScriptBuilder b) { }
	}

	class Script : ICNSScript
	{
		public Script(string s) { Text = s; }
		public string Text { get; }
	}

	class Docs : ICNSComparedDocs
	{
		public string First, Second;
		public ICNSOffsetBlocks BlocksFirst { get; } = new Blocks();
		public ICNSOffsetBlocks BlocksSecond { get; } = new Blocks();
		public void BeginUpdate() { }
		public void EndUpdate() { }
		public void SetTextFirst(string s) => First = s;
		public void SetTextSecond(string s) => Second = s;
		class Blocks : Hashtable, ICNSOffsetBlocks { }
	}

	class Filter : IFilterComponent
	{
		/// <summary>
		/// The same single-id array is returned whatever bAll is.
		/// </summary>
		public readonly NodeId[] Ids = { NodeId.Create("T1", SQLObject.Table) };
		public IEnumerable<NodeId> GetCheckedIDsListSource(bool bAll) => Ids;
	}
}
