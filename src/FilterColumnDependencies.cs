/*
 * Describes a boolean filter column. It reports the BOOLEAN clause class and the bool value type,
 * takes its caption from resources and its field name from the constructor, and accepts only the
 * Equal clause. It keeps no other state, so Image, ColumnItems and Default are always null.
 */
using System;
using System.Drawing;
using Quest.Compare.Schema.Common.PlInterfaces;
using Quest.Compare.Schema.Common.Pl.Properties;

namespace Quest.Compare.Schema.Common.Pl
{
    /// <summary>
    /// Represents general dependency filter column.
    /// </summary>
    [Serializable]
    public class FilterColumnDependencies : IFilterColumn   
    {
        /// <summary>
        /// Set once by the constructor and never changed; FieldName returns it as given, null
        /// included.
        /// </summary>
        private string sFieldName;

        public FilterColumnDependencies(string FieldName)
        {
            sFieldName = FieldName;
        }

        public FilterColumnClauseType ClauseClass
        {
            get
            {
                return FilterColumnClauseType.BOOLEAN;
            }
        }

        public string ColumnCaption
        {
            get
            {
                return Resources.FilterColumnIncludeDependencies;
            }
        }

        public Type ColumnType
        {
            get
            {
                return typeof(bool);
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
                return null;
            }
        }

        /// <summary>
        /// Every clause other than Equal returns false, NotEqual included.
        /// </summary>
        public bool IsValidClause(FilterClauseType clause)
        {
            if (clause == FilterClauseType.Equal)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// No default value is kept, so null comes back on every read.
        /// </summary>
        public object Default
        {
            get
            {
                return null;
            }
        }

    } // public class FilterColumnDependencies : IFilterColumn
} // namespace Quest.Compare.Schema.Common.Pl
