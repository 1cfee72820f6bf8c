/*
 * Describes a filter column for an object's full name. It has the VALUE clause class, the string
 * value type, a caption from resources and a field name from the constructor, with a null image,
 * item list and default. Unlike FilterColumnObjName, it accepts only Equal and NotEqual.
 */
using System;
using System.Drawing;
using Quest.Compare.Schema.Common.PlInterfaces;
using Quest.Compare.Schema.Common.Pl.Properties;
namespace Quest.Compare.Schema.Common.Pl
{
    /// <summary>
    /// Represents full object name like this schema.name.
    /// </summary>
    [Serializable]
    public class FilterColumnObjectFullName : IFilterColumn   
    {
        /// <summary>
        /// Set once by the constructor; FieldName returns it exactly as given.
        /// </summary>
        private string sFieldName;

        public FilterColumnObjectFullName(string FieldName)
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
                return Resources.FilterColumnObject;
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
                return null;
            }
        }

        /// <summary>
        /// Only Equal and NotEqual give true. Containment, prefix and every pattern clause fall to
        /// the default branch and give false.
        /// </summary>
        public bool IsValidClause(FilterClauseType clause)
        {
            switch (clause)
            {
                default:
                    return false;
                case FilterClauseType.Equal:
                case FilterClauseType.NotEqual:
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

    } // public class FilterColumnObjectFullName : IFilterColumn
} // namespace Quest.Compare.Schema.Common.Pl
