using Quest.Compare.General.Sys;
using Quest.Compare.General.SysInterfaces;
using Quest.Compare.Schema.Common.PlInterfaces;




namespace Quest.Compare.Schema.Common.Pl
{
	/// <summary>
	/// Summary description for CNSCmdSetMapper.
	/// </summary>
	public class CNSCmdSetMapper :	CNSCommand
	{
		/// <summary>
		/// The mapper is stored by reference, not copied.
		/// </summary>
		public CNSCmdSetMapper( ICNSMapper mapper ) : base( mapper ) {}

		public enum Data
			{
				Mapper
			}

		/// <summary>
		/// The assignment replaces any earlier mapper on the manager; a null mapper is passed
		/// through unchanged.
		/// </summary>
		protected override ExecuteResult CommandExecution( ICommandQueue icmdqueue )
		{
			// Get CNS Root Model Data Manager
			ICNSRootManager icnsrootModelMgr =
				( (ICNSCommandQueue)icmdqueue ).GetDBManager();

			// Get data
			object[] oaCmdData = GetCommandData();

			// Set params in root model manager
			icnsrootModelMgr.Mapper = (ICNSMapper)oaCmdData[(int)Data.Mapper];

			return ExecuteResult.ExecuteOK;
		}
	} // end  CNSCmdSetMapper

} // end namespace Quest.Compare.Schema.Common.Pl
