/*
 * Declares the contracts between callers and the comparison engine. ICNSRootManager holds the
 * model of two databases with their settings, mapping and filter, and its loading, snapshot,
 * project and script methods take an ICommandProgress. ICNSCommandManager takes requests that each
 * name a CommandStopEventHandler. All of them except FillPairTree2 also take a LogicalCommandArgs,
 * which is the context a CommandStopEventArgs hands back through CommandArgs.
 * ICNSCmdManagersFactory gives out managers by CNSCmdManagersAction. The script, name, settings
 * and filter interfaces carry data between these parts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

using Quest.Compare.General.SysInterfaces;

namespace Quest.Compare.Schema.Common.PlInterfaces
{
	#region Model
	/// <summary>
	/// The engine's model of the two databases being compared; the engine module hands in the
	/// concrete type.
	/// </summary>
	public interface ICNSRootManager
	{
		/// <summary>
		/// ProgressiveCommand.RaiseExecuting matches this delegate. It can be attached here to
		/// raise the same progress again with the command as sender.
		/// </summary>
		event CommandExecutingEventHandler Executing;

		ICNSNode ServerFirst { get; }
		ICNSNode ServerSecond { get; }
		bool Direction { get; set; }
		ICNSPLSettings PLSettings { get; set; }
		ICNSMapper Mapper { get; set; }
		ICNSAutoMapper AutoMapper { get; }
		ManageModeInd ManageMode { get; set; }
		IFilterComponent FilterComponent { get; set; }
		IEnumerable<NodeId> SyncIdList { get; set; }
		IEnumerable<NodeId> ResolveList { get; set; }
		object ExternalScriptList { get; }

		void SetServerFirst(ConnectionOptions connectionopts);
		void SetServerSecond(ConnectionOptions connectionopts);
		ICNSPair CreatePair(NodeId idFirst, NodeId idSecond);
		ICNSMapper GetDefaultMapping();
		IEnumerable<NodeId> GetDependentObjectsList(IEnumerable<NodeId> selectedItems);
		string[] GetList(SQLObject indType);
		ICNSPair GetRootPair();
		/// <summary>
		/// ProgressiveCommand.GetProgress returns the command itself, so a ProgressiveCommand can
		/// be passed wherever an ICommandProgress is taken.
		/// </summary>
		ICNSPair GetRootPair(ICommandProgress icmdprogress);
		void LoadModel(ICommandProgress icmdprogress, bool bLoadServerSecond);
		void LoadModelForSchemaCompare(ICommandProgress icmdprogress, bool bFirst, bool bSecond);
		void ReassemblePairsTree(ICommandProgress icmdprogress);
		void CreateSnapshot(ConnectionOptions connectionopts, ICommandProgress icmdprogress);
		void SaveSourceSnapshot(string sFileName);
		void SaveTargetSnapshot(string sFileName);
		void LoadProject(string sFileName, ICommandProgress icmdprogress);
		void SaveProject(string sFileName, CNSProjectOptions cnsprojoptions);
		/// <summary>
		/// ScriptGenerate2 has the same parameters and result as ScriptGenerate; only the name
		/// tells them apart.
		/// </summary>
		ICNSScript ScriptGenerate(bool bSyncDirection, ICommandProgress icmdprogress);
		ICNSScript ScriptGenerate2(bool bSyncDirection, ICommandProgress icmdprogress);
		ICNSScript UnloadMigrateData(bool bSyncDirection, bool bSource);
		/// <summary>
		/// The script is passed in as an ICNSScript, and the result comes back as a string.
		/// </summary>
		string ScriptExecute(bool bSyncDirection, ICNSScript icnsscript, ICommandProgress icmdprogress);
		/// <summary>
		/// Frees the manager's resources; called on the command thread as it ends.
		/// </summary>
		void Clear();
	}

	public interface ICNSAutoMapper
	{
		void AddMapping();
	}

	public interface ICNSNode
	{
		string Name { get; }
		SQLObject ItemType { get; }
		ICNSNode ParentSchema { get; }
		ICNSConnection Connection { get; }
	}

	public interface ICNSContainer
	{
		ICNSMapper Mapper { get; set; }
	}

	public interface ICNSConnection
	{
		ConnectionOptions Parameters { get; }
		ICNSVersion ServerVersion { get; set; }
		ICNSVersion CompatibleVersion { get; set; }
		void SetConnectionOptions(ConnectionOptions connectionOptions);
		void Connect();
		void ChangeDatabase(string sDatabase);
		/// <summary>
		/// This returns an ArrayList, while ICNSRootManager.GetList gives a string[] for the same
		/// SQLObject argument.
		/// </summary>
		ArrayList GetList(SQLObject type);
		string[] GetDBsList();
		string[] GetSchemasList();
	}

	public interface ICNSPair
	{
		/// <summary>
		/// bFull is optional. C# compiles its default of false into each call, so a changed default
		/// reaches a caller only when that caller is recompiled.
		/// </summary>
		string ScriptCreate(IScriptBuilder iscriptbuilder, bool bFull = false);
		void ScriptDrop(IScriptBuilder iscriptbuilder);
		void ScriptAlter(IScriptBuilder iscriptbuilder);
		void Script(IScriptBuilder iscriptbuilder);
		void ScriptRefresh(IScriptBuilder iscriptbuilder);
		void ScriptRestoreSource(IScriptBuilder iscriptbuilder);
		void ScriptRecreateSource(IScriptBuilder iscriptbuilder);
	}

	public interface IReferenceGraphNode
	{
		NodeId Id { get; }
	}

	public interface ICNSComparedDocs
	{
		/// <summary>
		/// Both sides are ICNSOffsetBlocks, which are plain IDictionary maps of blocks by key, the
		/// same type that IScriptBuilder.Blocks takes.
		/// </summary>
		ICNSOffsetBlocks BlocksFirst { get; }
		ICNSOffsetBlocks BlocksSecond { get; }
		void BeginUpdate();
		void EndUpdate();
		void SetTextFirst(string sText);
		void SetTextSecond(string sText);
	}

	/// <summary>
	/// Text blocks of a script, by key.
	/// </summary>
	public interface ICNSOffsetBlocks : IDictionary
	{
	}
	#endregion Model

	#region Scripts
	public interface ICNSScript
	{
		string Text { get; }
	}

	public interface ICNSActionsBlock
	{
	}

	public interface IScriptAction
	{
		IList<string> GetScript();
		IEnumerable<string> Messages { get; }
	}

	public interface IScriptBuilder
	{
		bool Direction { get; set; }
		ICNSOffsetBlocks Blocks { get; set; }
		IList<string> BuiltScriptList { get; }
		void InitBuilder();
		void Append(string sText);
	}
	#endregion Scripts

	#region Names
	public interface ICNSMapper
	{
		/// <summary>
		/// Each mapping links a source to a target under an owner. The MappingItemTypeInd value is
		/// stored with the link.
		/// </summary>
		void Add(NodeId sourceId, NodeId targetId, NodeId ownerId, MappingItemTypeInd indMappingItemType);
		IList<ICNSMapperItem> GetCurrentMapping();
		void Clear();
	}

	public interface ICNSMapperItem
	{
		NodeId SourceID { get; }
		NodeId TargetID { get; }
	}

	public interface ICNSFullName
	{
		string Schema { get; }
		string Name { get; }
		string NameContext { get; }
	}

	public interface ICNSObjType
	{
		SQLObject TypeCode { get; }
		DBInd DBType { get; }
	}

	public interface ICNSVersion
	{
		int Major { get; }
		int Minor { get; }
		int BuildNumber { get; }
		/// <summary>
		/// This Clone is typed as ICNSVersion. ICloneable.Clone, which ICNSPLSettings inherits,
		/// returns object and needs a cast.
		/// </summary>
		ICNSVersion Clone();
	}

	public interface ICNSItemsList : IList
	{
	}

	public interface ICNSComparable
	{
		/// <summary>
		/// The settings travel with the target, so a comparison can be made to depend on the
		/// current options.
		/// </summary>
		bool IsEquals(object oTarget, ICNSPLSettings plSettings);
	}

	public interface ICNSPrintable
	{
		string Print(QuotingTypeInd indQuoting);
	}
	#endregion Names

	#region Settings and logging
	/// <summary>
	/// Options are keyed by PlOptionIdx and passed as object, so the compiler does not check a
	/// value's type. The example reads key 64, ScriptSeparator, from a fresh CNSPLSettings.
	/// </summary>
	public interface ICNSPLSettings : ICloneable
	{
		void SetOption(PlOptionIdx indOption, object oValue);
		object GetOption(PlOptionIdx indOption);
		bool GetBoolean(PlOptionIdx indOption);
	}

	public interface ICNSPLLogger
	{
		/// <summary>
		/// The assembly and resource name form the same pair that the ResourceHelper constructor
		/// reads a .resources table from.
		/// </summary>
		void Init(ILogger iLogger, System.Reflection.Assembly asmExecuting, string sResourseName);
		string GetResString(string sKey);
	}

	public interface ICNSSwitcher
	{
		/// <summary>
		/// ProgressSteps names only NONE. SQLObject, per its own comment, is cast here for the
		/// numbers 0 to 96.
		/// </summary>
		ProgressSteps GetProgressStep(SQLObject indObjType);
		string GetTypeName(SQLObject indObjType);
	}
	#endregion Settings and logging

	#region Commands
	public interface ICNSCommandQueue : ICommandQueue
	{
		/// <summary>
		/// This extends the plain command queue with access to the root manager that its commands
		/// work on.
		/// </summary>
		ICNSRootManager GetDBManager();
	}

	public interface ICNSCommandManager
	{
		/// <summary>
		/// These members match ICommandQueue by name and type. In CommandQueue, a change of thread
		/// mode is refused while a command runs or waits, and a cancel reaches only a SafeCommand
		/// inside its try.
		/// </summary>
		event EventHandlerAdv QueueEmpty;
		Thread CommandThread { get; }
		ILogicalCommand LastExecutedCommand { get; }
		bool CanChangeThreadMode();
		bool TrySetSycnThreadMode();
		bool SetAsycnThreadMode();
		bool IsSyncThreadMode();
		void StartCommandQueue();
		void Close();
		void SetCommander(ICNSCommander icnscmder);
		void CancelCurrentCommand();

		/// <summary>
		/// Each request names the stop handler that gets the outcome. The LogicalCommandArgs is the
		/// object a SafeCommand hands to Stop through SetCommandAgrs.
		/// </summary>
		void SetConnectParams(ConnectionOptions connectionopts, bool bSource, CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs);
		void GetConnectParams(bool bSource, CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs);
		void SetFilter(IFilterComponent filter, CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs);
		void GetFilter(CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs);
		void SetMapper(ICNSMapper mapper, CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs);
		void GetMapper(CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs);
		void SetDBName(string sDBName, bool bSource, CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs);
		void Connect(bool bSource, CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs);
		void GetServer(bool bSource, CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs);
		void GetDBList(bool bSource, CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs);
		void GetSchemasList(bool bSource, CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs);
		void GetObjectsListRM(SQLObject sqlType, CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs);
		void GetObjectsList(bool bSource, SQLObject type, CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs);
		/// <summary>
		/// The start and executing handlers have the delegate types of SafeCommand.Start and
		/// ProgressiveCommand.Executing.
		/// </summary>
		void GetTreeSyncScript(bool bSyncDirection, CommandStopEventHandler cmdstopeventhndler, CommandStartEventHandler cmdeventhndlerStart, CommandExecutingEventHandler cmdexecutinghndler, LogicalCommandArgs logicalcmdargs);
		void GetTreeSyncScript2(bool bSyncDirection, CommandStopEventHandler cmdstopeventhndler, CommandStartEventHandler cmdeventhndlerStart, CommandExecutingEventHandler cmdexecutinghndler, LogicalCommandArgs logicalcmdargs);
		void ExecuteScript(bool bSyncDirection, ICNSScript itreesyncscript, CommandStopEventHandler cmdstopeventhndler, CommandStartEventHandler cmdeventhndlerStart, CommandExecutingEventHandler cmdexecutinghndler, LogicalCommandArgs logicalcmdargs);
		void FillPairTree(CommandStopEventHandler cmdstopeventhndler, CommandStartEventHandler cmdeventhndlerStart, CommandExecutingEventHandler cmdexecutinghndler, LogicalCommandArgs logicalcmdargs);
		/// <summary>
		/// FillPairTree2 alone has no LogicalCommandArgs parameter, so a caller has no argument
		/// here through which to pass its own context.
		/// </summary>
		void FillPairTree2(bool needLoadSrverSecond, CommandStopEventHandler cmdstopeventhndler, CommandStartEventHandler cmdeventhndlerStart, CommandExecutingEventHandler cmdexecutinghndler);
		void ReassemblePairsTree(CommandStopEventHandler cmdstopeventhndler, CommandStartEventHandler cmdeventhndlerStart, CommandExecutingEventHandler cmdexecutinghndler, LogicalCommandArgs logicalcmdargs);
		void GetRootPair(CommandStopEventHandler cmdstopeventhndler, CommandStartEventHandler cmdeventhndlerStart, CommandExecutingEventHandler cmdexecutinghndler, LogicalCommandArgs logicalcmdargs);
		void GetDDLScripts(NodeId firstId, NodeId secondId, ICNSComparedDocs icnsncompareddocs, CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs);
		void GetNodeSyncScript(NodeId fullId, IScriptBuilder iscriptbuilder, CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs);
		void GetDependentObjectList(bool bDirection, IEnumerable<NodeId> selectedItems, CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs);
		void GetPLSettings(CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs);
		void SetPLSettings(ICNSPLSettings icnsplsettings, CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs);
		/// <summary>
		/// This overload also takes a ManageModeInd, the type of ICNSRootManager.ManageMode.
		/// </summary>
		void SetPLSettings(ICNSPLSettings icnsplsettings, ManageModeInd indManageMode, CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs);
		void LoadProject(string sFileName, ICNSPLSettings settings, CommandStopEventHandler cmdstopeventhndler, CommandStartEventHandler cmdeventhndlerStart, CommandExecutingEventHandler cmdexecutinghndler, LogicalCommandArgs logicalcmdargs);
		void SaveProject(string sFileName, CNSProjectOptions cnsprojoptions, CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs);
		void CreateSnapshot(ConnectionOptions connectionopts, CommandStopEventHandler cmdstopeventhndler, CommandStartEventHandler cmdeventhndlerStart, CommandExecutingEventHandler cmdexecutinghndler, LogicalCommandArgs logicalcmdargs);
		void SaveSnapshot(bool bSource, string sFileName, CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs);
	}

	public interface ICNSCmdManagersFactory
	{
		/// <summary>
		/// A Type rather than an instance, so the factory is handed the root manager's class, not
		/// an object.
		/// </summary>
		Type DefaultRootManagerType { get; set; }
		/// <summary>
		/// Aliased actions share values, so InitCommandManager1 and CreateNew_First reach this
		/// method as the same number, 0.
		/// </summary>
		ICNSCommandManager GetCommandManager(CNSCmdManagersAction action, object oParam1, object oParam2);
		void Modify(CNSCmdManagersAction action);
		void Clear();
	}

	/// <summary>
	/// The control that issues requests to a command manager.
	/// </summary>
	public interface ICNSCommander
	{
	}

	/// <summary>
	/// A control that owns a CNSInstance.
	/// </summary>
	public interface ICNSInstantiated
	{
		object GetInstance();
	}

	public interface ICNSCtlParameters
	{
	}
	#endregion Commands

	#region Filters
	public interface IFilterComponent
	{
		IEnumerable<NodeId> GetCheckedIDsListSource(bool bAll);
	}

	public interface IFilterColumn
	{
	}

	public interface INodeMigrationInfo
	{
	}

	/// <summary>
	/// Returns a string array for one SQLObject, the same result shape as ICNSRootManager.GetList,
	/// but it also takes a sender.
	/// </summary>
	public delegate string[] GetCollectionListEventHandler(object sender, SQLObject indType);
	#endregion Filters

	/// <summary>
	/// Project options; handed on to the root manager as they are.
	/// </summary>
	public class CNSProjectOptions
	{
	}
}
