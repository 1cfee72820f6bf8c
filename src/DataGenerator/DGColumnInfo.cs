/*
 * Describes one table column for data generation as a read-only record. Derived classes fill the
 * protected fields and supply the value range and the list of possible insert actions, and callers
 * read it through IDGColumnInfo. ConstrainedByFKey is the one member callers can write, so a
 * column can be marked once the foreign keys are known. Per-column generation settings are reached
 * through GenOptions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Quest.Compare.Schema.Common.PlInterfaces;
using Quest.Compare.Schema.Common.PlInterfaces.DataGenerator;

namespace Quest.Compare.Schema.Common.Pl.DataGenerator
{
  [Serializable, DebuggerDisplay("{Name}")]
  public abstract class DGColumnInfo : IDGColumnInfo
  {
    #region Fields

    protected string                  m_sName;
    protected int                     m_nOrdinal;
    protected DataTypeInd             m_indType;
    protected int                     m_nPrecision;
    protected int                     m_nScale;
    protected bool                    m_bNullable;
    protected string                  m_sDefault;
    protected bool                    m_bIdentity;
    protected bool                    m_bReadOnly;
    /// <summary>
    /// The only field that can change after construction through a public setter,
    /// ConstrainedByFKey; every other field is protected and set only by derived classes.
    /// </summary>
    protected bool                    m_bConstrainedByFKey;
    protected string                  m_sComments;
    protected IDGColumnOptions        m_iGenOptions;
    /// <summary>
    /// Runtime type of generated values; TypeOfIncrementValue is derived from it.
    /// </summary>
    protected Type                    m_oTypeOfValue;

    #endregion Fields



    #region IDGColumnInfo Members

    public string Name
    {
      get { return m_sName; }
    }

    public int Ordinal
    {
      get { return m_nOrdinal; }
    }

    public DataTypeInd TypeInd
    {
      get { return m_indType; }
    }

    public int Precision
    {
      get { return m_nPrecision; }
    }

    public int Scale
    {
      get { return m_nScale; }
    }

    public bool Nullable
    {
      get { return m_bNullable; }
    }

    public string Default
    {
      get { return m_sDefault; }
    }

    public bool Identity
    {
      get { return m_bIdentity; }
    }

    public bool ReadOnly
    {
      get { return m_bReadOnly; }
    }

    public string Comments
    {
      get { return m_sComments; }
    }

    public bool ConstrainedByFKey
    {
      get { return m_bConstrainedByFKey; }
      set { m_bConstrainedByFKey = value; }
    }

    public IDGColumnOptions GenOptions
    {
      get { return m_iGenOptions; }
    }

    /// <summary>
    /// DateTime is in the list, so date columns report a range just like the integer and floating
    /// kinds; any type not listed returns false.
    /// </summary>
    public virtual bool HasMaxMinValues
    {
      get
      {
        switch (TypeInd)
        {
          case DataTypeInd.TinyInt:
          case DataTypeInd.SmallInt:
          case DataTypeInd.Int:
          case DataTypeInd.BigInt:
          case DataTypeInd.Float:
          case DataTypeInd.Real:
          case DataTypeInd.DateTime:
            return true;

          default:
            return false;
        }
      }
    }

    public Type TypeOfValue
    {
      get { return m_oTypeOfValue; }
    }

    /// <summary>
    /// Date columns step by a duration, so a DateTime value type maps to TimeSpan; any other type,
    /// for example Int32, is its own increment type.
    /// </summary>
    public Type TypeOfIncrementValue
    {
      get { return (m_oTypeOfValue == typeof(DateTime)) ? typeof(TimeSpan) : m_oTypeOfValue; }
    }

    public abstract decimal MaxValue
    {
      get;
    }

    public abstract decimal MinValue
    {
      get;
    }

    /// <summary>
    /// Same set of types as HasMaxMinValues, so DateTime counts as numeric here; both are virtual,
    /// so a derived class can override one without the other.
    /// </summary>
    public virtual bool IsNumeric
    {
      get
      {
        switch (TypeInd)
        {
          case DataTypeInd.TinyInt:
          case DataTypeInd.SmallInt:
          case DataTypeInd.Int:
          case DataTypeInd.BigInt:
          case DataTypeInd.Float:
          case DataTypeInd.Real:
          case DataTypeInd.DateTime:
            return true;
          default:
            return false;
        }
      }
    }

    public abstract IList<InsertActionTypeInd>  PossibleActions { get; }

    #endregion IDGColumnInfo Members
  }
}
