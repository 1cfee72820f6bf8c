using System;
using System.Linq;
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
    /// Formats the object as Type, optional quoted owner with trailing spaces trimmed, then Name,
    /// and the database as the name of its SQLObject_DATABASE ancestor; gives an
    /// empty message when there is no object.
    /// </summary>
    public override string Message
    {
      get
      {
        if (m_idb2Obj == null) return string.Empty;
        NodeId idDatabase = m_idb2Obj.Skip(1).FirstOrDefault(id => id.Type == SQLObject.SQLObject_DATABASE);
        return ResHelper.GetResString("Exc_UnableToFindObjInDb", m_idb2Obj.Type + " " +
          (string.IsNullOrEmpty(m_idb2Obj.Owner) ? string.Empty : "'" + m_idb2Obj.Owner.TrimEnd() + "'.") + m_idb2Obj.Name,
          idDatabase == null ? string.Empty : idDatabase.Name);
      }
    }
  }
}
