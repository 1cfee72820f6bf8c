using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;

using Quest.Compare.General.SysInterfaces;
using Quest.Compare.General.Sys;
using Quest.Compare.Schema.Common.PlInterfaces;

using System.Windows.Forms;

namespace Quest.Compare.Schema.Common.Pl
{
    /// <summary>
    /// CNSCommander.
    /// </summary>
    [ToolboxItem(false)]
    public class CNSCommander : Control, ICNSCommander
    {
        private ICNSCommandManager m_icnscmdmngr;
        private ICNSCmdManagersFactory m_icnscmdmanagersfactory;
        private string m_sThreadName = c_sDefaultThreadName;
        private const string c_sDefaultThreadName = "SchemaDBModel"; 

        private System.Threading.Thread m_threadOwner;

        #region Constructors
                
        /// <summary>
        /// Default constructor.
        /// </summary>
        public CNSCommander() : base()
        {
            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            InitializeComponentOwn();
        }

       /// <summary>
        /// Additional initializations.
        /// </summary>
        private void InitializeComponentOwn()
        {
            // The control carries no UI, so it takes no part in tab navigation.
            TabStop = false;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True DO clean up unmanaged and managed
        /// resources; false to clean up only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Only the current manager is detached from. QueueEmpty is attached only in
            // CreateCmdManager, so a manager set with SetCurrentCmdManager, or one replaced
            // earlier, is not touched here.
            if(m_icnscmdmngr != null)
            {
                // Detaching first keeps the manager from calling OnQueueEmpty on a disposed
                // control.
                m_icnscmdmngr.QueueEmpty -= new EventHandlerAdv(OnQueueEmpty);
            }


            // The references are dropped but the managers are not closed; CloseCmdManagers does
            // that.
            m_icnscmdmanagersfactory = null;
            m_icnscmdmngr = null;

            base.Dispose(disposing);
        }

        #endregion

        #region Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {}

        #endregion

        #region Public member methods

        /// <summary>
        /// Backgroung thread name of control.
        /// </summary>
        [Category("Program Logic")]
        [Description("Background thread name of the program logic.")]
        [DefaultValue(c_sDefaultThreadName)]
        public virtual string ThreadName
        {
            get{return m_sThreadName;}
            set{m_sThreadName = value;}
        }

        /// <summary>
        /// Background thread of the current command manager.
        /// </summary>
        public virtual System.Threading.Thread CommandThread
        {
            get
            {
                // Returns null until a manager has been created or set.
                if(m_icnscmdmngr != null )
                    return m_icnscmdmngr.CommandThread;
                return null;
            }
        }

        /// <summary>
        /// Get permit to change working thread mode.
        /// </summary>
        /// <returns>True if allow, false - otherwise.</returns>
        public virtual bool CanChangeThreadMode()
        {
            // The thread mode members call the manager directly with no null check. A manager must
            // have been created or set first.
            return m_icnscmdmngr.CanChangeThreadMode();
        }

        /// <summary>
        /// Set synchronize working thread mode.
        /// </summary>
        /// <returns>True if success, false - otherwise.</returns>
        public virtual bool TrySetSycnThreadMode()
        {
            return m_icnscmdmngr.TrySetSycnThreadMode();
        }

        /// <summary>
        /// Set asycnchronize working thread mode.
        /// </summary>
        /// <returns>True if success, false - otherwise.</returns>
        public virtual bool SetAsycnThreadMode()
        {
            return m_icnscmdmngr.SetAsycnThreadMode();
        }

        /// <summary>
        /// Synchronize thread mode.
        /// </summary>
        /// <returns>True if synchronize, false - otherwise.</returns>
        public virtual bool IsSyncThreadMode()
        {
            return m_icnscmdmngr.IsSyncThreadMode();
        }

        /// <summary>
        /// Get last executed command
        /// </summary>
        public virtual ILogicalCommand LastExecutedCommand
        {
            // Like the thread mode methods, this needs a current manager.
            get{return m_icnscmdmngr.LastExecutedCommand;}
        }
        #endregion 
  
        #region Events
        /// <summary>
        /// CmdStart event handler.
        /// </summary>
        public virtual event CmdStartEventHandler CmdStart
            ;

        /// <summary>
        /// CmdExecuting event handler.
        /// </summary>
        public virtual event CmdExecutingEventHandler CmdExecuting
            ;

         /// <summary>
        /// CmdStop event handler.
        /// </summary>
        public virtual event CmdStopEventHandler CmdStop
            ;

       /// <summary>
        /// CNS queue empty event.
        /// </summary>
        public virtual event EventHandlerAdv QueueEmpty
            ;

        #endregion

        #region Application Logic

        /// <summary>
        /// Trigger Thread.
        /// </summary>
        public virtual void Start()
        {
            // Every request method follows the same pattern. With no current manager it returns
            // without queuing anything. No stop event is raised then, so callers waiting for
            // CmdStop get nothing.
            ICNSCommandManager icnscmdmngr = GetCurrentCmdManager();

            if(icnscmdmngr == null) return;

            // Starts the manager's command queue.
            icnscmdmngr.StartCommandQueue();
        }

        /// <summary>
        /// Set source/target connection params.
        /// </summary>
        /// <param name="connectionopts">Connection options.</param>
		/// <param name="bSource">Direction. True - source, false - target.</param>
        public virtual void SetConnectParams(ConnectionOptions connectionopts, bool bSource, LogicalCommandArgs logicalcmdargs)
        {
            ICNSCommandManager icnscmdmngr = GetCurrentCmdManager();
            
            if(icnscmdmngr == null) return;
            
            icnscmdmngr.SetConnectParams(connectionopts, bSource, 
                new CommandStopEventHandler(OnCommandStop), logicalcmdargs);
        }

        /// <summary>
        /// Set source/target filter.
        /// </summary>
        /// <param name="filter">Filter component.</param>
        public virtual void SetFilter(IFilterComponent filter, LogicalCommandArgs logicalcmdargs)
        {
            ICNSCommandManager icnscmdmngr = GetCurrentCmdManager();
            if(icnscmdmngr == null) return;
          
            icnscmdmngr.SetFilter(filter, 
                new CommandStopEventHandler(OnCommandStop), logicalcmdargs);
        }

        /// <summary>
        /// Set source/target mapper.
        /// </summary>
        /// <param name="mapper">Mapper component.</param>
        public virtual void SetMapper(ICNSMapper mapper, LogicalCommandArgs logicalcmdargs)
        {
            ICNSCommandManager icnscmdmngr = GetCurrentCmdManager();
            
            if(icnscmdmngr == null) return;
            
            icnscmdmngr.SetMapper(mapper, 
                new CommandStopEventHandler(OnCommandStop), logicalcmdargs);
        }


        /// <summary>
        /// Get source/target filter.
        /// </summary>
        public virtual void GetFilter(LogicalCommandArgs logicalcmdargs)
        {
            ICNSCommandManager icnscmdmngr = GetCurrentCmdManager();
            if(icnscmdmngr == null) return;

            icnscmdmngr.GetFilter(new CommandStopEventHandler(OnCommandStop), logicalcmdargs);
        }

        /// <summary>
        /// Get source/target mapper.
        /// </summary>
        public virtual void GetMapper(LogicalCommandArgs logicalcmdargs)
        {
            ICNSCommandManager icnscmdmngr = GetCurrentCmdManager();
            if(icnscmdmngr == null) return;

            icnscmdmngr.GetMapper(new CommandStopEventHandler(OnCommandStop), logicalcmdargs);
        }

        /// <summary>
        /// Get source/target connection params.
		/// <param name="bSource">Direction. True - source, false - target.</param>
        /// </summary>
        public virtual void GetConnectParams(bool bSource, LogicalCommandArgs logicalcmdargs)
        {
            ICNSCommandManager icnscmdmngr = GetCurrentCmdManager();
            if(icnscmdmngr == null) return;

            icnscmdmngr.GetConnectParams(bSource, 
                new CommandStopEventHandler(OnCommandStop), logicalcmdargs);
        }

        /// <summary>
        /// Set source/target database name.
        /// </summary>
        /// <param name="sDBName">Database name.</param>
		/// <param name="bSource">Direction. True - source, false - target.</param>
        public virtual void SetDBName(string sDBName, bool bSource, LogicalCommandArgs logicalcmdargs)
        {
            ICNSCommandManager icnscmdmngr = GetCurrentCmdManager();
            
            if(icnscmdmngr == null) return;
            
            icnscmdmngr.SetDBName(sDBName, bSource, 
                new CommandStopEventHandler(OnCommandStop), logicalcmdargs);
        }


        /// <summary>
        /// Connect to server.
		/// <param name="bSource">Direction. True - source, false - target.</param>
        /// </summary>
        public virtual void Connect(bool bSource, LogicalCommandArgs logicalcmdargs)
        {
            ICNSCommandManager icnscmdmngr = GetCurrentCmdManager();
            if(icnscmdmngr == null) return;

            icnscmdmngr.Connect(bSource, 
                new CommandStopEventHandler(OnCommandStop), logicalcmdargs);
        }

        /// <summary>
        /// Get server name.
		/// <param name="bSource">Direction. True - source, false - target.</param>
        /// </summary>
        public virtual void GetServer(bool bSource, LogicalCommandArgs logicalcmdargs)
        {
            ICNSCommandManager icnscmdmngr = GetCurrentCmdManager();
            if(icnscmdmngr == null) return;

            icnscmdmngr.GetServer(bSource, 
                new CommandStopEventHandler(OnCommandStop), logicalcmdargs);
        }

        /// <summary>
        /// Get source/target database names list.
		/// <param name="bSource">Direction. True - source, false - target.</param>        
        /// </summary>
        public virtual void GetDBList(bool bSource, LogicalCommandArgs logicalcmdargs)
        {
            ICNSCommandManager icnscmdmngr = GetCurrentCmdManager();
            if(icnscmdmngr == null) return;

            icnscmdmngr.GetDBList(bSource, 
                new CommandStopEventHandler(OnCommandStop), logicalcmdargs);
        }


        /// <summary>
        /// Get source/target schemas list.
		/// <param name="bSource">Direction. True - source, false - target.</param>        
        /// </summary>
        public virtual void GetSchemasList(bool bSource, LogicalCommandArgs logicalcmdargs)
        {
            ICNSCommandManager icnscmdmngr = GetCurrentCmdManager();
            if(icnscmdmngr == null) return;
              
            icnscmdmngr.GetSchemasList(bSource, new CommandStopEventHandler(OnCommandStop), logicalcmdargs);
        }
        
        /// <summary>
        /// Read the list of all db objects from repository.
		/// <param name="sqlType">Type of db objects.</param>
        /// </summary>
        public virtual void GetObjectsListRM(SQLObject sqlType, LogicalCommandArgs logicalcmdargs)
        {
            ICNSCommandManager icnscmdmngr = GetCurrentCmdManager();
            if(icnscmdmngr == null) return;
            
            icnscmdmngr.GetObjectsListRM(sqlType, 
                new CommandStopEventHandler(OnCommandStop), logicalcmdargs);
        }

        /// <summary>
        /// Read the list of all db objects.
        /// <param name="bSource">Direction. True - source, false - target.</param>
        /// </summary>
        public virtual void GetObjectsList(bool bSource, SQLObject type, 
            LogicalCommandArgs logicalcmdargs)
        {
            ICNSCommandManager icnscmdmngr = GetCurrentCmdManager();
            if(icnscmdmngr == null) return;
           
            icnscmdmngr.GetObjectsList(bSource, type, 
                new CommandStopEventHandler(OnCommandStop), logicalcmdargs);
        }

        /// <summary>
        /// Fill pairs tree.
        /// </summary>
        public virtual void FillPairTree(LogicalCommandArgs logicalcmdargs)
        {
            ICNSCommandManager icnscmdmngr = GetCurrentCmdManager();
            if(icnscmdmngr == null) return;
       
            // Long-running commands also get start and executing handlers, so they report CmdStart
            // and CmdExecuting as well as CmdStop. Short commands get only the stop handler.
            icnscmdmngr.FillPairTree(
                new CommandStopEventHandler(OnCommandStop), 
                new CommandStartEventHandler(OnCommandStart), 
                new CommandExecutingEventHandler(OnCommandExecuting), logicalcmdargs);
         }


        /// <summary>
        /// Fill pairs tree for direction 2
        /// </summary>
        public virtual void FillPairTree2(bool needLoadServerSecond)
        {
            ICNSCommandManager icnscmdmngr = GetCurrentCmdManager();
            if(icnscmdmngr == null) return;
       
            // This variant takes no LogicalCommandArgs.
            icnscmdmngr.FillPairTree2(needLoadServerSecond,
                new CommandStopEventHandler(OnCommandStop), 
                new CommandStartEventHandler(OnCommandStart), 
                new CommandExecutingEventHandler(OnCommandExecuting));
         }

        /// <summary>
        /// Reassemble pairs tree.
        /// </summary>
        public virtual void ReassemblePairsTree(LogicalCommandArgs logicalcmdargs)
        {
            ICNSCommandManager icnscmdmngr = GetCurrentCmdManager();
            if(icnscmdmngr == null) return;
       
            icnscmdmngr.ReassemblePairsTree(
                new CommandStopEventHandler(OnCommandStop), 
                new CommandStartEventHandler(OnCommandStart), 
                new CommandExecutingEventHandler(OnCommandExecuting), logicalcmdargs);
         }

        /// <summary>
        /// Get root ICNSPair from a pairs tree.
        /// </summary>
        public virtual void GetRootPair(LogicalCommandArgs logicalcmdargs)
        {
            ICNSCommandManager icnscmdmngr = GetCurrentCmdManager();
            if(icnscmdmngr == null) return;

            icnscmdmngr.GetRootPair(
                new CommandStopEventHandler(OnCommandStop), 
                new CommandStartEventHandler(OnCommandStart), 
                new CommandExecutingEventHandler(OnCommandExecuting), logicalcmdargs);
        }

        /// <summary>
        /// Get scripts for creation db objects.
        /// <param name="firstId">Pair ICNSNodeId.</param>
        /// <param name="secondId">Pair ICNSNodeId.</param>
        /// <param name="icnsncompareddocs">Compared documents.</param>
        /// </summary>
        public virtual void GetDDLScripts(NodeId firstId, NodeId secondId, 
            ICNSComparedDocs icnsncompareddocs, LogicalCommandArgs logicalcmdargs)
        {
            ICNSCommandManager icnscmdmngr = GetCurrentCmdManager();
            if(icnscmdmngr == null) return;
          
            icnscmdmngr.GetDDLScripts(firstId, secondId, icnsncompareddocs, 
                 new CommandStopEventHandler(OnCommandStop), logicalcmdargs);
        }

        /// <summary>
        /// Get sync script for the node.
        /// </summary>
        /// <param name="fullId">Node ICNSNodeId.</param>
        /// <param name="iscriptbuilder">Script builder.</param>
        /// <param name="logicalcmdargs">Logical command args.</param>
        public virtual void GetNodeSyncScripts(NodeId fullId,  IScriptBuilder iscriptbuilder, 
            LogicalCommandArgs logicalcmdargs)
        {
            ICNSCommandManager icnscmdmngr = GetCurrentCmdManager();
            if(icnscmdmngr == null) return;

            icnscmdmngr.GetNodeSyncScript(fullId, iscriptbuilder, 
                new CommandStopEventHandler(OnCommandStop), logicalcmdargs);
        }


        ///<summary>
        ///Get root ICNSTreeSyncScript from pairs tree.
		///<param name="bSyncDirection">Direction. True - sync right, false - sync left.</param>
        ///</summary>
        public virtual void GetTreeSyncScript(bool bSyncDirection, LogicalCommandArgs logicalcmdargs)
        {
            ICNSCommandManager icnscmdmngr = GetCurrentCmdManager();
            if(icnscmdmngr == null) return;

            icnscmdmngr.GetTreeSyncScript(  bSyncDirection, 
                new CommandStopEventHandler(OnCommandStop), 
                new CommandStartEventHandler(OnCommandStart), 
                new CommandExecutingEventHandler(OnCommandExecuting), logicalcmdargs);
        }


        ///<summary>
        ///Get root ICNSTreeSyncScript from pairs tree.
		///<param name="bSyncDirection">Direction. True - sync right, false - sync left.</param>
        ///</summary>
        public virtual void GetTreeSyncScript2(bool bSyncDirection, LogicalCommandArgs logicalcmdargs)
        {
            ICNSCommandManager icnscmdmngr = GetCurrentCmdManager();
            if(icnscmdmngr == null) return;

            icnscmdmngr.GetTreeSyncScript2( bSyncDirection, 
                new CommandStopEventHandler(OnCommandStop), 
                new CommandStartEventHandler(OnCommandStart), 
                new CommandExecutingEventHandler(OnCommandExecuting), logicalcmdargs);
        }


        ///<summary>
        ///ExecuteScript object.
		///<param name="bSyncDirection">Direction. True - sync right, false - sync left.</param>
        ///<param name="itreesyncscript">Script object.</param>
        ///</summary>
        public virtual void ExecuteScript(bool bSyncDirection, ICNSScript itreesyncscript, LogicalCommandArgs logicalcmdargs)
        {
            ICNSCommandManager icnscmdmngr = GetCurrentCmdManager();
            if(icnscmdmngr == null) return;

            icnscmdmngr.ExecuteScript(bSyncDirection, itreesyncscript, 
                new CommandStopEventHandler(OnCommandStop), 
                new CommandStartEventHandler(OnCommandStart), 
                new CommandExecutingEventHandler(OnCommandExecuting), logicalcmdargs);
        }  
       
        /// <summary>
        /// Get dependent objects list.
        /// <param name="direction">Object direction.</param>
        /// <param name="selectedItems">Object full ICNSNodeId collection.</param>
        /// <param name="logicalcmdargs">Command args.</param>
        /// </summary>
        public virtual void GetDependentObjectList(bool direction, 
            IEnumerable<NodeId> selectedItems, LogicalCommandArgs logicalcmdargs)
        {
            ICNSCommandManager icnscmdmngr = GetCurrentCmdManager();
            if(icnscmdmngr == null) return;
           
            icnscmdmngr.GetDependentObjectList(direction, selectedItems, 
                new CommandStopEventHandler(OnCommandStop), logicalcmdargs);
        }

        /// <summary>
        /// Get ICNSPLSettings.
        /// <param name="logicalcmdargs">Command args.</param>
        /// </summary>
        public virtual void GetPLSettings(LogicalCommandArgs logicalcmdargs)
        {
            ICNSCommandManager icnscmdmngr = GetCurrentCmdManager();
            if(icnscmdmngr == null) return;
           
            icnscmdmngr.GetPLSettings(new CommandStopEventHandler(OnCommandStop), logicalcmdargs);
        }


        /// <summary>
        /// Set ICNSPLSettings.
        /// <param name="icnsplsettings">ICNSPLSettings interface.</param>
        /// </summary>
        public virtual void SetPLSettings(ICNSPLSettings icnsplsettings, LogicalCommandArgs logicalcmdargs)
        {
            // Forwards with ManageModeInd.Unknown, so the manager overload without a mode is used.
            SetPLSettings(icnsplsettings, ManageModeInd.Unknown, logicalcmdargs);
        }
        
        /// <summary>
        /// Set ICNSPLSettings.
        /// <param name="icnsplsettings">ICNSPLSettings interface.</param>
        /// </summary>
        public virtual void SetPLSettings(ICNSPLSettings icnsplsettings, 
            ManageModeInd indManageMode, LogicalCommandArgs logicalcmdargs)
        {
            ICNSCommandManager icnscmdmngr = GetCurrentCmdManager();
            if(icnscmdmngr == null) return;
            
            // Unknown is read as "no mode given" and uses the manager overload without a mode. The
            // single-settings overload above passes Unknown for this reason.
            if(indManageMode == ManageModeInd.Unknown)
                icnscmdmngr.SetPLSettings(icnsplsettings,
                    new CommandStopEventHandler(OnCommandStop), logicalcmdargs);
            else
                icnscmdmngr.SetPLSettings(icnsplsettings, indManageMode, 
                    new CommandStopEventHandler(OnCommandStop), logicalcmdargs);
        }



        ///<summary>
        ///Load project.
        ///<param name="sFileName">Project file name.</param>
        /// </summary>
        public virtual void LoadProject(string sFileName, ICNSPLSettings settings, 
            LogicalCommandArgs logicalcmdargs)
        {
            ICNSCommandManager icnscmdmngr = GetCurrentCmdManager();
            if(icnscmdmngr == null) return;


            icnscmdmngr.LoadProject(sFileName, settings, 
                new CommandStopEventHandler(OnCommandStop), 
                new CommandStartEventHandler(OnCommandStart), 
                new CommandExecutingEventHandler(OnCommandExecuting), logicalcmdargs);
        }

        ///<summary>
        ///Save project.
        ///<param name="sFileName">Project file name.</param>
        /// </summary>
        public virtual void SaveProject(string sFileName, 
            CNSProjectOptions cnsprojoptions, LogicalCommandArgs logicalcmdargs)
        {
            ICNSCommandManager icnscmdmngr = GetCurrentCmdManager();
            if(icnscmdmngr == null) return;


            icnscmdmngr.SaveProject(sFileName, cnsprojoptions, 
                new CommandStopEventHandler(OnCommandStop), logicalcmdargs);
        }


        /// <summary>
        /// Create snapshot.
        /// <param name="connectionopts">Connection options.</param>
        /// </summary>
        public virtual void CreateSnapshot(ConnectionOptions connectionopts, 
            LogicalCommandArgs logicalcmdargs)
        {
            ICNSCommandManager icnscmdmngr = GetCurrentCmdManager();
            if(icnscmdmngr == null) return; 
                
            icnscmdmngr.CreateSnapshot(connectionopts, 
                new CommandStopEventHandler(OnCommandStop), 
                new CommandStartEventHandler(OnCommandStart), 
                new CommandExecutingEventHandler(OnCommandExecuting), logicalcmdargs);
        }


        ///<summary>
        ///Save snapshot.
        ///<param name="bSource">Direction. True - source, false - target.</param>
        ///<param name="sFileName">Snapshot file name.</param>
        /// </summary>
        public virtual void SaveSnapshot(bool bSource, string sFileName, LogicalCommandArgs logicalcmdargs)
        {
            ICNSCommandManager icnscmdmngr = GetCurrentCmdManager();
            if(icnscmdmngr == null) return;

            icnscmdmngr.SaveSnapshot(bSource, sFileName, 
                new CommandStopEventHandler(OnCommandStop), logicalcmdargs);
        }


        /// <summary>
        /// Cancel this current actions in manager thread.
        /// </summary>
        public virtual void CancelCurrentCommand()
        {
            // With no current manager, the call is a no-op.
            ICNSCommandManager icnscmdmngr = GetCurrentCmdManager();
            if(icnscmdmngr == null) return; 

            icnscmdmngr.CancelCurrentCommand();
        }

       /// <summary>
        /// Cancel this current actions in manager thread.
        /// </summary>
        public virtual void CancelCurrentCommand(bool bFirst)
        {
            // This cancels on a chosen manager and leaves the current one unchanged. The type and
            // thread name are passed as null.
            CNSCmdManagersAction indCNSDir = bFirst ? 
                CNSCmdManagersAction.GetCommandManager1 : 
                CNSCmdManagersAction.GetCommandManager2;

            ICNSCommandManager icnscmdmngr = GetDBManagersFactory().
                GetCommandManager(indCNSDir, null, null);
            
            // If the factory has no such manager, nothing happens.
            if(icnscmdmngr == null) return; 
            icnscmdmngr.CancelCurrentCommand();
        }                   
          
        #endregion 

        #region Protected member methods


        /// <summary>
        /// Get CNS manager.
        /// </summary>
        public virtual ICNSCmdManagersFactory GetDBManagersFactory()
        {
            // The factory is looked up once through CNSInstance for this control, then cached.
            // Dispose clears the cache.
            if(m_icnscmdmanagersfactory == null)
                m_icnscmdmanagersfactory = CNSInstance.GetInstance(this).GetCmdManagersFactory();

            return m_icnscmdmanagersfactory;
        }

        /// <summary>
        /// Create manager.
		/// <param name="bFirst">True - first, false - second.</param>
        /// </summary>
        public virtual ICNSCommandManager CreateCmdManager(bool bFirst)
        {
            return CreateCmdManager(bFirst, null);
        } 

        /// <summary>
        /// Create manager.
		/// <param name="bFirst">direction. True - first, false - second.</param>
        /// <param name="typeRootMnger">Root manager type.</param>
        /// </summary>
        public virtual ICNSCommandManager CreateCmdManager(bool bFirst, Type typeRootMnger)
        {
            CNSCmdManagersAction indCNSDir = bFirst ? 
                CNSCmdManagersAction.InitCommandManager1 : CNSCmdManagersAction.InitCommandManager2;

            ICNSCmdManagersFactory icnscmdmngsfctry = GetDBManagersFactory();
            
            // A null root type falls back to the factory's default.
            if(typeRootMnger == null)
                typeRootMnger = icnscmdmngsfctry.DefaultRootManagerType;

            // The thread name is read only here. Changing ThreadName later does not rename the
            // thread of a manager that already exists.
            m_icnscmdmngr = icnscmdmngsfctry.GetCommandManager(
                indCNSDir, typeRootMnger, m_sThreadName);
            
            // SetCommander links the manager back to this control.
            m_icnscmdmngr.SetCommander(this);
            // QueueEmpty is attached on each call. Calling this twice for the same manager
            // attaches the handler twice.
            m_icnscmdmngr.QueueEmpty += new EventHandlerAdv(OnQueueEmpty);
            
            return m_icnscmdmngr;
        } 

        /// <summary>
        /// Get manager.
        /// </summary>
        public virtual ICNSCommandManager GetCurrentCmdManager()
        {
            return m_icnscmdmngr;
       }  
        
       /// <summary>
        /// Set manager.
		/// <param name="bFirst">True - first, false - second.</param>
        /// </summary>
        public virtual ICNSCommandManager SetCurrentCmdManager(bool bFirst)
        {
            CNSCmdManagersAction indCNSDir = bFirst ? 
                CNSCmdManagersAction.GetCommandManager1 : 
                CNSCmdManagersAction.GetCommandManager2;

            // This selects a manager that already exists in the factory. The type and thread name
            // are passed as null. Unlike CreateCmdManager, it does not attach QueueEmpty.
            m_icnscmdmngr = GetDBManagersFactory().
                GetCommandManager(indCNSDir, null, null);
            
            // This dereferences the result directly, so the factory must already hold the
            // requested manager.
            m_icnscmdmngr.SetCommander(this);
            
            return m_icnscmdmngr; 
        }

       /// <summary>
        /// Close current manager and recreate documents.
        /// </summary>
        public virtual ICNSCommandManager ExchangeWClear()
        {
            // The field is not cleared by closing, so the returned value is whatever m_icnscmdmngr
            // held before the call.
            CloseCurrentCmdManager();

            ICNSCmdManagersFactory icnscmdmngsfctry = GetDBManagersFactory();
            // Documents are recreated only after the close request.
            icnscmdmngsfctry.Modify(CNSCmdManagersAction.CreateDocs);
           
            return m_icnscmdmngr; 
        }

        /// <summary>
        /// Close all managers.
        /// </summary>
        public virtual void CloseCmdManagers()
        {
            ICNSCmdManagersFactory icnscmdmngsfctry = GetDBManagersFactory();
            // Manager 2 is freed before manager 1.
            icnscmdmngsfctry.Modify(CNSCmdManagersAction.FreeCommandManager2);
            icnscmdmngsfctry.Modify(CNSCmdManagersAction.FreeCommandManager1);
        }  
        
        /// <summary>
        /// Close current manager.
        /// </summary>
        public virtual void CloseCurrentCmdManager()
        {
            ICNSCmdManagersFactory icnscmdmngsfctry = GetDBManagersFactory();
            // The current manager is freed: FreeCommandManager2 when it is the same object the
            // factory returns for GetCommandManager2, otherwise FreeCommandManager1.
            CNSCmdManagersAction indCNSDir = (m_icnscmdmngr == 
                icnscmdmngsfctry.GetCommandManager(CNSCmdManagersAction.GetCommandManager2, 
                null, null)) ? 
                CNSCmdManagersAction.FreeCommandManager2 : CNSCmdManagersAction.FreeCommandManager1;
            icnscmdmngsfctry.Modify(indCNSDir);
        }
       #endregion
      
        #region Overrides
        /// <summary>
        /// <see cref="System.Windows.Forms.Control.OnHandleCreated"/>
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            // Record the thread that created the window handle. The event handlers compare the
            // calling thread against it to choose between BeginInvoke and Invoke.
            base.OnHandleCreated(e);
            m_threadOwner = System.Threading.Thread.CurrentThread;
        }

        /// <summary>
        /// <see cref="System.Windows.Forms.Control.OnHandleDestroyed"/>
        /// </summary>
        protected override void OnHandleDestroyed(EventArgs e)
        {
            // The owner is cleared when the handle goes. IsHandleCreated is then false, so no
            // further marshalling is tried.
            m_threadOwner = null;
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// CommandStop event handler.
        /// </summary> 
        protected virtual void OnCommandStop(object sender, CommandStopEventArgs e)
        {

            // Handlers are detached before raising. A command only reports stop once, and
            // detaching keeps the command from holding a reference back to this control.
            ILogicalCommand cmd = (ILogicalCommand) sender;

            // Progressive commands also had OnCommandExecuting attached. It is removed here,
            // together with the stop handler.
            IProgressiveCommand icmdPgrvCmd = cmd as IProgressiveCommand;
            if(icmdPgrvCmd != null)
                icmdPgrvCmd.Executing -= new CommandExecutingEventHandler(OnCommandExecuting);

            cmd.Stop -= new CommandStopEventHandler(OnCommandStop);

            // The stop notification is marshalled to the handle's owner thread. From another
            // thread it is queued with BeginInvoke so the command thread does not wait for UI
            // handlers. Because the call is queued, the event args and the command data array are
            // cloned, so what is raised reflects the values at the moment the command stopped. On
            // the owner thread Invoke runs it at once with the original objects, so no copies are
            // needed.
            try
            { 
                // IsHandleCreated is checked because BeginInvoke and Invoke need a window handle.
                // The handle can still be destroyed between this check and the call. That case
                // raises InvalidOperationException, which is swallowed below, so the notification
                // is dropped.
                if(IsHandleCreated)
                {
                    CmdStopEventHandler del = new CmdStopEventHandler(RaiseCmdStop);
                
                    // Thread comparison by reference; m_threadOwner is set only while a handle
                    // exists.
                    if( System.Threading.Thread.CurrentThread != m_threadOwner)
                        BeginInvoke(del, new object[] {cmd.GetType(), 
                            e.GetMemberwiseClone(), cmd.GetCommandData().Clone()});
                    else
                        Invoke(del, new object[] {cmd.GetType(), 
                            e, cmd.GetCommandData() });
                }
            }
            catch(InvalidOperationException){}
        }
        
        /// <summary>
        /// CommandStart event handler.
        /// </summary> 
        protected virtual void OnCommandStart(object sender, CommandStartEventArgs e)
        {
            ILogicalCommand commnd = (ILogicalCommand) sender;
            // Start fires once per command, so the handler is detached before it is raised.
            commnd.Start -= new CommandStartEventHandler(OnCommandStart);

            // The start notification always uses the synchronous Invoke, even from the command
            // thread. The command thread waits until the CmdStart subscribers have returned. The
            // args and data are cloned on every path.
            try
            { 
                if(IsHandleCreated)
                    Invoke(new CmdStartEventHandler(RaiseCmdStart),
                        new object[] {commnd.GetType(), 
                        e.GetMemberwiseClone(), commnd.GetCommandData().Clone() });
            }
            catch(InvalidOperationException){}
        }

        /// <summary>
        /// CommandExecuting event handler.
        /// </summary> 
        protected virtual void OnCommandExecuting(object sender, CommandExecutingEventArgs e)
        {
            // Executing may fire many times for one command, so the handler is not detached here;
            // OnCommandStop removes it. The cast is inside the try, but only
            // InvalidOperationException is caught, so a sender that is not an IProgressiveCommand
            // still throws.
            try
            { 
                IProgressiveCommand pgrvCmd = (IProgressiveCommand) sender;

                if(IsHandleCreated)
                {
                    CmdExecutingEventHandler del = new CmdExecutingEventHandler(RaiseCmdExecuting);

                
                    // This uses the same thread split as OnCommandStop. Queued progress reports
                    // get cloned args and data, because later reports may come before the UI has
                    // handled this one.
                    if( System.Threading.Thread.CurrentThread != m_threadOwner)
                        BeginInvoke(del, new object[] {pgrvCmd.GetType(), 
                            e.GetMemberwiseClone(), ((ILogicalCommand)pgrvCmd).GetCommandData().Clone() });
                    else
                        Invoke(del, new object[] {pgrvCmd.GetType(), 
                            e, ((ILogicalCommand)pgrvCmd).GetCommandData() });
                }
            }
            catch(InvalidOperationException){}
        }
       
        /// <summary>
        /// Command Queue empty event.
        /// </summary> 
        protected void OnQueueEmpty(object oSender, EventArgsAdv e)
        {
            
            // This forwards the manager's QueueEmpty to the UI thread with the same BeginInvoke
            // and Invoke split. Only the event args are cloned; the sender is passed as it is.
            try
            { 
                if(IsHandleCreated)
                {
                    EventHandlerAdv del = new EventHandlerAdv(RaiseQueueEmpty);
                
                    if( System.Threading.Thread.CurrentThread != m_threadOwner)
                        BeginInvoke(del, new object[] {oSender, e.GetMemberwiseClone()});
                    else
                        Invoke(del, new object[] {oSender, e});
                }
            }
            catch(InvalidOperationException){}
        }
        #endregion 

        #region Event Raiser Methods
        /// <summary>
        /// Processes the CmdStop notifications.
        /// </summary> 
        protected virtual void RaiseCmdStop(Type typeCmd, CommandStopEventArgs e, params object[] oParams)
        {
            // The event is null when nobody has subscribed.
            if (CmdStop != null)
               CmdStop(typeCmd, e, oParams);
        }

        /// <summary>
        /// Processes the CmdStart notifications.
        /// </summary> 
        protected virtual void RaiseCmdStart(Type typeCmd, CommandStartEventArgs e, params object[] oParams)
        {
            if (CmdStart != null)
                CmdStart(typeCmd, e, oParams);
        }

        /// <summary>
        /// Processes the CmdExecuting notifications.
        /// </summary> 
        protected virtual void RaiseCmdExecuting(Type typeCmd, CommandExecutingEventArgs e, params object[] oParams)
        {
            if (CmdExecuting != null)
                CmdExecuting(typeCmd, e, oParams);
        }

        /// <summary>
        /// Processes the QueueEmpty notification.
        /// </summary> 
        protected virtual void RaiseQueueEmpty(object oSender, EventArgsAdv e)
        {
            if (QueueEmpty != null)
                QueueEmpty(oSender, e);
        }
       #endregion 
    }
}
