using System;

using Quest.Compare.Schema.Common.PlInterfaces;

namespace Quest.Compare.Schema.Common.Pl
{
    /// <summary>
    /// The plain class containing connection option parameters
    /// </summary>
    [Serializable]
    public class DB2ConnectionOptions : Quest.Compare.Schema.Common.PlInterfaces.Scripter.IConnectionOptions, Quest.Compare.Schema.Common.PlInterfaces.DataGenerator.IConnectionOptions
    {
        private string m_sHost;
        /// <summary>
        /// Gets/ sets Host/IP address of a DB2 server
        /// </summary>
        public string Host
        {
            get
            {
                return m_sHost;
            }
            set
            {
                m_sHost = value;
            }
        }

        private string m_sDatabase;
        /// <summary>
        /// Gets/ sets Database for a DB2 database
        /// </summary>
        public string Database
        {
            get
            {
                return m_sDatabase;
            }
            set
            {
                m_sDatabase = value;
            }
        }

        private string m_sPort;
        /// <summary>
        /// Gets / sets Port for a DB2 server
        /// </summary>
        public string Port
        {
            get
            {
                return m_sPort;
            }
            set
            {
                m_sPort = value;
            }
        }

        /// <summary>
        /// A direct host, port and database connection is the default, because the alias flag is
        /// false.
        /// </summary>
        private bool m_bConnectByDBAlias = false;
        /// <summary>
        /// Gets / sets Enable or Disable connect to database using DB2 database alias from DB2 catalog
        /// </summary>
        public bool ConnectByDBAlias
        {
            get
            {
                return m_bConnectByDBAlias;
            }
            set
            {
                m_bConnectByDBAlias = value;
            }
        }

        private string m_sDBAlias;
        /// <summary>
        /// Gets / sets DB2 database alias from DB2 catalog
        /// </summary>
        public string DBAlias
        {
            get
            {
                return m_sDBAlias;
            }
            set
            {
                m_sDBAlias = value;
            }
        }

        private string m_sLogin;
        /// <summary>
        /// Gets / sets Login to DB2 database
        /// </summary>
        public string Login
        {
            get
            {
                return m_sLogin;
            }
            set
            {
                m_sLogin = value;
            }
        }

        private string m_sPassword;
        /// <summary>
        /// Gets / sets Password ti DB2 database
        /// </summary>
        public string Password
        {
            get
            {
                return m_sPassword;
            }
            set
            {
                m_sPassword = value;
            }
        }

        /// <summary>
        /// The value is in seconds. It is stored as given, with no range check.
        /// </summary>
        private int m_nTimeout;
        /// <summary>
        /// Gets / sets Operation of connection timeout ( sec)
        /// </summary>
        public int Timeout
        {
            get
            {
                return m_nTimeout;
            }
            set
            {
                m_nTimeout = value;
            }
        }

        /// <summary>
        /// Data structore, holding mandatory parameter values for DB2 database connection
        /// </summary>
        public DB2ConnectionOptions()
        {
        }

        /// <summary>
        /// /Copy constructor
        /// </summary>
        /// <param name="co"></param>
        public DB2ConnectionOptions( ConnectionOptions co )
        {
            // DataSource maps to Host and CurrentDB maps to Database. These are the reverse of the
            // mappings in ConvertConnectionOptions.
            Host = co.DataSource;
            Database = co.CurrentDB;
            Port = co.Port;
            ConnectByDBAlias = co.ConnectByDBAlias;
            DBAlias = co.DBAlias;
            Login = co.Login;
            Password = co.Password;
            Timeout = co.Timeout;
        }

        /// <summary>
        /// Converts DB2 connection options to general connection options
        /// </summary>
        /// <param name="idb2ConnOptions"></param>
        public static ConnectionOptions ConvertConnectionOptions( Quest.Compare.Schema.Common.PlInterfaces.Scripter.IConnectionOptions idb2ConnOptions )
        {
            if( idb2ConnOptions == null )
            {
                throw new ArgumentNullException("idb2ConnOptions");
            }

            ConnectionOptions connOptions = new ConnectionOptions();
            connOptions.DataSource = idb2ConnOptions.Host;
            connOptions.CurrentDB = idb2ConnOptions.Database;
            connOptions.Port = idb2ConnOptions.Port;
            // The alias flag becomes a connection type: true gives Thin and false gives OCI. Keep
            // both overloads and the constructor consistent with this mapping.
            connOptions.ConnectionType = idb2ConnOptions.ConnectByDBAlias ? ConnectionTypeInd.Thin : ConnectionTypeInd.OCI;
            connOptions.DBAlias = idb2ConnOptions.DBAlias;
            connOptions.Login = idb2ConnOptions.Login;
            connOptions.Password = idb2ConnOptions.Password;
            connOptions.Timeout = idb2ConnOptions.Timeout;

            return connOptions;
        }

        /// <summary>
        /// Converts DB2 connection options to general connection options
        /// </summary>
        /// <param name="idb2ConnOptions"></param>
        public static ConnectionOptions ConvertConnectionOptions( Quest.Compare.Schema.Common.PlInterfaces.DataGenerator.IConnectionOptions idb2ConnOptions )
        {
            if( idb2ConnOptions == null )
            {
                throw new ArgumentNullException("idb2ConnOptions");
            }

            ConnectionOptions connOptions = new ConnectionOptions();
            connOptions.DataSource = idb2ConnOptions.Host;
            connOptions.CurrentDB = idb2ConnOptions.Database;
            connOptions.Port = idb2ConnOptions.Port;
            connOptions.ConnectionType = idb2ConnOptions.ConnectByDBAlias ? ConnectionTypeInd.Thin : ConnectionTypeInd.OCI;
            connOptions.DBAlias = idb2ConnOptions.DBAlias;
            connOptions.Login = idb2ConnOptions.Login;
            connOptions.Password = idb2ConnOptions.Password;
            connOptions.Timeout = idb2ConnOptions.Timeout;

            return connOptions;
        }
    }
}
