/*
 * Writes a snapshot file for either the source or the target side, chosen by a flag queued with
 * the file name.
 */
using Quest.Compare.General.Sys;
using Quest.Compare.General.SysInterfaces;
using Quest.Compare.Schema.Common.PlInterfaces;




namespace Quest.Compare.Schema.Common.Pl
{
	/// <summary>
	/// Summary description for CNSCmdSaveSnapshot.
	/// </summary>
	public class CNSCmdSaveSnapshot : CNSCommand
	{
		public CNSCmdSaveSnapshot( bool bSource, string sFileName ) 
			: base( bSource, sFileName )
		{}

		public enum Data
		{
			/// <summary>
			/// The order matches the base call, base( bSource, sFileName ), so IsSource indexes
			/// slot 0 and FileName slot 1.
			/// </summary>
			IsSource, FileName
		}
		protected override ExecuteResult CommandExecution( ICommandQueue icmdqueue )
		{
			// Get CNS Root Model Data Manager
			ICNSRootManager icnsrootModelMgr =
				( (CNSCommandQueue)icmdqueue ).GetDBManager();

			// Get data
			object[] oaCmdData = GetCommandData();
			if ( null != icnsrootModelMgr )
			{
				// True writes the source snapshot and false the target snapshot, both to the same
				// queued file name.
				if ( (bool)oaCmdData[ (int)Data.IsSource ] )
				{
					icnsrootModelMgr.SaveSourceSnapshot( (string)oaCmdData[ (int)Data.FileName ] );				
				}
				else
				{
					icnsrootModelMgr.SaveTargetSnapshot( (string)oaCmdData[ (int)Data.FileName ] );				
				}
				return ExecuteResult.ExecuteOK;
			}
			// Reached only when the queue returns no root manager, in which case no file is
			// written.
			return ExecuteResult.ExecuteFailed;
		}
	} // end CNSCmdSaveSnapshot

} // end namespace Quest.Compare.Schema.Common.Pl
