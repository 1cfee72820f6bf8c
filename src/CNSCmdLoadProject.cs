using System;
using System.IO;
using Quest.Compare.General.Sys;
using Quest.Compare.General.SysInterfaces;
using Quest.Compare.Schema.Common.PlInterfaces;




namespace Quest.Compare.Schema.Common.Pl
{
	/// <summary>
	/// Summary description for CNSCmdLoadProject.
	/// </summary>
	public class CNSCmdLoadProject : CNSCommandProgress
	{
		/// <summary>
		/// The settings are cloned when the command is queued, so later edits by the caller do not
		/// change what this command applies.
		/// </summary>
		public CNSCmdLoadProject( string sFileName, ICNSPLSettings settings )
			: base( sFileName, settings.Clone() ) {}

		/// <summary>
		/// Member values are the indexes of the command data items, in constructor argument order.
		/// </summary>
		public enum Data
		{
			FileName, Settings
		}
		protected override ExecuteResult CommandExecution( ICommandQueue icmdqueue )
		{
			// Get CNS Root Model Data Manager
			ICNSRootManager icnsrootModelMgr =
				( ( ICNSCommandQueue )icmdqueue ).GetDBManager();

			// Get data
			object[] oaCmdData = GetCommandData();
			// With no manager the command does nothing and reports failure.
			if ( null != icnsrootModelMgr )
			{
				icnsrootModelMgr.Executing += new CommandExecutingEventHandler(this.RaiseExecuting);	
				try
				{

				    //Set the settings on root manager
					icnsrootModelMgr.PLSettings = (ICNSPLSettings) oaCmdData[(int)Data.Settings];
					//Finally the dependent command (load project)

					icnsrootModelMgr.LoadProject( (string) oaCmdData[ (int)Data.FileName  ], GetProgress());
				} 
				catch (FileLoadException ex)
				{
                    // Rethrowing with "throw ex" resets the stack trace to this line.
                    throw ex;
				} 
				finally 
				{
					icnsrootModelMgr.Executing -= new CommandExecutingEventHandler( this.RaiseExecuting );
				}

				return ExecuteResult.ExecuteOK;
			}
			return ExecuteResult.ExecuteFailed;
		} 	} // end CNSCmdLoadProject
} // end namespace Quest.Compare.Schema.Common.Pl
