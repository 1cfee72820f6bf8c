using Quest.Compare.General.Sys;
using Quest.Compare.General.SysInterfaces;




namespace Quest.Compare.Schema.Common.Pl
{
	/// <summary>
	/// Summary description for CNSCommand.
	/// </summary>
	public class CNSCommand : SafeCommand
	{
		#region Constructors
		public CNSCommand() {}
		/// <summary>
		/// The arguments become the command data array, read back by position through
		/// GetCommandData.
		/// </summary>
		public CNSCommand( params object[] aoCmdData ) 
			: base( aoCmdData ) {}
		#endregion Constructors
	} // end CNSCommand
} // end namespace Quest.Compare.Schema.Common.Pl
