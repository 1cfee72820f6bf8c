using Quest.Compare.General.Sys;
using Quest.Compare.General.SysInterfaces;
using Quest.Compare.Schema.Common.PlInterfaces;




namespace Quest.Compare.Schema.Common.Pl
{
	/// <summary>
	/// Summary description for CNSCmdSetFilter.
	/// </summary>
	public class CNSCmdSetFilter : CNSCommand
	{
		/// <summary>
		/// The filter object is stored by reference; later changes by the caller are seen by the
		/// manager.
		/// </summary>
		public CNSCmdSetFilter( IFilterComponent filter ) : base( filter ) {}

		public enum Data
			{
				Filter
			}
		/// <summary>
		/// The filter replaces the manager's one. Its checked IDs are read later when a model
		/// loads.
		/// </summary>
		protected override ExecuteResult CommandExecution( ICommandQueue icmdqueue )
		{
			// Get CNS Root Model Data Manager
			ICNSRootManager icnsrootModelMgr =
				( (ICNSCommandQueue)icmdqueue ).GetDBManager();

			// Get data
			object[] oaCmdData = GetCommandData();

			// Set params in root model manager
			icnsrootModelMgr.FilterComponent = (IFilterComponent)oaCmdData[(int)Data.Filter];

			return ExecuteResult.ExecuteOK;
		}
	} // end CNSCmdSetFilter

} // end namespace Quest.Compare.Schema.Common.Pl
