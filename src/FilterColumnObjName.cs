/*
 * Describes a free-text filter column for an object name. It reports the VALUE clause class and
 * the string value type, takes its caption from resources and its field name from the constructor,
 * and offers no item list, image or default. IsValidClause accepts ten text clauses: equality,
 * containment, prefix and both pattern forms.
 */
using System;
using System.Drawing;
using Quest.Compare.Schema.Common.PlInterfaces;
using Quest.Compare.Schema.Common.Pl.Properties;


namespace Quest.Compare.Schema.Common.Pl
{
    /// <summary>
    /// Represents object name without schema.
    /// </summary>
    [Serializable]
    public class FilterColumnObjName : IFilterColumn   
    {
        /// <summary>
        /// Stored as given by the constructor; FieldName returns it unchanged, null included.
        /// </summary>
        private string sFieldName;

        public FilterColumnObjName(string FieldName)
        {
            sFieldName = FieldName;
        }

        public FilterColumnClauseType ClauseClass
        {
            get
            {
                return FilterColumnClauseType.VALUE;
            }
        }

        public string ColumnCaption
        {
            get
            {
                return Resources.FilterColumnObjectName;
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

        /// <summary>
        /// Returns null, unlike the columns in this namespace that are built with a list or a
        /// handler.
        /// </summary>
        public string[] ColumnItems
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// The default label comes first, but label order has no effect here. The ten listed
        /// clauses fall through to true, and any value not listed returns false.
        /// </summary>
        public bool IsValidClause(FilterClauseType clause)
        {
            switch (clause)
            {
                default:
                    return false;
                case FilterClauseType.Contain:
                case FilterClauseType.NotContain:
                case FilterClauseType.Equal:
                case FilterClauseType.ExcludePatterns:
                case FilterClauseType.IncludePatterns:
                case FilterClauseType.NotEqual:
                case FilterClauseType.NotStartWith:
                case FilterClauseType.StartWith:
                case FilterClauseType.ExcludePatternsMulti:
                case FilterClauseType.IncludePatternsMulti:
                    return true;
            }
        }

        public object Default
        {
            get
            {
                return null;
            }
        }

    } // public class FilterColumnObjName : IFilterColumn
} // namespace Quest.Compare.Schema.Common.Pl
