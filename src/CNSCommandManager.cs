/*
 * Acts as a front end to one command queue: each request method builds a command object from its
 * arguments, gives it the LogicalCommandArgs, attaches the caller's Stop, Start and Executing
 * handlers and enqueues it. Nothing is returned, so results reach the caller only through those
 * handlers. The queue lives in m_icnscmdqueue, which GetCommandQueue creates on first use from the
 * root manager type and the stored thread name. StartCommandQueue opens the queue and hooks
 * OnQueueEmpty, which re-raises the queue's QueueEmpty as this class's own event. Dispose undoes
 * that hook and closes the queue.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Data.Common;
using Quest.Compare.Schema.Common.PlInterfaces;
using Quest.Compare.General.SysInterfaces;
using Quest.Compare.Schema.Common.Common;
using Quest.Compare.General.Sys;
using Quest.Compare.Schema.Common.Infrastructure;

namespace Quest.Compare.Schema.Common.Pl {
  /// <summary>
  /// Implements ICNSCommandManager by passing everything to the single ICNSCommandQueue in
  /// m_icnscmdqueue. The request methods are virtual, so a derived manager can change how a request
  /// becomes a command. Queue creation in GetCommandQueue is not virtual and stays the same.
  /// </summary>
  public class CNSCommandManager : ICNSCommandManager, IDisposable {
    /// <summary>
    /// Form without a thread name: it chains to the two-argument constructor with an empty name,
    /// and GetCommandQueue later hands that name to the queue.
    /// </summary>
    public CNSCommandManager(Type typeRootMnger)
    : this(typeRootMnger, string.Empty) { }
    /// <summary>
    /// Root manager type given to every queue this manager builds and exposed through
    /// RootManagerType. It is readonly, so it stays the same across a Dispose and a later rebuild.
    /// </summary>
    readonly Type m_typeRootMnger;
    /// <summary>
    /// Name for the queue's thread, used only once: GetCommandQueue passes it to the first queue
    /// and then sets it to null, and Dispose clears it too, so any queue built afterwards receives
    /// null.
    /// </summary>
    private string m_sThreadName = string.Empty;
    /// <summary>
    /// Only stores the two values. No queue or thread exists until GetCommandQueue is first
    /// reached.
    /// </summary>
    public CNSCommandManager(Type typeRootMnger, string sThreadName) {
      m_typeRootMnger = typeRootMnger; m_sThreadName = sThreadName;
    }

    #region IDispose
    /// <summary>
    /// Same effect as Dispose(), for callers that use open/close wording.
    /// </summary>
    public void Close() {
      Dispose();
    }

    /// <summary>
    /// Teardown shared by Dispose(). With bDisposing false, it unhooks the forwarder and drops the
    /// references but leaves the queue open.
    /// </summary>
    protected virtual void Dispose(bool bDisposing) {
      // Unhooked before Close, so no QueueEmpty raised during or after closing reaches this
      // manager's subscribers.
      if(m_icnscmdqueue != null)
        m_icnscmdqueue.QueueEmpty -= OnQueueEmpty;
      // Only the disposing path calls Close on the queue.
      if(bDisposing)
        if(m_icnscmdqueue != null)
          m_icnscmdqueue.Close();
      // After this, CommandThread returns null. The next enqueuing call builds a fresh queue
      // through GetCommandQueue with a null thread name, and that queue has no QueueEmpty
      // forwarding unless StartCommandQueue runs again.
      m_icnscmdqueue = null; m_sThreadName = null;
    }

    public void Dispose() {
      Dispose(true);
    }
    #endregion

    #region ICommandQueue Members
    /// <summary>
    /// Raised by OnQueueEmpty, which fires only after StartCommandQueue has hooked the forwarder to
    /// the queue.
    /// </summary>
    public virtual event EventHandlerAdv QueueEmpty;

    public virtual Type RootManagerType {
      get { return m_typeRootMnger; }
    }

    /// <summary>
    /// Null before the queue exists and again after Dispose. Unlike the members below, it does not
    /// require the queue to exist.
    /// </summary>
    public virtual Thread CommandThread {
      get {
        if(m_icnscmdqueue != null)
          return m_icnscmdqueue.CommandThread;
        return null;
      }
    }

    /// <summary>
    /// This method, the three after it and LastExecutedCommand read m_icnscmdqueue directly instead
    /// of going through GetCommandQueue. They therefore expect the queue to exist already: call
    /// StartCommandQueue or any enqueuing method first.
    /// </summary>
    public virtual bool CanChangeThreadMode() {
      return m_icnscmdqueue.CanChangeThreadMode();
    }

    public virtual bool TrySetSycnThreadMode() {
      return m_icnscmdqueue.TrySetSycnThreadMode();
    }

    public virtual bool SetAsycnThreadMode() {
      return m_icnscmdqueue.SetAsycnThreadMode();
    }

    public virtual bool IsSyncThreadMode() {
      return m_icnscmdqueue.IsSyncThreadMode();
    }

    public virtual ILogicalCommand LastExecutedCommand { get { return m_icnscmdqueue.LastExecutedCommand; } }

    /// <summary>
    /// The one queue that every command goes to. GetCommandQueue builds it lazily and Dispose sets
    /// it back to null.
    /// </summary>
    ICNSCommandQueue m_icnscmdqueue = null;

    /// <summary>
    /// Forwards the queue's own sender and args, so subscribers see the queue, not this manager, as
    /// the sender. Nothing is raised when the event has no subscribers.
    /// </summary>
    protected void OnQueueEmpty(object oSender, EventArgsAdv e) {
      if(QueueEmpty != null)
        QueueEmpty(oSender, e);
    }

    /// <summary>
    /// Builds the queue if needed, opens it, then hooks the forwarder. Each call adds another
    /// subscription, so calling this twice makes every QueueEmpty reach subscribers twice.
    /// </summary>
    public void StartCommandQueue() {
      ICommandQueue icmdqueue = GetCommandQueue();
      icmdqueue.Open(); icmdqueue.QueueEmpty += OnQueueEmpty;
    }
    #endregion

    #region ICNSCommandManager Members

    /// <summary>
    /// All request methods below follow this pattern: get or build the queue, create the command
    /// from the arguments, give it logicalcmdargs, attach the handlers and enqueue it. Here the
    /// connection options and the bSource flag both go to the command constructor.
    /// </summary>
    public virtual void SetConnectParams(ConnectionOptions connectionopts, 
      bool bSource, CommandStopEventHandler cmdstopeventhndler, 
      LogicalCommandArgs logicalcmdargs) {
      ICNSCommandQueue icnscmdqueue = GetCommandQueue();
      if(icnscmdqueue == null)
        return;
      CNSCmdSetConnectParams cnscmdSetParams = new CNSCmdSetConnectParams(connectionopts, bSource);
      cnscmdSetParams.SetCommandAgrs(logicalcmdargs);
      // A null stop handler is not subscribed. The next five methods make the same check; from
      // SetDBName on, Stop is subscribed without it.
      if(cmdstopeventhndler != null)
        cnscmdSetParams.Stop += cmdstopeventhndler;
      icnscmdqueue.Enqueue(cnscmdSetParams);
    }

    /// <summary>
    /// The command is built from bSource alone. Because the method returns nothing, whatever the
    /// command reads can reach the caller only through the attached handlers.
    /// </summary>
    public virtual void GetConnectParams(bool bSource, CommandStopEventHandler cmdstopeventhndler, 
      LogicalCommandArgs logicalcmdargs) {
      ICNSCommandQueue icnscmdqueue = GetCommandQueue();
      if(icnscmdqueue == null)
        return;
      CNSCmdGetConnectParams cnscmdGetParams = new CNSCmdGetConnectParams(bSource);
      cnscmdGetParams.SetCommandAgrs(logicalcmdargs);
      if(cmdstopeventhndler != null)
        cnscmdGetParams.Stop += cmdstopeventhndler;
      icnscmdqueue.Enqueue(cnscmdGetParams);
    }

    /// <summary>
    /// The filter and mapper setters pass the object they receive straight to the command
    /// constructor, while the matching getters build commands with no arguments.
    /// </summary>
    public virtual void SetFilter(IFilterComponent filter, 
      CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs)
    {
      ICNSCommandQueue icnscmdqueue = GetCommandQueue();
      if(icnscmdqueue == null)
        return;
      CNSCmdSetFilter cnscmdsetFilter = new CNSCmdSetFilter(filter);
      cnscmdsetFilter.SetCommandAgrs(logicalcmdargs);
      if(cmdstopeventhndler != null)
        cnscmdsetFilter.Stop += cmdstopeventhndler;
      icnscmdqueue.Enqueue(cnscmdsetFilter);
    }

    public virtual void GetFilter(CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs)
    {
      ICNSCommandQueue icnscmdqueue = GetCommandQueue();
      if(icnscmdqueue == null)
        return;
      CNSCmdGetFilter cnscmdgetFilter = new CNSCmdGetFilter();
      cnscmdgetFilter.SetCommandAgrs(logicalcmdargs);
      if(cmdstopeventhndler != null)
        cnscmdgetFilter.Stop += cmdstopeventhndler;
      icnscmdqueue.Enqueue(cnscmdgetFilter);
    }

    public virtual void SetMapper(ICNSMapper mapper, CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs)
    {
      ICNSCommandQueue icnscmdqueue = GetCommandQueue();
      if(icnscmdqueue == null)
        return;
      CNSCmdSetMapper cnscmdsetMapper = new CNSCmdSetMapper(mapper);
      cnscmdsetMapper.SetCommandAgrs(logicalcmdargs);
      if(cmdstopeventhndler != null)
        cnscmdsetMapper.Stop += cmdstopeventhndler;
      icnscmdqueue.Enqueue(cnscmdsetMapper);
    }

    public virtual void GetMapper(CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs)
    {
      ICNSCommandQueue icnscmdqueue = GetCommandQueue();
      if(icnscmdqueue == null)
        return;
      CNSCmdGetMapper cnscmdgetMapper = new CNSCmdGetMapper();
      cnscmdgetMapper.SetCommandAgrs(logicalcmdargs);
      if(cmdstopeventhndler != null)
        cnscmdgetMapper.Stop += cmdstopeventhndler;
      icnscmdqueue.Enqueue(cnscmdgetMapper);
    }

    /// <summary>
    /// The name and the side flag both go to the command. From here on, Stop is subscribed without
    /// a null test, while Start and Executing, where a method offers them, keep theirs.
    /// </summary>
    public virtual void SetDBName(string sDBName, bool bSource, CommandStopEventHandler cmdstopeventhndler, 
      LogicalCommandArgs logicalcmdargs) {
      ICNSCommandQueue icnscmdqueue = GetCommandQueue();
      if(icnscmdqueue == null)
        return;
      CNSCmdSetDBName cnscmdSetDBName = new CNSCmdSetDBName(sDBName, bSource);
      cnscmdSetDBName.SetCommandAgrs(logicalcmdargs);
      cnscmdSetDBName.Stop += cmdstopeventhndler;
      icnscmdqueue.Enqueue(cnscmdSetDBName);
    }

    /// <summary>
    /// Carries only the side flag. Like every request method, it returns once the command is
    /// enqueued and reports through the stop handler.
    /// </summary>
    public virtual void Connect(bool bSource, CommandStopEventHandler cmdstopeventhndler, 
      LogicalCommandArgs logicalcmdargs) {
      ICNSCommandQueue icnscmdqueue = GetCommandQueue();
      if(icnscmdqueue == null)
        return;
      CNSCmdConnect cnscmdConnect = new CNSCmdConnect(bSource);
      cnscmdConnect.SetCommandAgrs(logicalcmdargs);
      cnscmdConnect.Stop += cmdstopeventhndler;
      icnscmdqueue.Enqueue(cnscmdConnect);
    }

    /// <summary>
    /// GetServer, GetDBList and GetSchemasList differ only in the command class, and each command
    /// carries just bSource.
    /// </summary>
    public virtual void GetServer(bool bSource,
      CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs) {
      ICNSCommandQueue icnscmdqueue = GetCommandQueue();
      if(icnscmdqueue == null) return;
      CNSCmdGetServer cnscmdGetServer = new CNSCmdGetServer(bSource);
      cnscmdGetServer.SetCommandAgrs(logicalcmdargs);
      cnscmdGetServer.Stop += cmdstopeventhndler;
      icnscmdqueue.Enqueue(cnscmdGetServer);
    }

    public virtual void GetDBList(bool bSource, CommandStopEventHandler cmdstopeventhndler,
      LogicalCommandArgs logicalcmdargs) {
      ICNSCommandQueue icnscmdqueue = GetCommandQueue();
      if(icnscmdqueue == null) return;
      CNSCmdGetDBList cnscmdGetDBList = new CNSCmdGetDBList(bSource);
      cnscmdGetDBList.SetCommandAgrs(logicalcmdargs);
      cnscmdGetDBList.Stop += cmdstopeventhndler;
      icnscmdqueue.Enqueue(cnscmdGetDBList);
    }

    public virtual void GetSchemasList(bool bSource,
      CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs) {
      ICNSCommandQueue icnscmdqueue = GetCommandQueue();
      if(icnscmdqueue == null) return;
      CNSCmdGetSchemasList cnscmdGetSchemasList = new CNSCmdGetSchemasList(bSource);
      cnscmdGetSchemasList.SetCommandAgrs(logicalcmdargs);
      cnscmdGetSchemasList.Stop += cmdstopeventhndler;
      icnscmdqueue.Enqueue(cnscmdGetSchemasList);
    }

    /// <summary>
    /// Unlike GetObjectsList below, this command gets only the object type and no side flag.
    /// </summary>
    public virtual void GetObjectsListRM(SQLObject sqlType, 
      CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs) {
      ICNSCommandQueue icnscmdqueue = GetCommandQueue();
      if(icnscmdqueue == null)
        return;
      CNSCmdGetObjectListRM cnsCmdGetObjectListRM = new CNSCmdGetObjectListRM(sqlType);
      cnsCmdGetObjectListRM.SetCommandAgrs(logicalcmdargs);
      cnsCmdGetObjectListRM.Stop += cmdstopeventhndler;
      icnscmdqueue.Enqueue(cnsCmdGetObjectListRM);
    }

    /// <summary>
    /// Both the side flag and the object type reach the command constructor.
    /// </summary>
    public virtual void GetObjectsList(bool bSource, SQLObject type, CommandStopEventHandler cmdstopeventhndler,
      LogicalCommandArgs logicalcmdargs) {
      ICNSCommandQueue icnscmdqueue = GetCommandQueue();
      if(icnscmdqueue == null)
        return;
      CNSCmdGetObjectsList cnsCmdGetObjectList = new CNSCmdGetObjectsList(bSource, type);
      cnsCmdGetObjectList.SetCommandAgrs(logicalcmdargs);
      cnsCmdGetObjectList.Stop += cmdstopeventhndler;
      icnscmdqueue.Enqueue(cnsCmdGetObjectList);
    }

    /// <summary>
    /// The long forms take three handlers: Stop always, and Start and Executing only when they are
    /// not null. Passing null for the latter two leaves those events unsubscribed, which is how the
    /// short overloads are built.
    /// </summary>
    public virtual void GetTreeSyncScript(bool bSyncDirection,
      CommandStopEventHandler cmdstopeventhndler, CommandStartEventHandler cmdeventhndlerStart, 
      CommandExecutingEventHandler cmdexecutinghndler, LogicalCommandArgs logicalcmdargs) {
      ICNSCommandQueue icnscmdqueue = GetCommandQueue();
      if (icnscmdqueue == null)
        return;
      CNSCmdGetTreeSyncScript cnSCmdGetTreeSyncScript = new CNSCmdGetTreeSyncScript(bSyncDirection);
      cnSCmdGetTreeSyncScript.SetCommandAgrs(logicalcmdargs);
      cnSCmdGetTreeSyncScript.Stop += cmdstopeventhndler;
      if (cmdeventhndlerStart != null)
        cnSCmdGetTreeSyncScript.Start += cmdeventhndlerStart;
      if (cmdexecutinghndler != null)
        cnSCmdGetTreeSyncScript.Executing += cmdexecutinghndler;
      icnscmdqueue.Enqueue(cnSCmdGetTreeSyncScript);
    }


    /// <summary>
    /// Same wiring as GetTreeSyncScript, but it enqueues a CNSCmdGetPairsAndScript built from the
    /// same direction flag.
    /// </summary>
    public virtual void GetTreeSyncScript2(bool bSyncDirection,
    CommandStopEventHandler cmdstopeventhndler, CommandStartEventHandler cmdeventhndlerStart,
    CommandExecutingEventHandler cmdexecutinghndler, LogicalCommandArgs logicalcmdargs)
    {
      ICNSCommandQueue icnscmdqueue = GetCommandQueue();
      if (icnscmdqueue == null)
        return;
      CNSCmdGetPairsAndScript cnSCmdGetScript = new CNSCmdGetPairsAndScript(bSyncDirection);
      cnSCmdGetScript.SetCommandAgrs(logicalcmdargs);
      cnSCmdGetScript.Stop += cmdstopeventhndler;
      if (cmdeventhndlerStart != null)
        cnSCmdGetScript.Start += cmdeventhndlerStart;
      if (cmdexecutinghndler != null)
        cnSCmdGetScript.Executing += cmdexecutinghndler;
      icnscmdqueue.Enqueue(cnSCmdGetScript);
    }

    /// <summary>
    /// Short form: passes null for Start and Executing, which the long form then skips.
    /// </summary>
    public virtual void GetTreeSyncScript(bool bSyncDirection, CommandStopEventHandler cmdstopeventhndler, 
      LogicalCommandArgs logicalcmdargs) {
      GetTreeSyncScript(bSyncDirection, cmdstopeventhndler, null, null, logicalcmdargs);
    }

    /// <summary>
    /// The script and the direction flag both go to one CNSCmdExecuteScript, and the short overload
    /// below ends up here too.
    /// </summary>
    public virtual void ExecuteScript(bool bSyncDirection,
      ICNSScript itreesyncscript, CommandStopEventHandler cmdstopeventhndler, 
      CommandStartEventHandler cmdeventhndlerStart,
      CommandExecutingEventHandler cmdexecutinghndler, LogicalCommandArgs logicalcmdargs) {
      ICNSCommandQueue icnscmdqueue = GetCommandQueue();
      if (icnscmdqueue == null)
        return;
      CNSCmdExecuteScript cnSCmdExecuteScript = new CNSCmdExecuteScript(bSyncDirection, itreesyncscript);
      cnSCmdExecuteScript.SetCommandAgrs(logicalcmdargs);
      cnSCmdExecuteScript.Stop += cmdstopeventhndler;
      if (cmdeventhndlerStart != null)
        cnSCmdExecuteScript.Start += cmdeventhndlerStart;
      if (cmdexecutinghndler != null)
        cnSCmdExecuteScript.Executing += cmdexecutinghndler;
      icnscmdqueue.Enqueue(cnSCmdExecuteScript);
    }

    public virtual void ExecuteScript(bool bSyncDirection, ICNSScript itreesyncscript, 
      CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs) {
      ExecuteScript(bSyncDirection, itreesyncscript, cmdstopeventhndler, null, null, logicalcmdargs);
    }

    /// <summary>
    /// Builds a CNSCmdFillPairTree with no constructor arguments; the command's input comes from
    /// logicalcmdargs and the handlers only.
    /// </summary>
    public virtual void FillPairTree(CommandStopEventHandler cmdstopeventhndler, CommandStartEventHandler cmdeventhndlerStart, 
    CommandExecutingEventHandler cmdexecutinghndler, LogicalCommandArgs logicalcmdargs)
    {
      ICNSCommandQueue icnscmdqueue = GetCommandQueue();
      if (icnscmdqueue == null)
        return;
      CNSCmdFillPairTree cnSCmdFillPairTree = new CNSCmdFillPairTree();
      cnSCmdFillPairTree.SetCommandAgrs(logicalcmdargs);
      cnSCmdFillPairTree.Stop += cmdstopeventhndler;
      if (cmdeventhndlerStart != null)
        cnSCmdFillPairTree.Start += cmdeventhndlerStart;
      if (cmdexecutinghndler != null)
        cnSCmdFillPairTree.Executing += cmdexecutinghndler;
      icnscmdqueue.Enqueue(cnSCmdFillPairTree);
    }

    /// <summary>
    /// Takes no LogicalCommandArgs, so unlike every other request method it never calls
    /// SetCommandAgrs on its CNSCmdLoadModel. The flag goes straight to the constructor.
    /// </summary>
    public virtual void FillPairTree2(bool needLoadSrverSecond, CommandStopEventHandler cmdstopeventhndler, CommandStartEventHandler cmdeventhndlerStart,
      CommandExecutingEventHandler cmdexecutinghndler)
    {
      ICNSCommandQueue icnscmdqueue = GetCommandQueue();
      if (icnscmdqueue == null)
        return;
      CNSCmdLoadModel cnSCmdLoadModel = new CNSCmdLoadModel(needLoadSrverSecond);
      cnSCmdLoadModel.Stop += cmdstopeventhndler;
      if (cmdeventhndlerStart != null)
        cnSCmdLoadModel.Start += cmdeventhndlerStart;
      if (cmdexecutinghndler != null)
        cnSCmdLoadModel.Executing += cmdexecutinghndler;
      icnscmdqueue.Enqueue(cnSCmdLoadModel);
    }

    /// <summary>
    /// Short form that passes null for Start and Executing.
    /// </summary>
    public virtual void FillPairTree(CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs) {
      FillPairTree(cmdstopeventhndler, null, null, logicalcmdargs);
    }



    /// <summary>
    /// Same pattern as FillPairTree with a CNSCmdReassemblePairsTree. The short overload below
    /// passes null for the optional handlers.
    /// </summary>
    public virtual void ReassemblePairsTree(CommandStopEventHandler cmdstopeventhndler, CommandStartEventHandler cmdeventhndlerStart, 
      CommandExecutingEventHandler cmdexecutinghndler, LogicalCommandArgs logicalcmdargs) {
      ICNSCommandQueue icnscmdqueue = GetCommandQueue();
      if (icnscmdqueue == null)
        return;
      CNSCmdReassemblePairsTree cnSCmdReassemblePairsTree = new CNSCmdReassemblePairsTree();
      cnSCmdReassemblePairsTree.SetCommandAgrs(logicalcmdargs);
      cnSCmdReassemblePairsTree.Stop += cmdstopeventhndler;
      if (cmdeventhndlerStart != null)
        cnSCmdReassemblePairsTree.Start += cmdeventhndlerStart;
      if (cmdexecutinghndler != null)
        cnSCmdReassemblePairsTree.Executing += cmdexecutinghndler;
      icnscmdqueue.Enqueue(cnSCmdReassemblePairsTree);
    }

    public virtual void ReassemblePairsTree(CommandStopEventHandler cmdstopeventhndler, 
      LogicalCommandArgs logicalcmdargs) {
      ReassemblePairsTree(cmdstopeventhndler, null, null, logicalcmdargs);
    }

    /// <summary>
    /// Same pattern again with a CNSCmdGetRootPair, which also takes no constructor arguments.
    /// </summary>
    public virtual void GetRootPair(CommandStopEventHandler cmdstopeventhndler, CommandStartEventHandler cmdeventhndlerStart,
    CommandExecutingEventHandler cmdexecutinghndler, LogicalCommandArgs logicalcmdargs)
    {
      ICNSCommandQueue icnscmdqueue = GetCommandQueue();
      if (icnscmdqueue == null)
        return;
      CNSCmdGetRootPair cnSCmdGetRootPair = new CNSCmdGetRootPair();
      cnSCmdGetRootPair.SetCommandAgrs(logicalcmdargs);
      cnSCmdGetRootPair.Stop += cmdstopeventhndler;
      if (cmdeventhndlerStart != null)
        cnSCmdGetRootPair.Start += cmdeventhndlerStart;
      if (cmdexecutinghndler != null)
        cnSCmdGetRootPair.Executing += cmdexecutinghndler;
      icnscmdqueue.Enqueue(cnSCmdGetRootPair);
    }

    public virtual void GetRootPair(CommandStopEventHandler cmdstopeventhndler, 
      LogicalCommandArgs logicalcmdargs) {
      GetRootPair(cmdstopeventhndler, null, null, logicalcmdargs);
      }

    /// <summary>
    /// Both node ids and the compared documents go to the command exactly as they are received.
    /// </summary>
    public virtual void GetDDLScripts(NodeId firstId, NodeId secondId, ICNSComparedDocs icnsncompareddocs,
      CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs) {
      ICNSCommandQueue icnscmdqueue = GetCommandQueue();
      if (icnscmdqueue == null)
        return;
      CNSCmdGetDDLScripts cnSCmdGetDDLScripts = new CNSCmdGetDDLScripts(firstId, secondId, icnsncompareddocs);
      cnSCmdGetDDLScripts.SetCommandAgrs(logicalcmdargs);
      cnSCmdGetDDLScripts.Stop += cmdstopeventhndler;
      icnscmdqueue.Enqueue(cnSCmdGetDDLScripts);
    }

    /// <summary>
    /// The caller's builder is passed to the command constructor together with the node id.
    /// </summary>
    public virtual void GetNodeSyncScript(NodeId fullId, IScriptBuilder iscriptbuilder,
      CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs) {
      ICNSCommandQueue icnscmdqueue = GetCommandQueue();
      if (icnscmdqueue == null)
        return;
      CNSCmdGetNodeSyncScript cnSCmdGetNodeSyncScript = new CNSCmdGetNodeSyncScript(fullId, iscriptbuilder);
      cnSCmdGetNodeSyncScript.SetCommandAgrs(logicalcmdargs);
      cnSCmdGetNodeSyncScript.Stop += cmdstopeventhndler;
      icnscmdqueue.Enqueue(cnSCmdGetNodeSyncScript);
    }

    /// <summary>
    /// The sequence of selected ids is handed to the command without being enumerated here.
    /// </summary>
    public virtual void GetDependentObjectList(bool bDirection, IEnumerable<NodeId> selectedItems, CommandStopEventHandler cmdstopeventhndler,
      LogicalCommandArgs logicalcmdargs) {
      ICNSCommandQueue icnscmdqueue = GetCommandQueue();
      if(icnscmdqueue == null)
        return;
      CNSCmdGetDependentObjectList cmd = new CNSCmdGetDependentObjectList(bDirection, selectedItems);
      cmd.SetCommandAgrs(logicalcmdargs);
      cmd.Stop += cmdstopeventhndler;
      icnscmdqueue.Enqueue(cmd);
    }

    /// <summary>
    /// Builds a CNSCmdGetPLSettings with no constructor arguments.
    /// </summary>
    public virtual void GetPLSettings(CommandStopEventHandler cmdstopeventhndler,
      LogicalCommandArgs logicalcmdargs) {
      ICNSCommandQueue icnscmdqueue = GetCommandQueue();
      if(icnscmdqueue == null)
        return;
      CNSCmdGetPLSettings cnscmd = new CNSCmdGetPLSettings();
      cnscmd.SetCommandAgrs(logicalcmdargs);
      cnscmd.Stop += cmdstopeventhndler;
      icnscmdqueue.Enqueue(cnscmd);
    }
    /// <summary>
    /// The two SetPLSettings overloads differ only in whether a ManageModeInd reaches the command
    /// constructor.
    /// </summary>
    public virtual void SetPLSettings(ICNSPLSettings icnsplsettings,
      CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs) {
      ICNSCommandQueue icnscmdqueue = GetCommandQueue();
      if(icnscmdqueue == null)
        return;
      CNSCmdSetPLSettings cnscmd = new CNSCmdSetPLSettings(icnsplsettings);
      cnscmd.SetCommandAgrs(logicalcmdargs);
      cnscmd.Stop += cmdstopeventhndler;
      icnscmdqueue.Enqueue(cnscmd);
    }

    public virtual void SetPLSettings(ICNSPLSettings icnsplsettings, ManageModeInd indManageMode,
      CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs)
    {
      ICNSCommandQueue icnscmdqueue = GetCommandQueue();
      if (icnscmdqueue == null)
        return;
      CNSCmdSetPLSettings cnscmd = new CNSCmdSetPLSettings(icnsplsettings, indManageMode);
      cnscmd.SetCommandAgrs(logicalcmdargs);
      cnscmd.Stop += cmdstopeventhndler;
      icnscmdqueue.Enqueue(cnscmd);
    }
    /// <summary>
    /// The file name and settings both go to the command. Start and Executing are optional, as in
    /// the other long forms.
    /// </summary>
    public virtual void LoadProject(string sFileName, ICNSPLSettings settings, 
      CommandStopEventHandler cmdstopeventhndler, CommandStartEventHandler cmdeventhndlerStart,
      CommandExecutingEventHandler cmdexecutinghndler, LogicalCommandArgs logicalcmdargs) {
      ICNSCommandQueue icnscmdqueue = GetCommandQueue();
      if(icnscmdqueue == null)
        return;
      CNSCmdLoadProject cnscmd = new CNSCmdLoadProject(sFileName, settings);
      cnscmd.SetCommandAgrs(logicalcmdargs);
      cnscmd.Stop += cmdstopeventhndler;
      if(cmdeventhndlerStart != null)
        cnscmd.Start += cmdeventhndlerStart;
      if(cmdexecutinghndler != null)
        cnscmd.Executing += cmdexecutinghndler;
      icnscmdqueue.Enqueue(cnscmd);
    }

    /// <summary>
    /// The file name and project options go to the command constructor. This method has no Start or
    /// Executing handlers.
    /// </summary>
    public virtual void SaveProject(string sFileName, CNSProjectOptions cnsprojoptions,
      CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs) {
      ICNSCommandQueue icnscmdqueue = GetCommandQueue();
      if(icnscmdqueue == null)
        return;
      CNSCmdSaveProject cnscmd = new CNSCmdSaveProject(sFileName, cnsprojoptions);
      cnscmd.SetCommandAgrs(logicalcmdargs);
      cnscmd.Stop += cmdstopeventhndler;
      icnscmdqueue.Enqueue(cnscmd);
    }
    /// <summary>
    /// The connection options go to the command. The three-argument overload below passes null for
    /// Start and Executing.
    /// </summary>
    public virtual void CreateSnapshot(ConnectionOptions connectionopts, 
      CommandStopEventHandler cmdstopeventhndler, CommandStartEventHandler cmdeventhndlerStart,
      CommandExecutingEventHandler cmdexecutinghndler, LogicalCommandArgs logicalcmdargs) {
      ICNSCommandQueue icnscmdqueue = GetCommandQueue();
      if(icnscmdqueue == null)
        return;
      CNSCmdCreateSnapshot cnscmd = new CNSCmdCreateSnapshot(connectionopts);
      cnscmd.SetCommandAgrs(logicalcmdargs);
      cnscmd.Stop += cmdstopeventhndler;
      if (cmdeventhndlerStart != null)
        cnscmd.Start += cmdeventhndlerStart;
      if(cmdexecutinghndler != null)
        cnscmd.Executing += cmdexecutinghndler;
      icnscmdqueue.Enqueue(cnscmd);
    }

    public virtual void CreateSnapshot(ConnectionOptions connectionopts,
      CommandStopEventHandler cmdstopeventhndler, LogicalCommandArgs logicalcmdargs) {
      CreateSnapshot(connectionopts, cmdstopeventhndler, null, null, logicalcmdargs);
    }

    /// <summary>
    /// The side flag and file name go to the command constructor.
    /// </summary>
    public virtual void SaveSnapshot(bool bSource, string sFileName, CommandStopEventHandler cmdstopeventhndler,
      LogicalCommandArgs logicalcmdargs) {
      ICNSCommandQueue icnscmdqueue = GetCommandQueue();
      if(icnscmdqueue == null)
        return;
      CNSCmdSaveSnapshot cnscmd = new CNSCmdSaveSnapshot(bSource, sFileName);
      cnscmd.SetCommandAgrs(logicalcmdargs);
      cnscmd.Stop += cmdstopeventhndler;
      icnscmdqueue.Enqueue(cnscmd);
    }

    public void SetCommander(ICNSCommander icnscmder) {
    }

    /// <summary>
    /// Also builds the queue if none exists, then asks the queue to cancel. The queue decides which
    /// command counts as current.
    /// </summary>
    public void CancelCurrentCommand() {
      ICNSCommandQueue icnscmdqueue = GetCommandQueue();
      if(icnscmdqueue == null)
        return;
      icnscmdqueue.CancelCurrentCommand();
    }
    #endregion

    /// <summary>
    /// The only place the queue is created. The first call builds a CNSCommandQueue from
    /// RootManagerType and the stored thread name, and later calls return that same instance until
    /// Dispose clears it. Example: constructed with the name "Worker", the first queue gets
    /// "Worker", and any queue rebuilt after Dispose gets null.
    /// </summary>
    protected ICNSCommandQueue GetCommandQueue() {
      if(m_icnscmdqueue == null) {
        m_icnscmdqueue = new CNSCommandQueue(RootManagerType, m_sThreadName); 
        // Cleared so that the name is used for one queue only.
        m_sThreadName = null;
      }
      return m_icnscmdqueue;
    }

  }
}
