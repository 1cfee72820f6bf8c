using System;
using System.Collections;
using System.Collections.Generic;

namespace Quest.Compare.Schema.Common.PlInterfaces
{
	/// <summary>
	/// The id of a database object: its name, type and version under the id of its parent (null at
	/// the root). Immutable, compared by value, and enumerable from itself up through its ancestors.
	/// </summary>
	[Serializable]
	public sealed class NodeId : IEnumerable<NodeId>, IComparable
	{
		#region Construction
		private NodeId(NodeId parent, string sName, SQLObject indType, string sVersion)
		{
			m_parent = parent;
			m_sName = sName;
			m_indType = indType;
			m_sVersion = sVersion;
		}

		public static NodeId Create(string sName, SQLObject indType)
		{
			return new NodeId(null, sName, indType, null);
		}

		public static NodeId Create(string sName, SQLObject indType, string sVersion)
		{
			return new NodeId(null, sName, indType, sVersion);
		}

		/// <summary>
		/// The child's whole chain placed under the parent; a null parent gives the child.
		/// </summary>
		public static NodeId Create(NodeId parent, NodeId child)
		{
			if (parent == null)
				return child;
			return new NodeId(child.m_parent == null ? parent : Create(parent, child.m_parent),
				child.m_sName, child.m_indType, child.m_sVersion);
		}
		#endregion Construction

		#region Public Properties
		public NodeId Parent
		{
			get { return m_parent; }
		}

		public string Name
		{
			get { return m_sName; }
		}

		public SQLObject Type
		{
			get { return m_indType; }
		}

		public string Version
		{
			get { return m_sVersion; }
		}

		/// <summary>
		/// This segment alone, without its parent.
		/// </summary>
		public NodeId Current
		{
			get { return m_parent == null ? this : new NodeId(null, m_sName, m_indType, m_sVersion); }
		}

		/// <summary>
		/// The name of the nearest schema above this id, or null.
		/// </summary>
		public string Owner
		{
			get
			{
				for (NodeId id = m_parent; id != null; id = id.m_parent)
				{
					if (id.m_indType == SQLObject.Schema)
						return id.m_sName;
				}
				return null;
			}
		}
		#endregion Public Properties

		#region Equality and order
		public override bool Equals(object obj)
		{
			NodeId other = obj as NodeId;
			if (ReferenceEquals(other, this))
				return true;
			return other != null
				&& m_indType == other.m_indType
				&& string.Equals(m_sName, other.m_sName, StringComparison.Ordinal)
				&& string.Equals(m_sVersion, other.m_sVersion, StringComparison.Ordinal)
				&& Equals(m_parent, other.m_parent);
		}

		public override int GetHashCode()
		{
			int nHash = m_parent == null ? 17 : m_parent.GetHashCode();
			nHash = nHash * 31 + (m_sName == null ? 0 : m_sName.GetHashCode());
			nHash = nHash * 31 + (int)m_indType;
			return nHash * 31 + (m_sVersion == null ? 0 : m_sVersion.GetHashCode());
		}

		public static bool operator ==(NodeId left, NodeId right)
		{
			return Equals(left, right);
		}

		public static bool operator !=(NodeId left, NodeId right)
		{
			return !Equals(left, right);
		}

		/// <summary>
		/// Orders by parent first (no parent sorts first), then name, type and version.
		/// </summary>
		public int CompareTo(object obj)
		{
			NodeId other = obj as NodeId;
			if (other == null)
				return 1;
			int nResult = m_parent == null
				? (other.m_parent == null ? 0 : -1)
				: m_parent.CompareTo(other.m_parent);
			if (nResult == 0)
				nResult = string.CompareOrdinal(m_sName, other.m_sName);
			if (nResult == 0)
				nResult = m_indType.CompareTo(other.m_indType);
			if (nResult == 0)
				nResult = string.CompareOrdinal(m_sVersion, other.m_sVersion);
			return nResult;
		}
		#endregion Equality and order

		#region Enumeration
		/// <summary>
		/// This id, then its parent, up to the root.
		/// </summary>
		public IEnumerator<NodeId> GetEnumerator()
		{
			for (NodeId id = this; id != null; id = id.m_parent)
				yield return id;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
		#endregion Enumeration

		public override string ToString()
		{
			return m_parent == null ? m_sName : m_parent.ToString() + "." + m_sName;
		}

		#region Private Members
		private readonly NodeId m_parent;
		private readonly string m_sName;
		private readonly SQLObject m_indType;
		private readonly string m_sVersion;
		#endregion Private Members
	}
}
