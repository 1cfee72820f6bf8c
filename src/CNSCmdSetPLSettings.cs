/*
 * Sets PL settings on the queue's root manager and, when one was supplied, its manage mode as
 * well. Each constructor queues the result of Clone() on the given settings, and the one-argument
 * form queues null for the mode.
 */
using System;
using Quest.Compare.General.Sys;
using Quest.Compare.General.SysInterfaces;
using Quest.Compare.Schema.Common.PlInterfaces;




namespace Quest.Compare.Schema.Common.Pl
{
	/// <summary>
	/// Summary description for CNSCmdSetPLSettings.
	/// </summary>
	public class CNSCmdSetPLSettings: CNSCommand
	{
		/// <summary>
		/// Calling Clone() here means a null icnsplsettings throws NullReferenceException when the
		/// command is built rather than when it runs.
		/// </summary>
		public CNSCmdSetPLSettings( ICNSPLSettings icnsplsettings ) 
			: base( icnsplsettings.Clone(), null ) {}
		public CNSCmdSetPLSettings( ICNSPLSettings icnsplsettings, ManageModeInd  indManageMode ) 
			: base( icnsplsettings.Clone(), indManageMode ) {}

		public enum Data
		{
			PLSettings,
			ManageMode
		}

		protected override ExecuteResult CommandExecution( ICommandQueue icmdqueue )
		{
			// Get CNS Root Model Data Manager
			ICNSRootManager icnsrootModelMgr = ( (CNSCommandQueue)icmdqueue ).GetDBManager();

			object[]     oaCmdData           = GetCommandData(); // Get data
			// The "as" cast yields null for a missing or wrong-typed slot, and the command then
			// fails before changing the manager.
			ICNSPLSettings icnsplsettings    = oaCmdData[ (int)Data.PLSettings ] as ICNSPLSettings;
			if ( null == icnsplsettings )
				return ExecuteResult.ExecuteFailed;
			icnsrootModelMgr.PLSettings = icnsplsettings;
			// The manage mode changes only when the second slot holds a ManageModeInd, so the
			// one-argument constructor leaves the manager's current mode as it is.
			if ( null != oaCmdData[ (int)Data.ManageMode ] &&
				oaCmdData[ (int)Data.ManageMode ] is ManageModeInd )
				icnsrootModelMgr.ManageMode = (ManageModeInd)oaCmdData[ (int)Data.ManageMode ];

			return ExecuteResult.ExecuteOK;
		}
	} // end CNSCmdSetPLSettings
} // end namespace Quest.Compare.Schema.Common.Pl
