/*
 * Has the queue's root manager rebuild its pairs tree, passing this command's progress object and
 * relaying the manager's Executing events while it runs. The only data item is
 * TypeHelper.EmptyObject, and execution never reads it.
 */
using Quest.Compare.General.Sys;
using Quest.Compare.General.SysInterfaces;
using Quest.Compare.Schema.Common.PlInterfaces;




namespace Quest.Compare.Schema.Common.Pl
{
	/// <summary>
	/// Summary description for CNSCmdReassemblePairsTree.
	/// </summary>
	public class CNSCmdReassemblePairsTree  : CNSCommandProgress
	{
		public CNSCmdReassemblePairsTree()
            : base( TypeHelper.EmptyObject ){}

		public enum Data
			{
				PairDB
			}

		protected override ExecuteResult CommandExecution( ICommandQueue icmdqueue )
		{
			// Get CNS Root Model Data Manager
			ICNSRootManager icnsrootModelMgr =
				 ( (ICNSCommandQueue)icmdqueue ).GetDBManager();

			// Get data
			object[] oaCmdData = GetCommandData();

			icnsrootModelMgr.Executing += new CommandExecutingEventHandler(this.RaiseExecuting);	
			// The result stays ExecuteFailed unless ReassemblePairsTree returns; an exception
			// propagates after the finally block.
			ExecuteResult result = ExecuteResult.ExecuteFailed;
			try
			{
				icnsrootModelMgr.ReassemblePairsTree( GetProgress() );
				result = ExecuteResult.ExecuteOK;
			} 
			finally 
			{
				// Detaching in finally stops the manager from calling this command after it ends;
				// the new delegate matches the one added because delegate equality compares target
				// and method.
				icnsrootModelMgr.Executing -= new CommandExecutingEventHandler( this.RaiseExecuting );
			}

			return result;
		} 	} // end CNSCmdReassemblePairsTree
} // end namespace Quest.Compare.Schema.Common.Pl
