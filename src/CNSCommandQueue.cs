/*
 * Runs commands through a queue that lazily builds one root manager from a type fixed at
 * construction. GetDBManager creates that manager with the type's parameterless constructor on the
 * first call. ClearThreadResources clears the manager and drops it, so the next call builds a
 * fresh one. TypeHelper.EmptyObject marks the "not built" state in both methods.
 */
using System;
using System.Reflection;
using System.Threading;

using Quest.Compare.General.Sys;
using Quest.Compare.General.SysInterfaces;
using Quest.Compare.Schema.Common.PlInterfaces;

namespace Quest.Compare.Schema.Common.Pl
{
	public class CNSCommandQueue : CommandQueue, ICNSCommandQueue
	{
		#region Construction
		public CNSCommandQueue(Type typeRootMnger) : this(typeRootMnger, null)
		{}

		public CNSCommandQueue(Type typeRootMnger, String sThreadName) : base(sThreadName)
		{
			m_typeRootMnger = typeRootMnger;

			// Starts at the empty marker rather than null, since GetDBManager and
			// ClearThreadResources both test against that marker.
			m_oICNSDBManager = TypeHelper.EmptyObject;
		}
		#endregion

		#region Public Properties
		public Type RootManagerType
		{
			get { return m_typeRootMnger; }
		}
		#endregion

		#region ICNSCommandQueue Members
		public ICNSRootManager GetDBManager()
		{
			if(m_oICNSDBManager == TypeHelper.EmptyObject)
			{
				if(RootManagerType == null)
					throw new ArgumentException("Type is not defined", "type");

				ConstructorInfo constructor = RootManagerType.GetConstructor(Type.EmptyTypes);
				if(constructor == null)
					throw new ArgumentException("Type does not have a default constructor", "type");
				Interlocked.Exchange(ref m_oICNSDBManager, constructor.Invoke(null));
			}

			return (ICNSRootManager)m_oICNSDBManager;
		}
		#endregion

		#region Protected Methods
		protected override void Dispose(Boolean bDisposing)
		{
			if (m_oDisposingFlag != TypeHelper.EmptyObject)
			{
				try
				{}
				finally
				{
					base.Dispose(bDisposing);
				}
			}
		}

		protected override void ClearThreadResources()
		{
			if (m_oICNSDBManager != TypeHelper.EmptyObject)
			{
				((ICNSRootManager)m_oICNSDBManager).Clear();
			}

			// Resetting to the marker, not to null, is what makes GetDBManager construct a new
			// manager on its next call.
			Interlocked.Exchange(ref m_oICNSDBManager, TypeHelper.EmptyObject);

			base.ClearThreadResources();
		}
		#endregion Protected Methods

		#region Private Members
		object m_oICNSDBManager;
		Type m_typeRootMnger;
		#endregion Private Members
	}
}
