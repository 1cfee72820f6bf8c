/*
 * Saves the project to a path with the given project options through the queue's root manager,
 * returning ExecuteFailed when the queue has no manager.
 */
using Quest.Compare.General.Sys;
using Quest.Compare.General.SysInterfaces;
using Quest.Compare.Schema.Common.PlInterfaces;




namespace Quest.Compare.Schema.Common.Pl
{
	/// <summary>
	/// Summary description for CNSCmdSaveProject.
	/// </summary>
	public class CNSCmdSaveProject : CNSCommandProgress
	{
		public CNSCmdSaveProject( string sPath, CNSProjectOptions cnsprojoptions )
			: base( sPath, cnsprojoptions ) {}

		/// <summary>
		/// These values index the command data array and follow the constructor's argument order:
		/// path first, then options.
		/// </summary>
		public enum Data
			{
				FileName, ProjectOptions
			}

		protected override ExecuteResult CommandExecution( ICommandQueue icmdqueue )
		{
			// Get CNS Root Model Data Manager
			ICNSRootManager icnsrootModelMgr =
				( (ICNSCommandQueue)icmdqueue ).GetDBManager();

			// Get data
			object[] oaCmdData = GetCommandData();
			if ( null != icnsrootModelMgr )
			{
				// The casts assume the queued data is a string and a CNSProjectOptions; any other
				// type throws InvalidCastException.
				icnsrootModelMgr.SaveProject( (string)oaCmdData[ (int)Data.FileName ], (CNSProjectOptions)oaCmdData[ (int)Data.ProjectOptions ] );

				return ExecuteResult.ExecuteOK;
			}
			return ExecuteResult.ExecuteFailed;
		}
	} // end CNSCmdSaveProject

} // end namespace Quest.Compare.Schema.Common.Pl
