/*
 * Describes a filter column whose values come from a fixed string list passed to the constructor.
 * It reports the INCOMPATIBLE clause class and the string value type, takes its caption from
 * resources, and accepts only equality and the two multi-pattern clauses.
 */
using System;
using System.Drawing;
using Quest.Compare.Schema.Common.PlInterfaces;
using Quest.Compare.Schema.Common.Pl.Properties;
namespace Quest.Compare.Schema.Common.Pl
{
    /// <summary>
    /// Represents SQL object column with predefined items.
    /// </summary>
    [Serializable]
    public class FilterColumnSQLObject : IFilterColumn   
    {
        private string sFieldName;
        /// <summary>
        /// Kept by reference and returned by ColumnItems as the same array, so any change made to
        /// it by the caller or a reader shows through. A null array is kept and returned as null.
        /// </summary>
        private string[] sItems;

        public FilterColumnSQLObject(string FieldName, string[] comboItems)
        {
            sFieldName = FieldName;
            sItems = comboItems;
        }

        public FilterColumnClauseType ClauseClass
        {
            get
            {
                return FilterColumnClauseType.INCOMPATIBLE;
            }
        }

        public string ColumnCaption
        {
            get
            {
                return Resources.FilterColumnSQLObject;
            }
        }

        public Type ColumnType
        {
            get
            {
                return typeof(string);
            }
        }

        public string FieldName
        {
            get
            {
                return sFieldName;
            }
        }

        public Image Image
        {
            get
            {
                return null;
            }
        }

        public string[] ColumnItems
        {
            get
            {
                return sItems;
            }
        }

        /// <summary>
        /// Equal, NotEqual, ExcludePatternsMulti and IncludePatternsMulti return true; any other
        /// clause leaves the switch and reaches the final return false.
        /// </summary>
        public bool IsValidClause(FilterClauseType clause)
        {
            switch (clause)
            {
                case FilterClauseType.Equal:
                case FilterClauseType.NotEqual:
                case FilterClauseType.ExcludePatternsMulti:
                case FilterClauseType.IncludePatternsMulti:
                    return true;
            }
            return false;
        }

        public object Default
        {
            get
            {
                return null;
            }
        }

    } // public class FilterColumnSQLObject : IFilterColumn
} // namespace Quest.Compare.Schema.Common.Pl
