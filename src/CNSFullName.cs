/*
 * Holds an object name of up to three parts: schema, an optional context and the name. It renders
 * the name either through QuoteDouble for scripts or as plain text for display. CheckSchema clears
 * the stored schema when it matches a given schema name or node, and ScriptFullName then falls
 * back to the schema passed in by the caller. Split parses a dotted string into schema and name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.Serialization;
using Quest.Compare.General.SysInterfaces;
using Quest.Compare.Schema.Common.PlInterfaces;

namespace Quest.Compare.Schema.Common.Pl
{
    [Serializable]
    [DataContract]
	[TypeConverter(typeof(ExpandableObjectConverter))]
    public class CNSFullName : ICNSFullName, ICloneable, ICNSComparable
    {
        private string m_sSchemaName;
        private string m_sObjectName;
        private string m_sObjectNameContext;

        public CNSFullName()
        {
        }

        public CNSFullName(string sSchemaName, string sObjectName) : this()
        {
            m_sSchemaName = sSchemaName;
            m_sObjectName = sObjectName;
        }

        public CNSFullName(string sSchemaName, string sObjectName, string sObjectNameContext)
            : this()
        {
            m_sSchemaName = sSchemaName;
            m_sObjectName = sObjectName;
            m_sObjectNameContext = sObjectNameContext;
        }

        [DataMember]
		[Description("Object schema name. Nullable.")]
		public string Schema
        {
            get { return m_sSchemaName; }
            set
            {
                // An empty schema is stored as null so that ScriptFullName treats it as absent.
                // The constructors assign directly, so an empty schema given there is kept and,
                // being non-null, is still written out.
                if (value == string.Empty)
                    m_sSchemaName = null;
                else
                    m_sSchemaName = value;
            }
        }

        [DataMember]
        [Description("Object name")]
        public string Name
        {
            get { return m_sObjectName; }
            set { m_sObjectName = value; }
        }

        [DataMember]
        [Description("Object name context")]
        public string NameContext
        {
            get { return m_sObjectNameContext; }
            set { m_sObjectNameContext = value; }
        }

        public string ScriptFullName(QuotingTypeInd indQuoting)
        {
            return ScriptFullName(null, indQuoting);
        }

        public string ScriptFullName(string sSchemaName)
        {
            return ScriptFullName(sSchemaName, QuotingTypeInd.NoQuoting);
        }

        /// <summary>
        /// Parts are emitted in this order: the stored schema, or else the caller's schema when it
        /// is non-empty; then the context if it is non-null; then the name. Each part goes through
        /// QuoteDouble and they are joined by '.'. Example: with no stored schema, context "T",
        /// name "C" and caller schema "S", the result is three quoted parts, S then T then C.
        /// </summary>
        public virtual string ScriptFullName(string sSchemaName, QuotingTypeInd indQuoting)
        {
            string strFullName = string.Empty;
            if (m_sSchemaName != null)
                strFullName += CNSTextHelper.QuoteDouble(m_sSchemaName) + '.';
            else if (!string.IsNullOrEmpty(sSchemaName))
                strFullName += CNSTextHelper.QuoteDouble(sSchemaName) + '.';

            if (m_sObjectNameContext != null)
                strFullName += CNSTextHelper.QuoteDouble(m_sObjectNameContext) + '.';
            strFullName += CNSTextHelper.QuoteDouble(m_sObjectName);
            return strFullName;
        }

        [Obsolete("This method does not take into account mapping. Use CNSPair.AreNamesEqual() or ICNSMapper.AreNamesEqual()")]
        public virtual bool IsEquals(object oTarget, ICNSPLSettings plSettings = null)
        {
            var target = oTarget as CNSFullName;
            if (target == null)
                return false;

            // An ordinal, case-sensitive comparison of all three parts, so null and an empty
            // string count as different.
            if ((m_sSchemaName != target.m_sSchemaName) || (m_sObjectName != target.m_sObjectName)
                || (m_sObjectNameContext != target.m_sObjectNameContext))
                return false;

            return true;
        }

        #region ICloneable Members

        public CNSFullName Clone()
        {
            // Builds a new instance through the three-part constructor, which copies the values
            // exactly as stored.
            return new CNSFullName(Schema, Name, NameContext);
        }

        object ICloneable.Clone()
        {
            return Clone();
        }

        #endregion

        public void SetNull()
        {
            m_sSchemaName = null;
            m_sObjectName = null;
            m_sObjectNameContext = null;
        }

        public override string ToString()
        {
            // Unlike ScriptFullName, this skips empty as well as null parts and trims trailing
            // spaces from the schema and context. Example: schema "dbo  " with name "T" gives
            // "dbo.T".
            string s = string.IsNullOrEmpty(m_sSchemaName) ? string.Empty : m_sSchemaName.TrimEnd() + ".";
            if (!string.IsNullOrEmpty(m_sObjectNameContext))
            {
                s += m_sObjectNameContext.TrimEnd() + ".";
            }
            s += m_sObjectName;
            return s;
        }

        /// <summary>
        /// Clears the name of the schema if the <paramref name="sSchema"/>
        /// is the same as current one.
        /// </summary>
        /// <param name="sSchema">Name of the object schema.</param>
        /// <exception cref="ArgumentNullException"/>
        public void CheckSchema(string sSchema)
        {
            if (sSchema == null)
                throw new ArgumentNullException("sSchema");

            // Only trailing whitespace is ignored, so "dbo " matches "dbo", but a difference in
            // letter case does not match.
            if ((m_sSchemaName != null) && (sSchema.TrimEnd() == m_sSchemaName.TrimEnd()))
                m_sSchemaName = null;
        }

        /// <summary>
        /// Clears the name of the schema if the object schema name
        /// is the same as current one.
        /// </summary>
        /// <param name="iNode">Object with schema name as parent or object</param>
        /// <exception cref="ArgumentNullException"/>
        public void CheckSchema(ICNSNode iNode)
        {
            if (iNode == null)
                throw new ArgumentNullException("iNode");

            // Both checks can run for one node: once for its own name when it is a schema, and
            // once for its parent schema.
            if (iNode.ItemType == SQLObject.Schema)
                CheckSchema(iNode.Name);

            if (iNode.ParentSchema != null)
                CheckSchema(iNode.ParentSchema.Name);
        }

        /// <summary>
        /// Splits the full object name to schema and name.
        /// </summary>
        /// <param name="sFullName">Full name of the object.</param>
        /// <returns>The <see cref="CNSFullName"/> instance.</returns>
        public static CNSFullName Split(string sFullName)
        {
            // Only the first dot splits the string, so "a.b.c" gives schema "a" and name "b.c". A
            // null input throws NullReferenceException here.
            int p = sFullName.IndexOf('.');

            if (p >= 0)
            {
                string sSchema = sFullName.Substring(0, p).Trim();
                string sName = sFullName.Remove(0, p + 1).Trim();
                if ((sSchema.Length > 0) && (sName.Length > 0))
                    return new CNSFullName(sSchema, sName);
            }

            // Reached when there is no dot or when either side is empty after trimming, as in ".x"
            // or "x.". The whole untrimmed string then becomes the name, with a null schema.
            return new CNSFullName(null, sFullName);
        }
    }
}
