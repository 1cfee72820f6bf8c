using Quest.Compare.General.Sys;
using Quest.Compare.General.SysInterfaces;
using Quest.Compare.Schema.Common.PlInterfaces;




namespace Quest.Compare.Schema.Common.Pl
{
	/// <summary>
	/// Summary description for CNSCmdSetDBName.
	/// </summary>
	public class CNSCmdSetDBName: CNSCommand
	{
		/// <summary>
		/// Data item 0 is the database name and item 1 is the side flag.
		/// </summary>
		public CNSCmdSetDBName( string sDBName, bool bSource ) : base( sDBName, bSource ) {}

		public enum Data
			{
				DBName,
				IsSource
			}

		/// <summary>
		/// The database is changed on the side's existing open connection, so that server must
		/// already be connected.
		/// </summary>
		protected override ExecuteResult CommandExecution( ICommandQueue icmdqueue )
		{
			// Get CNS Root Model Data Manager
			ICNSRootManager icnsrootModelMgr =
				( (CNSCommandQueue)icmdqueue).GetDBManager();

			// Get data
			object[] oaCmdData = GetCommandData();

			// Set params in root model manager
			if ( (bool)oaCmdData[(int)Data.IsSource] ) 
			{
				icnsrootModelMgr.ServerFirst.Connection.ChangeDatabase( (string)oaCmdData[(int)Data.DBName] );
			}
			else 
			{
				icnsrootModelMgr.ServerSecond.Connection.ChangeDatabase( (string)oaCmdData[(int)Data.DBName] );
			}

			return ExecuteResult.ExecuteOK;
		}
	} // end CNSCmdSetDBName
} // end namespace Quest.Compare.Schema.Common.Pl
