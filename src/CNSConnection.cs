/*
 * Base class for a database connection that keeps its ConnectionOptions, the live IDbConnection,
 * the server version and a compatible version. Subclasses supply the query, reader and non-query
 * execution, and the one-argument overloads here forward with null parameters.
 * SetConnectionOptions and TestConnection close any live connection through Disconnect. Clone
 * rebuilds a connection of the same runtime type with the same options and cloned versions.
 */
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Diagnostics;
using System.Reflection;
using System.Collections.Generic;
using System.Text;
using Quest.Compare.Schema.Common.PlInterfaces;

namespace Quest.Compare.Schema.Common.Pl
{
	[Serializable]
	[DebuggerDisplay("{m_ConnectionOptions}")]
    public abstract class CNSConnection : ICNSConnection
	{
        /// <summary>
        /// A live connection is not serialized, so a deserialized instance holds null here.
        /// </summary>
        [NonSerialized]
		protected System.Data.IDbConnection m_idbConnection;
		protected ConnectionOptions m_ConnectionOptions;
        protected StringBuilder m_sbInfoMsg = new StringBuilder();
        protected string m_sInfoMsg;
		protected ICNSVersion m_icnsServerVersion;
		protected ICNSVersion m_CompatibleVersion;
		public abstract ICNSVersion ServerVersion
		{
			get;set;
		}

        public ConnectionOptions Parameters
		{
			[DebuggerStepThrough]
			get{ return m_ConnectionOptions; }
		}

		public ICNSVersion CompatibleVersion
		{
			get
			{
				return m_CompatibleVersion;
			}
			set
			{
				m_CompatibleVersion = value;
			}
		}


		/// <summary>
		/// Copies the server version by Clone, so later edits to the compatible version leave the
		/// server version untouched; with no server version the compatible one becomes null.
		/// </summary>
		public virtual void UpdateCompatibleVersion()
		{
			if (m_icnsServerVersion == null)
			{
				m_CompatibleVersion = null;
			}
			else
			{
				m_CompatibleVersion = m_icnsServerVersion.Clone();
			}
		}

		public virtual System.Data.IDbConnection Connection
		{
			[DebuggerStepThrough]
			get{ return m_idbConnection; }
			// The setter ignores its value; only a subclass override can replace the connection.
			set 
			{}
		}

		public void SetPath(String sPath)
		{
			m_ConnectionOptions.Path = sPath;
		}

		public void SetCurrentSchema(String sSchema)
		{
			m_ConnectionOptions.CurrentSchema = sSchema;
		}

		public abstract DataTable ExecuteQuery(ref String sQuery, SortedList slParameters);


		public DataTable ExecuteQuery(ref String sQuery)
		{
			return ExecuteQuery(ref sQuery, null);
		}

		public abstract string ExecuteNonQuery(ref String sCommand);

		public abstract System.Data.IDataReader ExecuteReader(ref String sQuery, SortedList slParameters);

		public abstract string ExecuteNonQuery(ref String sCommand, System.Data.IDbTransaction iTransaction);

		public abstract Dictionary<string, string> GetParams(string alias);

		public virtual void SetConnectionOptions(ConnectionOptions connectionOptions)
		{
			// Closes any live connection first, so no connection stays open under the old options.
			Disconnect();
			m_ConnectionOptions = connectionOptions;
		}

		/// <summary>
		/// The name is stored even when there is no live connection; a live connection is switched
		/// only for a non-null, non-empty name.
		/// </summary>
		public virtual void ChangeDatabase(String Database)
		{
			m_ConnectionOptions.CurrentDB = Database;
			if (m_idbConnection != null 
				&& m_ConnectionOptions.CurrentDB != null
				&& m_ConnectionOptions.CurrentDB != String.Empty)
			{
				m_idbConnection.ChangeDatabase(m_ConnectionOptions.CurrentDB);
			}
		}

		public System.Data.IDataReader ExecuteReader(ref String sQuery)
		{
			return ExecuteReader(ref sQuery, null);
		}

		public virtual void Connect()
		{}

		public virtual void Disconnect()
		{
			if(m_idbConnection != null)
			{
				m_idbConnection.Close();
				m_idbConnection.Dispose();
			}
			m_idbConnection = null;
		}

		/// <summary>
		/// Returns true only when Connect throws nothing, and Message is then left empty; otherwise
		/// Message holds the exception text. The finally block disconnects in both cases, so a test
		/// never leaves a connection open.
		/// </summary>
		public bool TestConnection(out String Message)
		{ 
			Message = String.Empty;
			try
			{
				Connect();
			}
			catch (Exception ex)
			{
				Message = ex.Message;
				return false;
			}
			finally
			{
				Disconnect();
			}


			return true;
		}

		/// <summary>
		/// GetList and the two list methods below call each other, so a subclass has to override
		/// one side of each pair or the calls recurse without end. Any other SQLObject gives an
		/// empty list.
		/// </summary>
		public virtual ArrayList GetList(SQLObject type)
		{
			switch(type)
			{
				case SQLObject.DB_LIST:
					return new ArrayList(GetDBsList());
				case SQLObject.SCHEMAS:
					return new ArrayList(GetSchemasList());
				default:
					return new ArrayList();
			}
		}

		public virtual string[] GetDBsList()
		{
			ArrayList aDbs =GetList(SQLObject.DB_LIST);
			if (aDbs != null)
			{
				string[] arr = new string[aDbs.Count];
				for (int i = 0; i < aDbs.Count; i++)
				{
					arr[i] = aDbs[i].ToString();
				}
				return arr;
			}
			else
				return new string[0];
		}

		public virtual string[] GetSchemasList()
		{
			ArrayList aSchemas = GetList(SQLObject.SCHEMAS);
			if (aSchemas != null)
			{
				string[] arr = new string[aSchemas.Count];
				for (int i = 0; i < aSchemas.Count; i++)
				{
					arr[i] = aSchemas[i].ToString();
				}
				return arr;
			}
			else
				return new string[0];
		}

		/// <summary>
		/// Builds the copy through the runtime type's parameterless constructor, so every subclass
		/// needs one. The options go in through SetConnectionOptions, which disconnects the new
		/// instance first, and both versions are cloned rather than shared.
		/// </summary>
		public virtual object Clone()
		{
			Type type = this.GetType();
			ConstructorInfo constructor = type.GetConstructor(Type.EmptyTypes);
			ICNSConnection connection =	(ICNSConnection)constructor.Invoke(null);
			connection.SetConnectionOptions(m_ConnectionOptions);
			connection.ServerVersion = m_icnsServerVersion.Clone();
			connection.CompatibleVersion = m_CompatibleVersion.Clone();
			return connection;
		}

        /// <summary>
        /// Execute sql script code.
        /// </summary>
        /// <param name="icollScript">Script code.</param>
        public virtual string ExecuteScript(ICollection<string> icollScript, params object[] execParams)
        {
            throw new NotImplementedException();
        }


        public List<NodeId> GetListIDs(SQLObject type)
        {
            return GetListIDs(type, null);
        }

        public virtual List<NodeId> GetListIDs(SQLObject type, NodeId iParentID)
        {
            throw new NotImplementedException();
        }
	}
}
