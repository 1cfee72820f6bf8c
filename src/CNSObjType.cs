/*
 * Base for object type descriptors that supply a type code, database kind and node types, with
 * display names read from resource strings keyed by TypeCode and ordering by type code, then
 * database kind.
 */
using System;

using Quest.Compare.Schema.Common.PlInterfaces;

namespace Quest.Compare.Schema.Common.Pl
{
    [Serializable]
    public abstract class CNSObjType : ICNSObjType, IComparable
    {
        /// <summary>
        /// Resource key is the prefix followed by the TypeCode value's string form.
        /// </summary>
        public virtual string CollectionName => CommonPLHelper.ResHelper.GetResString("SQLObject_coll_" + TypeCode);

        public virtual string Name => CommonPLHelper.ResHelper.GetResString("SQLObject_" + TypeCode);

        public abstract SQLObject TypeCode { get; }

        public abstract Type SingleNodeType { get; }

        public abstract Type PairNodeType { get; }

        public abstract DBInd DBType { get; }

        #region IComparable Members

        /// <summary>
        /// Orders by TypeCode first, then DBType; anything that is not an ICNSObjType (including
        /// null) sorts after this instance by returning a positive value.
        /// </summary>
        public virtual int CompareTo(object obj)
        {
            ICNSObjType iType = obj as ICNSObjType;
            if (iType == null)
            {
                return 666;
            }

            int retValue = TypeCode.CompareTo(iType.TypeCode);
            if (retValue != 0)
            {
                return retValue;
            }

            retValue = DBType.CompareTo(iType.DBType);
            if (retValue != 0)
            {
                return retValue;
            }

            return 0;
        }

        #endregion
    }
}
