using Quest.Compare.General.SysInterfaces;
using Quest.Compare.Schema.Common.PlInterfaces;





namespace Quest.Compare.Schema.Common.Pl
{
	/// <summary>
	/// Summary description for CNSCmdRMUniversal - universal root model
	/// command. 
	/// </summary>
	public class CNSCmdRMUniversal : CNSCommand
	{
		#region Constructors
		/// <summary>
		/// The single parameter is stored as data item 0 and is not read during execution.
		/// </summary>
		public CNSCmdRMUniversal( object objParam )
			: base( objParam ) {}
		#endregion Constructors

		public enum Data { ObjParam, ObjRetValue }

		/// <summary>
		/// This casts to the concrete CNSCommandQueue, so any other ICommandQueue throws
		/// InvalidCastException.
		/// </summary>
		protected override ExecuteResult CommandExecution( ICommandQueue icmdqueue )
		{
			// Get CNS Root Model Data Manager
			ICNSRootManager icnsrootModelMgr =
				( (CNSCommandQueue)icmdqueue ).GetDBManager();

			// Get data
			object[] oaCmdData = GetCommandData();
			// Success depends only on the manager being present; no other work is done.
			if ( null != icnsrootModelMgr )
			{
				return ExecuteResult.ExecuteOK;
			}
			return ExecuteResult.ExecuteFailed;
		}
	} // end CNSCmdRMUniversal

} // end namespace Quest.Compare.Schema.Common.Pl
