/*
 * Read-only description of one table constraint for data generation. Derived classes fill the
 * protected fields, and consumers read the name, kind, owning table and key columns and, for
 * references, the referenced table and its columns.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System;

using Quest.Compare.Schema.Common.PlInterfaces;
using Quest.Compare.Schema.Common.PlInterfaces.DataGenerator;

namespace Quest.Compare.Schema.Common.Pl.DataGenerator
{
  [Serializable]
  [DebuggerDisplay("{Name}")]
  public abstract class DGConstraintInfo : IDGConstraintInfo
  {
    #region Fields

    protected string                      m_sName;
    protected SQLObject                   m_indType;
    protected PlInterfaces.NodeId         m_iTable;
    protected IList<string>               m_ilistKeyColumns;
    protected PlInterfaces.NodeId         m_iRefTable;
    protected IList<string>               m_ilistRefColumns;
    protected string                      m_sCheckCondition;

    #endregion Fields



    #region IDGConstraintInfo Members

    public string Name
    {
      get
      {
        return m_sName;
      }
    }

    /// <summary>
    /// DGTableInfo.RefreshProperties compares this against SQLObject.ForeignKey to set the table's
    /// ContainsForeignKeys flag.
    /// </summary>
    public SQLObject Type
    {
      get
      {
        return m_indType;
      }
    }

    public PlInterfaces.NodeId Table
    {
      get
      {
        return m_iTable;
      }
    }

    /// <summary>
    /// Returns the stored list itself, so a caller that changes it changes the constraint.
    /// </summary>
    public IList<string> KeyColumns
    {
      get
      {
        return m_ilistKeyColumns;
      }
    }

    public PlInterfaces.NodeId RefTable
    {
      get
      {
        return m_iRefTable;
      }
    }

    public IList<string> RefColumns
    {
      get
      {
        return m_ilistRefColumns;
      }
    }

    public string CheckCondition
    {
      get
      {
        return m_sCheckCondition;
      }
    }
    #endregion IDGConstraintInfo Members
  }

}
