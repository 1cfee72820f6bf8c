/*
 * Table-level generation settings with defaults of 100 rows and no clearing before insert;
 * RowsToInsert accepts any value, including zero or a negative number.
 */
using System;

using Quest.Compare.Schema.Common.PlInterfaces;
using Quest.Compare.Schema.Common.PlInterfaces.DataGenerator;

namespace Quest.Compare.Schema.Common.Pl.DataGenerator
{
  [Serializable]
  public abstract class DGTableOptions : IDGTableOptions
  {
    #region Fields
    private int m_nRowsToInsert = 100;
    private bool m_bClearBeforeInsert = false;
    #endregion Fields

    #region IDGTableOptions
    public int RowsToInsert
    {
      get
      {
        return m_nRowsToInsert;
      }
      set
      {
        m_nRowsToInsert = value;
      }
    }

    public bool ClearBeforeInsert
    {
      get
      {
        return m_bClearBeforeInsert;
      }
      set
      {
        m_bClearBeforeInsert = value;
      }
    }
    #endregion IDGTableOptions
  }
}
