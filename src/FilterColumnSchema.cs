/*
 * Describes a schema-name filter column whose value list either comes as an array together with a
 * default name, or is fetched from a handler. It reports the INCOMPATIBLE clause class and the
 * string value type, takes its caption from resources, and accepts equality, containment, prefix
 * and both pattern forms. ColumnItems joins the two constructors: it returns the stored array, or
 * on a read that finds it null it asks the handler for the schema list and keeps the answer.
 */
using System;
using System.Drawing;
using Quest.Compare.Schema.Common.PlInterfaces;
using Quest.Compare.Schema.Common.Pl.Properties;

namespace Quest.Compare.Schema.Common.Pl
{
    /// <summary>
    /// Represents schema name.
    /// </summary>
    [Serializable]
    public class FilterColumnSchema : IFilterColumn  
    {
        /// <summary>
        /// Not serialized, so a deserialized instance has no handler and needs sItems to be filled
        /// already.
        /// </summary>
        [NonSerialized]
        private GetCollectionListEventHandler m_comboItemsHandler;
        private string sDefaultName;
        private string sFieldName;
        private string[] sItems;

        public FilterColumnSchema(string FieldName, string[] comboItems, string defName)
        {
            sFieldName = FieldName;
            sItems = comboItems;
            sDefaultName = defName;
        }

        /// <summary>
        /// Leaves sItems and sDefaultName null, so the list is fetched on the first ColumnItems
        /// read and Default returns null.
        /// </summary>
        public FilterColumnSchema(string FieldName, GetCollectionListEventHandler comboItemsHandler)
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
                return Resources.FilterColumnSchemaName;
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
                // The handler gets this column and SQLObject.Schema, and its result must be a
                // string array or the cast throws. A null result means the next read calls it
                // again. With neither a list nor a handler, the read throws
                // NullReferenceException.
                if (sItems == null)
                {
                    sItems = (string[])m_comboItemsHandler.DynamicInvoke(this, SQLObject.Schema);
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
                case FilterClauseType.IncludePatternsMulti:
                case FilterClauseType.ExcludePatternsMulti:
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

    } // public class FilterColumnSchema : IFilterColumn
} // namespace Quest.Compare.Schema.Common.Pl
