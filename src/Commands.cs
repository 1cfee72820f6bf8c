/*
 * Defines the queued commands that run against the root manager returned by the queue's
 * GetDBManager. Each command passes its inputs to the base constructor and reads them back by
 * position from GetCommandData. Results go into later slots, which the caller reads after
 * execution. Commands deriving from CNSCommandProgress relay the manager's Executing event through
 * RaiseExecuting while their long call runs and pass GetProgress() into it. A true source flag
 * selects ServerFirst and false selects ServerSecond. Several commands change the manager's shared
 * Direction, Mapper, SyncIdList and ResolveList, and those values remain for whatever runs next.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Quest.Compare.General.Sys;
using Quest.Compare.General.SysInterfaces;
using Quest.Compare.Schema.Common.PlInterfaces;

namespace Quest.Compare.Schema.Common.Pl
{
    #region CNSCmdConnect
    /// <summary>
    /// Opens the connection of the server chosen by the stored flag; the result is Success whenever
    /// Connect returns without throwing.
    /// </summary>
    public class CNSCmdConnect : CNSCommand
    {
        /// <summary>
        /// Indexes into the array from GetCommandData; slot 0 holds the flag given to the
        /// constructor.
        /// </summary>
        public enum Data
        {
            IsSource = 0
        }
        public CNSCmdConnect(bool bSource) : base(bSource)
        {
        }

        protected override ExecuteResult CommandExecution(ICommandQueue icmdqueue)
        {
            // The cast is to the concrete CNSCommandQueue, so a queue of any other ICommandQueue
            // type throws InvalidCastException here.
            ICNSRootManager icnsworkmanager = ((CNSCommandQueue)icmdqueue).GetDBManager();
            var cmdData = GetCommandData();
            if ((bool)cmdData[(int)Data.IsSource])
            {
                icnsworkmanager.ServerFirst.Connection.Connect();
            }
            else
            {
                icnsworkmanager.ServerSecond.Connection.Connect();
            }
            return ExecuteResult.Success;
        }
    }
    #endregion

    #region CNSCmdCreateSnapshot
    /// <summary>
    /// Takes a snapshot with the stored ConnectionOptions and reports progress; returns Failed only
    /// when the queue has no manager.
    /// </summary>
    public class CNSCmdCreateSnapshot : CNSCommandProgress
    {
        public enum Data
        {
            ConnectionOptions = 0
        }

        public CNSCmdCreateSnapshot(ConnectionOptions connectionopts) : base(connectionopts)
        {
        }

        protected override ExecuteResult CommandExecution(ICommandQueue icmdqueue)
        {
            ICNSRootManager icnsworkmanager = ((ICNSCommandQueue)icmdqueue).GetDBManager();

            var cmdData = GetCommandData();

            if (icnsworkmanager != null)
            {
                // The handler added here is removed in finally with an equal delegate (same target
                // and method), so the subscription ends even if CreateSnapshot throws.
                icnsworkmanager.Executing += new CommandExecutingEventHandler(this.RaiseExecuting);
                try
                {
                    icnsworkmanager.CreateSnapshot((ConnectionOptions)cmdData[(int)Data.ConnectionOptions], GetProgress());
                }
                finally
                {
                    icnsworkmanager.Executing -= new CommandExecutingEventHandler(this.RaiseExecuting);
                }
                return ExecuteResult.Success;
            }
            else
            {
                return ExecuteResult.Failed;
            }
        }
    }
    #endregion

    #region CNSCmdExecuteScript
    /// <summary>
    /// Runs a script in the given direction; the constructor seeds slot 2 with an empty string as a
    /// placeholder for the errors.
    /// </summary>
    public class CNSCmdExecuteScript : CNSCommandProgress
    {
        public enum Data
        {
            SyncDirection = 0,
            TreeSyncScript = 1,
            Errors = 2
        }
        public CNSCmdExecuteScript(bool bSyncDirection, ICNSScript itreesyncscript) : base(bSyncDirection, itreesyncscript, String.Empty)
        {
        }

        protected override ExecuteResult CommandExecution(ICommandQueue icmdqueue)
        {
            ICNSRootManager icnsworkmanager = ((ICNSCommandQueue)icmdqueue).GetDBManager();
            
            var cmdData = GetCommandData();

            if (icnsworkmanager != null)
            {
                icnsworkmanager.Executing += new CommandExecutingEventHandler(this.RaiseExecuting);
                try
                {
                    // Whatever ScriptExecute returns replaces the placeholder in slot 2, and the
                    // command still reports Success, so callers must inspect that slot to learn
                    // whether the script reported errors.
                    cmdData[(int)Data.Errors] = icnsworkmanager.ScriptExecute((bool)cmdData[(int)Data.SyncDirection], (ICNSScript)cmdData[(int)Data.TreeSyncScript], GetProgress());
                }
                finally
                {
                    icnsworkmanager.Executing -= new CommandExecutingEventHandler(this.RaiseExecuting);
                }
                return ExecuteResult.Success;
            }
            else
            {
                return ExecuteResult.Failed;
            }
        }
    }
    #endregion

    #region CNSCmdFillPairTree
    /// <summary>
    /// Loads the comparison model through LoadModelForSchemaCompare with progress and the flags
    /// true and false; any exception propagates after the Executing handler is removed.
    /// </summary>
    public class CNSCmdFillPairTree : CNSCommandProgress
    {
        public enum Data
        {
            PairDB = 0
        }

        public CNSCmdFillPairTree() : base(TypeHelper.EmptyObject)
        {
        }

        protected override ExecuteResult CommandExecution(ICommandQueue icmdqueue)
        {
            ICNSRootManager icnsworkmanager = ((ICNSCommandQueue)icmdqueue).GetDBManager();
            icnsworkmanager.Executing += new CommandExecutingEventHandler(this.RaiseExecuting);
            try
            {
                ICommandProgress icmdprogress = GetProgress();
                icnsworkmanager.LoadModelForSchemaCompare(icmdprogress, true, false);
                return ExecuteResult.Success;
            }
            finally
            {
                icnsworkmanager.Executing -= new CommandExecutingEventHandler(this.RaiseExecuting);
            }
        }
    }
    #endregion

    #region CNSCmdGetConnectParams
    /// <summary>
    /// Puts the chosen server's Connection.Parameters into slot 1 through SetCommandData.
    /// </summary>
    public class CNSCmdGetConnectParams : CNSCommand
    {
        public enum Data
        {
            IsSource = 0,
            ConnectionOpts = 1
        }
        public CNSCmdGetConnectParams(bool bSource) : base(bSource, TypeHelper.EmptyObject)
        {
        }

        protected override ExecuteResult CommandExecution(ICommandQueue icmdqueue)
        {
            ICNSRootManager icnsworkmanager = ((ICNSCommandQueue)icmdqueue).GetDBManager();
            // Setting Direction to true is a side effect on the shared manager and remains after
            // the command ends.
            icnsworkmanager.Direction = true;
            var cmdData = GetCommandData();
            SetCommandData((int)Data.ConnectionOpts, (bool)cmdData[(int)Data.IsSource] ? icnsworkmanager.ServerFirst.Connection.Parameters : icnsworkmanager.ServerSecond.Connection.Parameters);
            return ExecuteResult.Success;
        }
    }
    #endregion

    #region CNSCmdGetDBList
    /// <summary>
    /// Slot 1 starts as an empty string array; it is replaced by GetDBsList only when the chosen
    /// server and its connection are both non-null, and otherwise the command fails and leaves the
    /// empty array.
    /// </summary>
    public class CNSCmdGetDBList : CNSCommand
    {
        public enum Data
        {
            IsSource = 0,
            DBList = 1
        }
        public CNSCmdGetDBList(bool bSource) : base(bSource, new string[0])
        {
        }

        protected override ExecuteResult CommandExecution(ICommandQueue icmdqueue)
        {
            ICNSRootManager icnsworkmanager = ((CNSCommandQueue)icmdqueue).GetDBManager();
            var cmdData = GetCommandData();
            ICNSNode icnsnode = (bool)cmdData[(int)Data.IsSource] ? icnsworkmanager.ServerFirst : icnsworkmanager.ServerSecond;

            if ((icnsnode != null) && (icnsnode.Connection != null))
            {
                cmdData[(int)Data.DBList] = icnsnode.Connection.GetDBsList();
                return ExecuteResult.Success;
            }
            else
            {
                return ExecuteResult.Failed;
            }
        }
    }
    #endregion

    #region CNSCmdGetDDLScripts
    /// <summary>
    /// Builds a pair from two node ids and generates a create script for it in each direction. It
    /// loads both scripts into the compared-documents object, then checks that the two sides split
    /// into matching block counts.
    /// </summary>
    public class CNSCmdGetDDLScripts : CNSCommand
    {
        public enum Data
        {
            Node = 0,
            ComparedDocuments = 1,
        }
        public CNSCmdGetDDLScripts(NodeId node1, NodeId node2, ICNSComparedDocs icnsncompareddocs) : base(node1, node2, icnsncompareddocs)
        {
        }

        protected override ExecuteResult CommandExecution(ICommandQueue icmdqueue)
        {
            ICNSRootManager icnsworkmanager = ((ICNSCommandQueue)icmdqueue).GetDBManager();
            
            var cmdData = GetCommandData();
            // Slots 0 and 1 hold the two NodeIds from the constructor, and `as` gives null if a
            // slot holds another type; slot 2, read by raw index, holds the compared-documents
            // object.
            NodeId id1 = cmdData[(int)Data.Node] as NodeId;
            NodeId id2 = cmdData[(int)Data.ComparedDocuments] as NodeId;
            ICNSComparedDocs icnsncompareddocs = (ICNSComparedDocs)cmdData[2];

            // Direction is forced to true before CreatePair and before the first script, so the
            // pair is built in that direction.
            icnsworkmanager.Direction = true;
            ICNSPair icnspair = icnsworkmanager.CreatePair(id1, id2);

            if ((icnsworkmanager != null) && (icnspair != null))
            {
                // Clear mapping of boths servers
                ((ICNSContainer)icnsworkmanager.ServerFirst).Mapper.Clear();
                ((ICNSContainer)icnsworkmanager.ServerSecond).Mapper.Clear();
                // BeginUpdate and EndUpdate bracket both text assignments, and EndUpdate sits in
                // finally so the documents leave update mode even if script generation throws.
                icnsncompareddocs.BeginUpdate();
                try
                {
                    // The manager takes the default mapping while both server mappers, already
                    // cleared above, are set to null for the scripting below.
                    icnsworkmanager.Mapper = icnsworkmanager.GetDefaultMapping();
                    if (icnsworkmanager.ServerFirst != null)
                    {
                        ((ICNSContainer)icnsworkmanager.ServerFirst).Mapper = null;
                    }
                    if (icnsworkmanager.ServerSecond != null)
                    {
                        ((ICNSContainer)icnsworkmanager.ServerSecond).Mapper = null;
                    }

                    // The static CurrentSchema is reset before each ScriptCreate so the schema
                    // left by one script does not carry into the next.
                    CNSScript.CurrentSchema = null;
                    String szScript = icnspair.ScriptCreate(new ScriptBuilder(icnsworkmanager.Direction), true);

                    CNSScript.CurrentSchema = null;
                    // The second script is built with Direction false and Direction is then
                    // restored to true; the false-direction text goes to the first document and
                    // the true-direction text to the second.
                    icnsworkmanager.Direction = false;
                    String szScript2 = icnspair.ScriptCreate(new ScriptBuilder(icnsworkmanager.Direction), true);
                    icnsworkmanager.Direction = true;

                    icnsncompareddocs.SetTextFirst(szScript2);
                    icnsncompareddocs.SetTextSecond(szScript);
                }
                finally
                {
                    icnsncompareddocs.EndUpdate();
                }

                // Fails only when both sides have blocks and the counts differ: 3 and 3 succeed, 0
                // and 5 succeed, 2 and 4 fail.
                if ((icnsncompareddocs.BlocksFirst.Count > 0) && (icnsncompareddocs.BlocksSecond.Count > 0) && (icnsncompareddocs.BlocksFirst.Count != icnsncompareddocs.BlocksSecond.Count))
                {
                    return ExecuteResult.Failed;
                }
                else
                {
                    return ExecuteResult.Success;
                }
            }
            else
            {
                return ExecuteResult.Failed;
            }
        }
    }
    #endregion

    #region CNSCmdGetDependentObjectList
    /// <summary>
    /// Sets the direction, asks the manager for the objects that depend on the selection and
    /// optionally drops constraints. The selection and the result go to the manager's SyncIdList
    /// and ResolveList and into slot 2.
    /// </summary>
    public class CNSCmdGetDependentObjectList : CNSCommand
    {
        public enum Data
        {
            SyncDirection = 0,
            SelectedItems = 1,
            DependenceList = 2,
        }

        public CNSCmdGetDependentObjectList(bool bDirection, IEnumerable<NodeId> selectedItems) : base(bDirection, selectedItems, null)
        {
        }

        protected override ExecuteResult CommandExecution(ICommandQueue icmdqueue)
        {
            ICNSRootManager icnsworkmanager = ((CNSCommandQueue)icmdqueue).GetDBManager();
            
            var cmdData = GetCommandData();
            var bDirection = (bool)cmdData[(int)Data.SyncDirection];
            icnsworkmanager.Direction = bDirection;

            // The SelectedItems slot holds the selected items given to the constructor;
            // the computed list goes into the DependenceList slot.
            IEnumerable<NodeId> selectedItems = (IEnumerable<NodeId>)cmdData[(int)Data.SelectedItems];

            // GetDependentObjectsList receives the selection with Direction already set from slot
            // 0.
            var list = icnsworkmanager.GetDependentObjectsList(selectedItems);

            // we need to suppress constraints
            if (icnsworkmanager.PLSettings.GetBoolean(PlOptionIdx.Option_SuppressConstraints) == true)
                list = list.Where(id => !id.Type.IsConstraint()).ToList();

            // Whatever sequence type the manager returned, and whether or not filtering ran,
            // ResolveList and slot 2 receive a List.
            list = list.ToList();

            // The selection is stored as given, next to the computed dependents.
            icnsworkmanager.SyncIdList = selectedItems;
            icnsworkmanager.ResolveList = list;
            cmdData[(int)Data.DependenceList] = list;

            return ExecuteResult.Success;
        }
    }
    #endregion

    #region CNSCmdGetFilter
    /// <summary>
    /// Puts the manager's FilterComponent into slot 0 through SetCommandData.
    /// </summary>
    public class CNSCmdGetFilter : CNSCommand
    {
        public enum Data
        {
            Filter = 0
        }

        public CNSCmdGetFilter() : base(TypeHelper.EmptyObject)
        {
        }

        protected override ExecuteResult CommandExecution(ICommandQueue icmdqueue)
        {
            ICNSRootManager icnsworkmanager = ((ICNSCommandQueue)icmdqueue).GetDBManager();
            var cmdData = GetCommandData();
            SetCommandData((int)Data.Filter, icnsworkmanager.FilterComponent);
            return ExecuteResult.Success;
        }
    }
    #endregion

    #region CNSCmdGetMapper
    /// <summary>
    /// Puts the manager's current Mapper into slot 0 through SetCommandData.
    /// </summary>
    public class CNSCmdGetMapper : CNSCommand
    {
        public enum Data
        {
            Mapper = 0
        }

        public CNSCmdGetMapper() : base(TypeHelper.EmptyObject)
        {
        }

        protected override ExecuteResult CommandExecution(ICommandQueue icmdqueue)
        {
            ICNSRootManager icnsworkmanager = ((ICNSCommandQueue)icmdqueue).GetDBManager();
            var cmdData = GetCommandData();
            SetCommandData((int)Data.Mapper, icnsworkmanager.Mapper);
            return ExecuteResult.Success;
        }
    }
    #endregion

    #region CNSCmdGetNodeSyncScript
    /// <summary>
    /// Generates the sync script for one node in the stored builder's direction and appends its
    /// text to that builder.
    /// </summary>
    public class CNSCmdGetNodeSyncScript : CNSCommandProgress
    {
        public enum Data
        {
            Node = 0,
            scriptBuilder=1
        }
        public CNSCmdGetNodeSyncScript(NodeId fullId, IScriptBuilder iscriptbuilder) : base(fullId, iscriptbuilder)
        {
        }

        protected override ExecuteResult CommandExecution(ICommandQueue icmdqueue)
        {
            ICNSRootManager icnsworkmanager = ((ICNSCommandQueue)icmdqueue).GetDBManager();
            try
            {
                var cmdData = GetCommandData();
                IScriptBuilder scriptBuilder = (IScriptBuilder)(cmdData[(int)Data.scriptBuilder]);
                // The builder's Direction drives the manager until finally resets it to true,
                // whatever the outcome.
                icnsworkmanager.Direction = scriptBuilder.Direction;
                ICNSNode nodeIn = icnsworkmanager.ServerFirst;
                ICNSNode nodeOut = icnsworkmanager.ServerSecond;
                // Each root is a DATABASE-type id built from its connection's current schema;
                // mapping root1 to root2 lets the schemas of the two servers be matched even when
                // their names differ.
                NodeId root1 = NodeId.Create(nodeIn.Connection.Parameters.CurrentSchema, SQLObject.SQLObject_DATABASE, null);
                NodeId root2 = NodeId.Create(nodeOut.Connection.Parameters.CurrentSchema, SQLObject.SQLObject_DATABASE, null);
                NodeId nodeId = (NodeId)cmdData[(int)Data.Node];
                NodeId id2 = NodeId.Create(root2, nodeId.Current);
                ICNSContainer iContainerFirst = (ICNSContainer)icnsworkmanager.ServerFirst;
                ICNSContainer iContainerSecond = (ICNSContainer)icnsworkmanager.ServerSecond;
                // The mapping is added to the first server's mapper, which then becomes the
                // manager's mapper while the second server's mapper is set to null; these changes
                // are not undone in finally.
                iContainerFirst.Mapper.Add(root1, root2, null, MappingItemTypeInd.MappingType_Exists);
                icnsworkmanager.Mapper = iContainerFirst.Mapper;
                iContainerSecond.Mapper = null;
                // The sync list holds only this node and the resolve list is cleared before
                // ScriptGenerate2, which is called without a progress object.
                icnsworkmanager.SyncIdList = new List<NodeId>() { nodeId };
                icnsworkmanager.ResolveList = null;
                ICNSScript icnsScript = icnsworkmanager.ScriptGenerate2(icnsworkmanager.Direction, null);
                scriptBuilder.Append(icnsScript.Text);
                return ExecuteResult.Success;
             }
            catch
            {
                return ExecuteResult.Failed;
            }
            finally
            {
                icnsworkmanager.Direction = true;
            }
        }
    }
    #endregion

    #region CNSCmdGetObjectListRM
    /// <summary>
    /// Asks the manager itself, not a server connection, for the list of objects of the stored SQL
    /// type; slot 1 starts as an empty string array.
    /// </summary>
    public class CNSCmdGetObjectListRM : CNSCommand
    {
        public enum Data
        {
            SqlType = 0,
            List = 1
        }

        public CNSCmdGetObjectListRM(SQLObject sqlType) : base(sqlType, new string[0])
        {
        }

        protected override ExecuteResult CommandExecution(ICommandQueue icmdqueue)
        {
            ICNSRootManager icnsWorkManager = ((CNSCommandQueue)icmdqueue).GetDBManager();
            var cmdData = GetCommandData();
            if (icnsWorkManager != null)
            {
                cmdData[(int)Data.List] = icnsWorkManager.GetList((SQLObject)cmdData[(int)Data.SqlType]);
                return ExecuteResult.Success;
            }
            else
            {
                return ExecuteResult.Failed;
            }
        }
    }
    #endregion

    #region CNSCmdGetObjectsList
    /// <summary>
    /// Fills slot 2, seeded with an empty ArrayList, with the objects of the stored type from the
    /// chosen server's connection; it fails if that server or its connection is null.
    /// </summary>
    public class CNSCmdGetObjectsList : CNSCommand
    {
        public enum Data
        {
            IsSource = 0,
            OType = 1,
            OList = 2
        }

        public CNSCmdGetObjectsList(bool bSource, SQLObject type) : base(bSource, type, new ArrayList())
        {
        }

        protected override ExecuteResult CommandExecution(ICommandQueue icmdqueue)
        {
            ICNSRootManager icnsworkmanager = ((CNSCommandQueue)icmdqueue).GetDBManager();
           
            var cmdData = GetCommandData();
            ICNSNode icnsnode = (bool)cmdData[(int)Data.IsSource] ? icnsworkmanager.ServerFirst : icnsworkmanager.ServerSecond;

            if ((icnsnode != null) && (icnsnode.Connection != null))
            {
                cmdData[(int)Data.OList] = icnsnode.Connection.GetList((SQLObject)cmdData[(int)Data.OType]);
                return ExecuteResult.Success;
            }
            else
            {
                return ExecuteResult.Failed;
            }
        }
    }
    #endregion

    #region CNSCmdGetPairsAndScript
    /// <summary>
    /// Has no Data enum: slot 0 holds the direction and slots 1 to 3 start as placeholders.
    /// </summary>
    public class CNSCmdGetPairsAndScript : CNSCommandProgress
    {
        public CNSCmdGetPairsAndScript(bool bSyncDirection) : base(bSyncDirection, TypeHelper.EmptyObject, TypeHelper.EmptyObject, TypeHelper.EmptyObject)
        {
        }

        protected override ExecuteResult CommandExecution(ICommandQueue icmdqueue)
        {
            ICNSRootManager icnsworkmanager = ((ICNSCommandQueue)icmdqueue).GetDBManager();
            var cmdData = GetCommandData();

            if (icnsworkmanager != null)
            {
                icnsworkmanager.Executing += new CommandExecutingEventHandler(this.RaiseExecuting);
                try
                {
                    // Slots are written in order (script, external scripts, root pair), so if
                    // ScriptGenerate2 throws, all three placeholders stay unchanged.
                    cmdData[1] = icnsworkmanager.ScriptGenerate2((bool)cmdData[0], GetProgress());
                    cmdData[2] = icnsworkmanager.ExternalScriptList;
                    cmdData[3] = icnsworkmanager.GetRootPair();
                    return ExecuteResult.Success;
                }
                finally
                {
                    icnsworkmanager.Executing -= new CommandExecutingEventHandler(this.RaiseExecuting);
                }
            }
            else
            {
                return ExecuteResult.Failed;
            }
        }
    }
    #endregion

    #region CNSCmdGetPLSettings
    /// <summary>
    /// Slot 0 receives the result of Clone() on the manager's settings rather than the settings
    /// object itself.
    /// </summary>
    public class CNSCmdGetPLSettings : CNSCommand
    {
        public enum Data
        {
            PLSettings = 0
        }

        public CNSCmdGetPLSettings() : base(TypeHelper.EmptyObject)
        {
        }

        protected override ExecuteResult CommandExecution(ICommandQueue icmdqueue)
        {
            ICNSRootManager icnsworkmanager = ((CNSCommandQueue)icmdqueue).GetDBManager();
            var cmdData = GetCommandData();
            cmdData[(int)Data.PLSettings] = icnsworkmanager.PLSettings.Clone();
            return ExecuteResult.Success;
        }
    }
    #endregion

    #region CNSCmdGetRootPair
    /// <summary>
    /// Puts the manager's root pair into slot 0, building it with progress reporting.
    /// </summary>
    public class CNSCmdGetRootPair : CNSCommandProgress
    {
        public enum Data
        {
            PairDB = 0
        }

        public CNSCmdGetRootPair() : base(TypeHelper.EmptyObject)
        {
        }

        protected override ExecuteResult CommandExecution(ICommandQueue icmdqueue)
        {
            ICNSRootManager icnsworkmanager = ((ICNSCommandQueue)icmdqueue).GetDBManager();
            
            var cmdData = GetCommandData();

            // The result starts as Failed and changes only when GetRootPair returns a non-null
            // pair, so both a missing manager and a null pair report Failed.
            ExecuteResult eresult = ExecuteResult.Failed;
            if (icnsworkmanager != null)
            {
                icnsworkmanager.Executing += new CommandExecutingEventHandler(this.RaiseExecuting);
                try
                {
                    ICNSPair icnspair = icnsworkmanager.GetRootPair(GetProgress());
                    if (icnspair != null)
                    {
                        cmdData[(int)Data.PairDB] = icnspair;
                        eresult = ExecuteResult.Success;
                    }
                }
                finally
                {
                    icnsworkmanager.Executing -= new CommandExecutingEventHandler(this.RaiseExecuting);
                    
                }
            }
            return eresult;
        }
    }
    #endregion

    #region CNSCmdGetSchemasList
    /// <summary>
    /// Fills slot 1, seeded with an empty string array, with the chosen server's schema names; it
    /// fails if that server or its connection is null.
    /// </summary>
    public class CNSCmdGetSchemasList : CNSCommand
    {
        public enum Data
        {
            IsSource = 0,
            SchemasList=1
        }

        public CNSCmdGetSchemasList(bool bSource) : base(bSource, new string[0])
        {
        }

        protected override ExecuteResult CommandExecution(ICommandQueue icmdqueue)
        {
            ICNSRootManager icnsworkmanager = ((CNSCommandQueue)icmdqueue).GetDBManager();
            
            var cmdData = GetCommandData();
            ICNSNode icnsnode = (bool)cmdData[(int)Data.IsSource] ? icnsworkmanager.ServerFirst : icnsworkmanager.ServerSecond;

            if ((icnsnode != null) && (icnsnode.Connection != null))
            {
                cmdData[(int)Data.SchemasList] = icnsnode.Connection.GetSchemasList();
                return ExecuteResult.Success;
            }
            else
            {
                return ExecuteResult.Failed;
            }
        }
    }
    #endregion

    #region CNSCmdGetServer
    /// <summary>
    /// Returns the chosen server node itself in slot 1; unlike the list commands it does not
    /// require a connection.
    /// </summary>
    public class CNSCmdGetServer : CNSCommand
    {
        public enum Data
        {
            IsSource = 0,
            Server = 1
        }
        public CNSCmdGetServer(bool bSource) : base(bSource, TypeHelper.EmptyObject)
        {
        }

        protected override ExecuteResult CommandExecution(ICommandQueue icmdqueue)
        {
            ICNSRootManager icnsworkmanager = ((CNSCommandQueue)icmdqueue).GetDBManager();
            var cmdData = GetCommandData();
            ICNSNode icnsnode = null;

            icnsnode = (bool)cmdData[(int)Data.IsSource] ? icnsworkmanager.ServerFirst : icnsworkmanager.ServerSecond;
            if (icnsnode != null)
            {
                cmdData[(int)Data.Server] = icnsnode;
                return ExecuteResult.Success;
            }
            else
            {
                return ExecuteResult.Failed;
            }
        }
    }
    #endregion

    #region CNSCmdGetTreeSyncScript
    /// <summary>
    /// Builds the synchronization script for the whole tree in the given direction, and in migrate
    /// modes also an unload-data script.
    /// </summary>
    public class CNSCmdGetTreeSyncScript : CNSCommandProgress
    {
        public enum Data
        {
            SyncDirection = 0,
            TreeSyncScript = 1,
            UnloadDataFromSourceScript = 2,
            LoadDataFromSourceScript = 3
        }
        public CNSCmdGetTreeSyncScript(bool bSyncDirection) : base(bSyncDirection, TypeHelper.EmptyObject, TypeHelper.EmptyObject)
        {
        }

        protected override ExecuteResult CommandExecution(ICommandQueue icmdqueue)
        {
            ICNSRootManager icnsworkmanager = ((ICNSCommandQueue)icmdqueue).GetDBManager();
            
            var cmdData = GetCommandData();

            if (icnsworkmanager != null)
            {
                icnsworkmanager.Executing += new CommandExecutingEventHandler(this.RaiseExecuting);
                try
                {
                    // In Migrate and MigrateAll modes the unload script is produced into slot 2
                    // before the tree script is generated; in other modes slot 2 keeps its
                    // placeholder.
                    if ((icnsworkmanager.ManageMode == ManageModeInd.ManageModeInd_Migrate) || (icnsworkmanager.ManageMode == ManageModeInd.ManageModeInd_MigrateAll))
                    {
                        cmdData[(int)Data.UnloadDataFromSourceScript] = icnsworkmanager.UnloadMigrateData((bool)cmdData[(int)Data.SyncDirection], true);
                    }

                    cmdData[(int)Data.TreeSyncScript] = icnsworkmanager.ScriptGenerate((bool)cmdData[(int)Data.SyncDirection], GetProgress());

                    return ExecuteResult.Success;
                }
                finally
                {
                    icnsworkmanager.Executing -= new CommandExecutingEventHandler(this.RaiseExecuting);
                }
            }
            else
            {
                return ExecuteResult.Failed;
            }
        }
    }
    #endregion
}
