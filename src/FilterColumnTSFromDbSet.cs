/*
 * Describes a filter column for tablespace names within a database set. Its value list comes from
 * an array or is fetched from a handler, and Default returns a stored default name. It reports the
 * INCOMPATIBLE clause class and the string value type, takes its caption from resources, and
 * accepts equality, containment, prefix and both pattern forms. The handler is asked with
 * SQLObject.DBSet, and its answer is what ColumnItems caches.
 */
using System;
using System.Drawing;
using Quest.Compare.Schema.Common.PlInterfaces;
using Quest.Compare.Schema.Common.Pl.Properties;

namespace Quest.Compare.Schema.Common.Pl
{
    /// <summary>
    /// Represents tablespace name within DB set.
    /// </summary>
    [Serializable]
    public class FilterColumnTSFromDbSet : IFilterColumn    
    {
        /// <summary>
        /// Not serialized; a deserialized column whose sItems is still null cannot fetch its list.
        /// </summary>
        [NonSerialized]
        private GetCollectionListEventHandler m_comboItemsHandler;
        private string sDefaultName;
        private string sFieldName;
        private string[] sItems;

        public FilterColumnTSFromDbSet(string FieldName, string[] comboItems, string defName)
        {
            sFieldName = FieldName;
            sItems = comboItems;
            sDefaultName = defName;
        }

        /// <summary>
        /// Sets sDefaultName to string.Empty, so Default gives an empty string here, whereas the
        /// FilterColumnSchema handler constructor leaves it null.
        /// </summary>
        public FilterColumnTSFromDbSet(string FieldName, GetCollectionListEventHandler comboItemsHandler)
        {
            sFieldName = FieldName;
            m_comboItemsHandler = comboItemsHandler;
            sDefaultName = string.Empty;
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
                return Resources.FilterColumnTSFromDbSet;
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
                // Fetched once when sItems is null. DynamicInvoke passes this column and
                // SQLObject.DBSet, and the string[] cast throws InvalidCastException on any other
                // result type.
                if (sItems == null)
                {
                    sItems = (string[])m_comboItemsHandler.DynamicInvoke(this, SQLObject.DBSet);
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
                case FilterClauseType.Contain:
                case FilterClauseType.NotContain:
                case FilterClauseType.NotStartWith: 
                case FilterClauseType.StartWith:
                case FilterClauseType.ExcludePatterns:
                case FilterClauseType.IncludePatterns:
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
                return sDefaultName;
            }
        }

    } // public class FilterColumnTSFromDbSet : IFilterColumn
} // namespace Quest.Compare.Schema.Common.Pl
