using Quest.Compare.General.Sys;
using Quest.Compare.General.SysInterfaces;
using Quest.Compare.Schema.Common.PlInterfaces;




namespace Quest.Compare.Schema.Common.Pl
{
	/// <summary>
	/// Summary description for CNSCmdSetConnectParams.
	/// </summary>
	public class CNSCmdSetConnectParams: CNSCommand
	{
		/// <summary>
		/// The constructor argument order sets the data indexes: options first, then the side flag.
		/// </summary>
		public CNSCmdSetConnectParams( ConnectionOptions connectionopts, bool bSource ) : base( connectionopts, bSource ) {}

		public enum Data
			{
				ConnectionOpts,
				IsSource
			}

		/// <summary>
		/// There is no null check on the manager, unlike the save commands, so a missing manager
		/// causes a NullReferenceException.
		/// </summary>
		protected override ExecuteResult CommandExecution( ICommandQueue icmdqueue )
		{
			// Get CNS Root Model Data Manager
			ICNSRootManager icnsrootModelMgr =
				( (ICNSCommandQueue)icmdqueue ).GetDBManager();

			// Get data
			object[] oaCmdData = GetCommandData();

			// Set params in root model manager
			if ( (bool)oaCmdData[(int)Data.IsSource] ) 
			{
				icnsrootModelMgr.SetServerFirst( (ConnectionOptions)oaCmdData[(int)Data.ConnectionOpts] );
			}
			else 
			{
				icnsrootModelMgr.SetServerSecond( (ConnectionOptions)oaCmdData[(int)Data.ConnectionOpts] );
			}
			return ExecuteResult.ExecuteOK;
		}
	} // end CNSCmdSetConnectParams
} // end namespace Quest.Compare.Schema.Common.Pl
