/*
 * Describes one table for data generation: its id, ordered column list, constraints and generation
 * options, plus a preview builder supplied by derived classes. A name-keyed column dictionary and
 * a foreign-key flag are derived from the list and the constraints. Neither is serialized, and
 * OnDeserialization calls RefreshProperties to rebuild both. ColumnsDict stays empty and
 * ContainsForeignKeys reads false until RefreshProperties runs after the columns and constraints
 * are set.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using IDGTableInfo = Quest.Compare.Schema.Common.PlInterfaces.DataGenerator.IDGTableInfo;
using PlInterfacesNodeId = Quest.Compare.Schema.Common.PlInterfaces.NodeId;

namespace Quest.Compare.Schema.Common.Pl.DataGenerator
{
  [Serializable]
  [DebuggerDisplay("{m_iId.Name}")]
  public abstract class DGTableInfo : IDGTableInfo, System.Runtime.Serialization.IDeserializationCallback
  {
    #region Fields
    protected PlInterfaces.NodeId                               m_iId;
    protected IList<PlInterfaces.DataGenerator.IDGColumnInfo>   m_ilistColumns;

    /// <summary>
    /// Field initializers do not run during deserialization, so this can be null afterwards;
    /// RefreshProperties handles that case.
    /// </summary>
    [NonSerialized]
    protected IDictionary<string, PlInterfaces.DataGenerator.IDGColumnInfo>   m_idictColumns =
                      new Dictionary<string, PlInterfaces.DataGenerator.IDGColumnInfo>();

    protected ICollection<PlInterfaces.DataGenerator.IDGConstraintInfo> m_icollConstraints;
    /// <summary>
    /// Null means not yet computed; the getter reads it as false.
    /// </summary>
    [NonSerialized]
    protected bool?                                                     m_bContainsForeignKeys;
    protected PlInterfaces.DataGenerator.IDGTableOptions                m_iGenOptions;
    protected string                                                    m_sComments;
    #endregion  Fields

    #region IDGTableInfo Members
    public abstract DataTable GeneratePreview();
    public PlInterfacesNodeId Id
    {
      get { return m_iId; }
    }

    public IList<PlInterfaces.DataGenerator.IDGColumnInfo> Columns
    {
      get { return m_ilistColumns; }
    }

    public IDictionary<string, PlInterfaces.DataGenerator.IDGColumnInfo> ColumnsDict
    {
      get
      {
        return m_idictColumns;
      }
    }

    public ICollection<PlInterfaces.DataGenerator.IDGConstraintInfo> Constraints
    {
      get { return m_icollConstraints; }
    }

    public bool ContainsForeignKeys
    {
      get
      {
        return m_bContainsForeignKeys.GetValueOrDefault();
      }
      set
      {
        m_bContainsForeignKeys = value;
      }
    }

    public PlInterfaces.DataGenerator.IDGTableOptions GenOptions
    {
      get { return m_iGenOptions; }
    }

    public string Comments
    {
      get
      {
        return m_sComments;
      }
    }
    #endregion IDGTableInfo Members

    /// <summary>
    /// Rebuilds the dictionary with Add, so two columns with the same name throw ArgumentException;
    /// columns A and B give entries A and B. The flag loop stops at the first foreign key it finds.
    /// </summary>
    public void RefreshProperties()
    {
        if (m_idictColumns == null)
        {
            m_idictColumns = new Dictionary<string, PlInterfaces.DataGenerator.IDGColumnInfo>();
        }
        else
        {
            m_idictColumns.Clear();
        }

        foreach (PlInterfaces.DataGenerator.IDGColumnInfo columnInfo in m_ilistColumns)
        {
            m_idictColumns.Add(columnInfo.Name, columnInfo);
        }

        m_bContainsForeignKeys = false;
        foreach (PlInterfaces.DataGenerator.IDGConstraintInfo iConstr in Constraints)
        {
            if (iConstr.Type == PlInterfaces.SQLObject.ForeignKey)
            {
                m_bContainsForeignKeys = true;
                break;
            }
        }
    }

    public void OnDeserialization(object sender)
    {
      RefreshProperties();
    }
  }
}
