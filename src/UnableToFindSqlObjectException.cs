using System;
using Quest.Compare.Schema.Common.PlInterfaces;
using Quest.Compare.CommonPLHelper;

namespace Quest.Compare.Schema.Common.Pl
{
  public class UnableToFindSqlObjectException : ApplicationException
  {
    private NodeId m_idb2Obj;

    public NodeId SqlObj
    {
      get { return m_idb2Obj; }
    }

    public UnableToFindSqlObjectException(NodeId idb2Obj)
    {
      m_idb2Obj = idb2Obj;
    }

    /// <summary>
    /// Formats as Type, optional quoted owner with trailing spaces trimmed, then Name; gives an
    /// empty message when there is no object.
    /// </summary>
    public override string Message
    {
      get
      {
        if (m_idb2Obj == null) return string.Empty;
        return ResHelper.GetResString("Exc_UnableToFindObjInDb", m_idb2Obj.Type,
          string.IsNullOrEmpty(m_idb2Obj.Owner) ? string.Empty : "'" + m_idb2Obj.Owner.TrimEnd() + "'.", m_idb2Obj.Name);
      }
    }
  }
}
