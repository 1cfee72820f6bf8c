using Quest.Compare.General.Sys;
using Quest.Compare.General.SysInterfaces;
using Quest.Compare.Schema.Common.PlInterfaces;




namespace Quest.Compare.Schema.Common.Pl
{
	/// <summary>
	/// Summary description for CNSCmdLoadModel.
	/// </summary>
	public class CNSCmdLoadModel : CNSCommandProgress
	{
		/// <summary>
		/// The flag is passed to the base as the only command data item, so it is read back as
		/// element 0 when the command runs.
		/// </summary>
		public CNSCmdLoadModel( bool needLoadServerSecond )
			: base( needLoadServerSecond )
		{}

		protected override ExecuteResult CommandExecution( ICommandQueue icmdqueue )
		{
			object[] oaCmdData = GetCommandData();

			// Get the data
			bool needLoadServerSecond = (bool)oaCmdData[0];

			// Get CNS Root Model Data Manager
			ICNSRootManager icnsfrmdMgr = 
			( (ICNSCommandQueue)icmdqueue ).GetDBManager();
			// Progress events raised by the manager are forwarded as this command's Executing
			// events until the finally block detaches them.
			icnsfrmdMgr.Executing += new CommandExecutingEventHandler( this.RaiseExecuting );
			try
			{
				// The checked IDs are taken from the filter before loading, so the load sees the
				// current selection.
				icnsfrmdMgr.SyncIdList =
					icnsfrmdMgr.FilterComponent.GetCheckedIDsListSource( false );

				// update Automapper records - we need to do it here and only once
				if( null != icnsfrmdMgr.AutoMapper ) icnsfrmdMgr.AutoMapper.AddMapping();

				icnsfrmdMgr.LoadModel( GetProgress(), needLoadServerSecond  );
				return ExecuteResult.ExecuteOK;
			}
			finally
			{
				icnsfrmdMgr.Executing -= new CommandExecutingEventHandler( this.RaiseExecuting );
			}
		}


	} // end CNSCmdLoadModel
} // end namespace Quest.Compare.Schema.Common.Pl
