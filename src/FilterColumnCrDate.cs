/*
 * Describes a filter column for a date field. It reports a Date clause class and a DateTime value
 * type, takes its caption from resources, and has no image, no fixed item list and no default
 * value. The field name is the only state, set once in the constructor.
 */
using System;
using System.Drawing;
using Quest.Compare.Schema.Common.PlInterfaces;
using Quest.Compare.Schema.Common.Pl.Properties;

namespace Quest.Compare.Schema.Common.Pl
{
  [Serializable]
  public class FilterColumnCrDate : IFilterColumn
  {
    string sFieldName;

    public FilterColumnCrDate(string FieldName)
    {
      sFieldName = FieldName;
    }

    public FilterColumnClauseType ClauseClass
    {
      get { return FilterColumnClauseType.Date; }
    }

    public string ColumnCaption
    {
      get { return Resources.FilterColumnCreatedDate; }
    }

    public Type ColumnType
    {
      get { return typeof(DateTime); }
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
      get { return null; }
    }

    /// <summary>
    /// Accepts the comparison clauses, Between and Today. Every other clause, including the string
    /// clauses such as BeginsWith, returns false.
    /// </summary>
    public bool IsValidClause(FilterClauseType clause)
    {
      switch (clause)
      {
        case FilterClauseType.Between:
        case FilterClauseType.LessOrEqual:
        case FilterClauseType.GreaterOrEqual:
        case FilterClauseType.Equal:
        case FilterClauseType.NotEqual:
        case FilterClauseType.GreaterThen:
        case FilterClauseType.LessThen:
        case FilterClauseType.Today:
          return true;
        default: return false;
      }
    }

    /// <summary>
    /// A null default leaves the filter value unset until the user enters a date.
    /// </summary>
    public object Default
    {
      get { return null; }
    }
  }
}
