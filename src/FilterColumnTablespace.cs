/*
 * Describes a tablespace-name filter column whose value list comes from an array or, on the first
 * ColumnItems read, from a handler asked with SQLObject.Tablespace. It reports the INCOMPATIBLE
 * clause class and the string value type, and it has no default. It accepts equality and the
 * single and multi pattern clauses, but not containment or prefix.
 */
using System;
using System.Drawing;
using Quest.Compare.Schema.Common.PlInterfaces;
using Quest.Compare.Schema.Common.Pl.Properties;


namespace Quest.Compare.Schema.Common.Pl
{
    /// <summary>
    /// Represents tablespace name column.
    /// </summary>
    [Serializable]
    public class FilterColumnTablespace : IFilterColumn   
    {
        /// <summary>
        /// Marked NonSerialized, so it is null after deserialization, and ColumnItems then depends
        /// on sItems alone.
        /// </summary>
        [NonSerialized]
        private GetCollectionListEventHandler m_comboItemsHandler;
        private string sFieldName;
        private string[] sItems;

        public FilterColumnTablespace(string FieldName, string[] comboItems)
        {
            sFieldName = FieldName;
            sItems = comboItems;
        }

        /// <summary>
        /// Leaves sItems null, so the first ColumnItems read calls comboItemsHandler; a null
        /// handler makes that read throw NullReferenceException.
        /// </summary>
        public FilterColumnTablespace(string FieldName, GetCollectionListEventHandler comboItemsHandler)
        {
            sFieldName = FieldName;
            m_comboItemsHandler = comboItemsHandler;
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
                return Resources.FilterColumnTablespace;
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
                // The cast result is cached only when it is not null, so a handler that returns
                // null is called again on every read.
                if (sItems == null)
                {
                    sItems = (string[])m_comboItemsHandler.DynamicInvoke(this, SQLObject.Tablespace);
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
                case FilterClauseType.IncludePatterns:
                case FilterClauseType.ExcludePatterns:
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

    } // public class FilterColumnTablespace : IFilterColumn
} // namespace Quest.Compare.Schema.Common.Pl
