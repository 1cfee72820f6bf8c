/*
 * Keeps two command manager slots, first and second, and creates, returns, closes, drops or swaps
 * them as a CNSCmdManagersAction value directs. GetCommandManager builds a new CNSCommandManager
 * in a slot, closing the one it replaces, and takes its root manager type from oParam1 or, when
 * that is null, from the default type. Modify closes and clears a slot or exchanges the two. Clear
 * closes both and can force a garbage collection afterwards.
 */
using System;
using Quest.Compare.General.SysInterfaces;
using Quest.Compare.Schema.Common.PlInterfaces;




namespace Quest.Compare.Schema.Common.Pl
{
	public class CNSCmdManagersFactory : ICNSCmdManagersFactory
	{
		#region Constructors
		public CNSCmdManagersFactory() : this( null ) {}
		public CNSCmdManagersFactory( Type typeRootMngerDefault )
		{
			m_typeRootMngerDefault = typeRootMngerDefault;
		}

		#endregion Constructors

        #region Member Fields
		private ICNSCommandManager   m_icnscmdersmngrFirst;
		private ICNSCommandManager   m_icnscmdersmngrSecond;
		/// <summary>
		/// The parameterless constructor leaves this null, so a CreateNew action with a null
		/// oParam1 then passes a null type to the CNSCommandManager constructor.
		/// </summary>
		private Type                    m_typeRootMngerDefault;
		#endregion Member Fields
		public virtual void Clear() { Clear( false ); }

		/// <summary>
		/// The second slot is closed before the first, and both are set to null so later GetCurrent
		/// actions return null. With bRunGC the second Collect reclaims objects whose finalizers
		/// ran during WaitForPendingFinalizers.
		/// </summary>
		public virtual void Clear( bool bRunGC )
		{
			if ( null != m_icnscmdersmngrSecond )
			{
				m_icnscmdersmngrSecond.Close();
				m_icnscmdersmngrSecond = null;
			}			
			if ( null != m_icnscmdersmngrFirst )
			{
				m_icnscmdersmngrFirst.Close();
				m_icnscmdersmngrFirst = null;
			}			
			if ( bRunGC )
			{
				GC.Collect();
				GC.WaitForPendingFinalizers();
				GC.Collect();
			}
		}

		public virtual Type DefaultRootManagerType { get { return m_typeRootMngerDefault;} set { m_typeRootMngerDefault = value; } } 

		public virtual ICNSCommandManager GetCommandManager( CNSCmdManagersAction action, object oParam1, object oParam2 )
		{
			switch ( action )
			{
				case CNSCmdManagersAction.CreateNew_First:
				{
					if( null != m_icnscmdersmngrFirst ) m_icnscmdersmngrFirst.Close();
					// A non-null oParam1 must be a Type and oParam2 a string or null, or the casts
					// throw InvalidCastException; by then the old first manager is already closed
					// but still held in the field.
					Type typeRootMngerLocal = ( null == oParam1 ) ? m_typeRootMngerDefault : (Type)oParam1;
					return m_icnscmdersmngrFirst = new CNSCommandManager( typeRootMngerLocal,
						(string)oParam2 );
				}
                
				case CNSCmdManagersAction.GetCurrent_First:
				{
					return m_icnscmdersmngrFirst;
				}

				case CNSCmdManagersAction.CreateNew_Second:
				{
					if( null != m_icnscmdersmngrSecond ) m_icnscmdersmngrSecond.Close();
					Type typeRootMngerLocal = ( null == oParam1 ) ? m_typeRootMngerDefault : (Type)oParam1;
					return m_icnscmdersmngrSecond = new CNSCommandManager( typeRootMngerLocal,
						(string)oParam2 );
				}

				case CNSCmdManagersAction.GetCurrent_Second:
				{
					return m_icnscmdersmngrSecond;
				}


				// Actions this switch does not list, such as the Delete, Close and Move values
				// used by Modify, return null instead of throwing.
				default: return null;
			}
		}

		/// <summary>
		/// The Delete and Close variants for a slot do the same thing: close the manager if present
		/// and clear the slot. Actions not listed here are ignored.
		/// </summary>
		public virtual void Modify( CNSCmdManagersAction action)
		{
			switch ( action )
			{
				case CNSCmdManagersAction.Delete_First:
				{
					if( null != m_icnscmdersmngrFirst ) m_icnscmdersmngrFirst.Close();
					m_icnscmdersmngrFirst = null;
				}
					break;

				case CNSCmdManagersAction.Close_First:
				{
					if( null != m_icnscmdersmngrFirst ) m_icnscmdersmngrFirst.Close();
					m_icnscmdersmngrFirst = null;
				}
					break;

				case CNSCmdManagersAction.Delete_Second:
				{
					if( null != m_icnscmdersmngrSecond ) m_icnscmdersmngrSecond.Close();
					m_icnscmdersmngrSecond = null;
				}
					break;

				case CNSCmdManagersAction.Close_Second:
				{
					if( null != m_icnscmdersmngrSecond ) m_icnscmdersmngrSecond.Close();
					m_icnscmdersmngrSecond = null;
				}
					break;

				// The managers are exchanged and neither is closed. With first A and second B, the
				// result is first B and second A; if second was null, first becomes null.
				case CNSCmdManagersAction.MoveSecond2First:
				{
					ICNSCommandManager icnscmdermng = m_icnscmdersmngrFirst;
					m_icnscmdersmngrFirst = m_icnscmdersmngrSecond;
					m_icnscmdersmngrSecond = icnscmdermng;
				}
					break;
			}
		}
	} //end CNSCmdManagersFactory

} // end namespace Quest.Compare.Schema.Common.Pl
