using System;

namespace Quest.Compare.Schema.Common.PlInterfaces
{
	/// <summary>
	/// The options of one database connection.
	/// </summary>
	[Serializable]
	public class ConnectionOptions
	{
		public string DataSource { get; set; }
		public string CurrentDB { get; set; }
		public string CurrentSchema { get; set; }
		public string Path { get; set; }
		public string Port { get; set; }
		public string DBAlias { get; set; }
		public string Login { get; set; }
		public string Password { get; set; }
		public int Timeout { get; set; }
		public ConnectionTypeInd ConnectionType { get; set; }

		/// <summary>
		/// A connection through a database alias is stored as the Thin connection type.
		/// </summary>
		public bool ConnectByDBAlias
		{
			get { return ConnectionType == ConnectionTypeInd.Thin; }
		}
	}
}
