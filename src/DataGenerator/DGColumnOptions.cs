/*
 * Holds the generation settings for one column: value range, step, constant, SQL statement, string
 * length bounds, null and default percentages and source file names. Values are kept as object so
 * one class serves every column type, with TypeOfValue set by derived classes to say which type
 * they hold. The two fill factors are the only settings whose input is checked.
 */
using System;
using System.Collections.Generic;

using Quest.Compare.Schema.Common.PlInterfaces;
using Quest.Compare.Schema.Common.PlInterfaces.DataGenerator;

namespace Quest.Compare.Schema.Common.Pl.DataGenerator
{
  [Serializable]
  public abstract class DGColumnOptions : IDGColumnOptions
  {
    #region Fields

    /// <summary>
    /// Stored as object; MinValue and MaxValue cast back to IComparable on read, so a derived class
    /// writing these fields directly must store a comparable value or the getter throws
    /// InvalidCastException.
    /// </summary>
    protected object                       m_oMinValue;
    protected object                       m_oMaxValue;
    protected object                       m_oIncrement;
    protected object                       m_oConstantValue;
    protected string                       m_sSQLStatement;
    protected int                          m_nMinLength;
    protected int                          m_nMaxLength;
    /// <summary>
    /// Percentages, kept within 0 to 100 by the setters below.
    /// </summary>
    protected int                          m_nNullFillFactor;
    protected int                          m_nDefaultsFillFactor;
    protected Type                         m_oTypeOfValue;
    protected InsertActionTypeInd          m_indInsertActionType;
    protected IList<string>                m_icollFiles;

    #endregion Fields



    #region IDGColumnOptions Members

    public Type TypeOfValue
    {
      get
      {
        return m_oTypeOfValue;
      }
    }

    public IComparable MinValue
    {
      get
      {
        return (IComparable)m_oMinValue;
      }
      set
      {
        m_oMinValue = value;
      }
    }

    public IComparable MaxValue
    {
      get
      {
        return (IComparable)m_oMaxValue;
      }
      set
      {
        m_oMaxValue = value;
      }
    }

    public object Increment
    {
      get
      {
        return m_oIncrement;
      }
      set
      {
        m_oIncrement = value;
      }
    }

    public object ConstantValue
    {
      get
      {
        return m_oConstantValue;
      }
      set
      {
        m_oConstantValue = value;
      }
    }

    public string SQLStatement
    {
      get
      {
        return m_sSQLStatement;
      }
      set
      {
        m_sSQLStatement = value;
      }
    }

    public InsertActionTypeInd InsertActionType
    {
      get
      {
        return m_indInsertActionType;
      }
      set
      {
        m_indInsertActionType = value;
      }
    }

    public int MinLength
    {
      get
      {
        return m_nMinLength;
      }
      set
      {
        m_nMinLength = value;
      }
    }

    /// <summary>
    /// Not checked against MinLength, so a MaxLength below MinLength is stored as given.
    /// </summary>
    public int MaxLength
    {
      get
      {
        return m_nMaxLength;
      }
      set
      {
        m_nMaxLength = value;
      }
    }

    public int NullFillFactor
    {
      get
      {
        return m_nNullFillFactor;
      }
      // Out-of-range input is clamped rather than rejected: -5 becomes 0, 150 becomes 100, 40
      // stays 40.
      set
      {
        if (value < 0)
        {
          m_nNullFillFactor = 0;
        }
        else if (value > 100)
        {
          m_nNullFillFactor = 100;
        }
        else
        {
          m_nNullFillFactor = value;
        }
      }
    }

    public int DefaultsFillFactor
    {
      get
      {
        return m_nDefaultsFillFactor;
      }
      // Same clamping as NullFillFactor; the two factors are not checked against each other, so
      // together they may add up to more than 100.
      set
      {
        if (value < 0)
        {
          m_nDefaultsFillFactor = 0;
        }
        else if (value > 100)
        {
          m_nDefaultsFillFactor = 100;
        }
        else
        {
          m_nDefaultsFillFactor = value;
        }
      }
    }

    public IList<String> FileNames
    {
      get
      {
        return m_icollFiles;
      }
      // Keeps the caller's list reference, so later changes to that list show through here.
      set
      {
        m_icollFiles = value;
      }
    }
    #endregion IDGColumnOptions Members
  }
}
