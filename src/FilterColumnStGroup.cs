/*
 * Describes a statistics-group filter column. Its value list comes either from an array given to
 * the constructor or, on the first read, from a handler asked for SQLObject.StatisticsGroup. It
 * reports the INCOMPATIBLE clause class and the string value type, has no default, and accepts
 * only equality and the two multi-pattern clauses.
 */
using System;
using System.Drawing;
using Quest.Compare.Schema.Common.PlInterfaces;
using Quest.Compare.Schema.Common.Pl.Properties;


namespace Quest.Compare.Schema.Common.Pl
{
    /// <summary>
    /// Represents statistics group name column.
    /// </summary>
    [Serializable]
    public class FilterColumnStGroup : IFilterColumn
    {
        /// <summary>
        /// Excluded from serialization; after deserialization, ColumnItems keeps working only if
        /// sItems was already filled.
        /// </summary>
        [NonSerialized]
        private GetCollectionListEventHandler m_comboItemsHandler;
        private string sFieldName;
        private string[] sItems;

        /// <summary>
        /// This constructor sets no handler, so comboItems must not be null, or the first
        /// ColumnItems read throws.
        /// </summary>
        public FilterColumnStGroup(string FieldName, string[] comboItems)
        {
            sFieldName = FieldName;
            sItems = comboItems;
        }

        public FilterColumnStGroup(string FieldName, GetCollectionListEventHandler comboItemsHandler)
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
                return Resources.FilterColumnStGroup;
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
                // A null list triggers one handler call, and the cast result is kept. Later reads
                // skip the handler unless it returned null.
                if (sItems == null)
                {
                    sItems = (string[])m_comboItemsHandler.DynamicInvoke(this, SQLObject.StatisticsGroup);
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

    } // public class FilterColumnStGroup : IFilterColumn
} // namespace Quest.Compare.Schema.Common.Pl
