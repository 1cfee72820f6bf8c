/*
 * Describes a string-typed filter column whose selectable values come from one of two sources. One
 * is a fixed array given with a default name. The other is a handler that is asked for the items
 * the first time they are needed. The clause check allows equality, pattern and emptiness tests,
 * but no range tests. The handler is marked non-serialized, so only the field name, items and
 * default name are written when the object is serialized.
 */
using System;
using System.Drawing;
using Quest.Compare.Schema.Common.PlInterfaces;
using Quest.Compare.Schema.Common.Pl.Properties;

namespace Quest.Compare.Schema.Common.Pl
{
  [Serializable]
  public class FilterColumnDbSet : IFilterColumn
  {
    [NonSerialized] private GetCollectionListEventHandler m_comboItemsHandler;
    string sDefaultName;
    string sFieldName;
    string[] sItems = null;

    public FilterColumnDbSet(string FieldName, string[] comboItems, string defName)
    {
      sFieldName = FieldName;
      sItems = comboItems;
      sDefaultName = defName;
    }

    /// <summary>
    /// With this constructor the items start as null, so the first ColumnItems read calls the
    /// handler. The default is the empty string rather than null.
    /// </summary>
    public FilterColumnDbSet(string FieldName, GetCollectionListEventHandler comboItemsHandler)
    {
      sFieldName = FieldName;
      m_comboItemsHandler = comboItemsHandler;
      sDefaultName = string.Empty;
    }

    public FilterColumnClauseType ClauseClass
    {
      get { return FilterColumnClauseType.String; }
    }

    public string ColumnCaption
    {
      get { return Resources.FilterColumnDbSetName; }
    }

    public Type ColumnType
    {
      get { return typeof(string); }
    }

    public string FieldName
    {
      get { return sFieldName; }
    }

    public Image Image
    {
      get { return null; }
    }

    public string[] ColumnItems
    {
      get 
      {
        // The handler is called through DynamicInvoke with this column and SQLObject_All, and its
        // result is cast to string[]. A non-null result is cached in sItems, so later reads skip
        // the handler. A null result leaves sItems null, so the handler is asked again on the next
        // read.
        if (sItems == null)
        {
            sItems = (string[])m_comboItemsHandler.DynamicInvoke(this, SQLObject.SQLObject_All);
        }
        return sItems; 
        
        }
    }

    public bool IsValidClause(FilterClauseType clause)
    {
      switch (clause)
      {
        case FilterClauseType.Equal:
        case FilterClauseType.NotEqual:
        case FilterClauseType.BeginsWith:
        case FilterClauseType.EndsWith:
        case FilterClauseType.PatternMatch:
        case FilterClauseType.PatternNotMatch:
        case FilterClauseType.IsEmpty:
        case FilterClauseType.IsNotEmpty:
        case FilterClauseType.EqualCS:
        case FilterClauseType.NotEqualCS:
          return true;
        default:
          return false;
      }
    }

    public object Default
    {
      get { return sDefaultName; }
    }
  }
}
