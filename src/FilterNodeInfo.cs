/*
 * Describes one node in a migration filter: its key identifier, an optional dependent object with
 * a dependency kind, and per-node choices for migrating structure, data and statistics. Display
 * text uses the optional static resource lookup GetResString, falling back to enum names, and the
 * optional Names map, which overrides raw identifier names. The statistics choice lives in a
 * single enum field that RunStatistics and MigrateStatistics both read and write, so turning one
 * on turns the other off.
 */
using System;
using System.Collections.Generic;
using Quest.Compare.Schema.Common.PlInterfaces;

namespace Quest.Compare.Schema.Common.Pl
{
    [Serializable]
    public class FilterNodeInfo : INodeMigrationInfo
    {
        private readonly DBInd m_indDB;
        private readonly NodeId m_keyObject;
        private bool? m_bHasData;
        private bool m_bMigrateData;
        private MigrateStatiscticType m_bMigrateStatistics;
        private NodeId m_refObject;
        private ReferencesKindInd m_dependencyKind;

        /// <summary>
        /// Static, so one lookup is shared by every instance. Keys are formed as "SQLObject_" plus
        /// the type name, and when the lookup is null the enum name is used instead.
        /// </summary>
        public static Func<string, string> GetResString { get; set; }

        public Dictionary<NodeId, string> Names { get; set; }
        /// <summary>
        /// The undefined default makes DisplayType show only the object type, with no suffix.
        /// </summary>
        private ActionObjectType t_TableType = ActionObjectType.ActionUndefinedTable;

        public NodeId KeyObject
        {
            get { return m_keyObject; }
        }

        public NodeId RefObject
        {
            get { return m_refObject; }
            set { m_refObject = value; }
        }

        /// <summary>
        /// Produces the English label used only inside the parenthesized suffix of GetDisplayType.
        /// Undefined and unlisted values give an empty string.
        /// </summary>
        private static string GetDisplayTableType(ActionObjectType tableType)
        {
            switch (tableType)
            {
                case ActionObjectType.ActionAlias:
                    return "Alias";
                case ActionObjectType.ActionDetachedTable:
                    return "Detached Table";
                case ActionObjectType.ActionFunction:
                    return "Function";
                case ActionObjectType.ActionGlobalTemporaryTable:
                    return "Global Temporary Table";
                case ActionObjectType.ActionHierarchyTable:
                    return "Hierarchy Table";
                case ActionObjectType.ActionMQT:
                    return "MQT";
                case ActionObjectType.ActionNickname:
                    return "Nickname";
                case ActionObjectType.ActionNotATable:
                    return "Not a table";
                case ActionObjectType.ActionProcedure:
                    return "Procedure";
                case ActionObjectType.ActionRegularTable:
                    return "Base Table";
                case ActionObjectType.ActionTypedTable:
                    return "Typed Table";
                case ActionObjectType.ActionTypedView:
                    return "Typed View";
                case ActionObjectType.ActionUndefinedTable:
                    return "";
                case ActionObjectType.ActionUntypedView:
                    return "View Untyped";
                case ActionObjectType.ActionAuxiliaryTable:
                    return "Auxiliary Table";
                case ActionObjectType.ActionCloneTable:
                    return "Clone Table";
                case ActionObjectType.ActionXMLImplicitTable:
                    return "Implicit table created for XML columns";
                default:
                    return "";
            }
        }

        public string Schema
        {
            // Uses the parent's text form as the schema, and returns null when the key has no
            // parent.
            get { return KeyObject.Parent == null ? null : KeyObject.Parent.ToString(); }
        }

        public string Name
        {
            get
            {
                // A Names entry wins outright over the identifier's own name.
                if (Names != null && Names.ContainsKey(m_keyObject))
                {
                    return Names[m_keyObject];
                }
                // A version is appended in parentheses, so name "P" with version "2" shows as "P
                // (2)".
                return string.IsNullOrEmpty(m_keyObject.Version)
                           ? m_keyObject.Name
                           : m_keyObject.Name + " (" + m_keyObject.Version + ")";
            }
        }

        public SQLObject Type
        {
            get { return KeyObject.Type; }
        }

        public string DisplayType
        {
            get
            {
                string s;
                GetDisplayType(Type, TableType, out s);
                return s;
            }
        }

        public static bool GetDisplayType(SQLObject objectType, ActionObjectType tableType, out string displayType)
        {
            string strObjectType = GetResString == null
                                       ? objectType.ToString()
                                       : GetResString("SQLObject_" + objectType);
            // The listed table types show the bare object type and return false. Any other type
            // adds a suffix and returns true. Example: with no lookup, a Table of type MQT shows
            // "Table (MQT)".
            switch (tableType)
            {
                case ActionObjectType.ActionAlias:
                case ActionObjectType.ActionUntypedView:
                case ActionObjectType.ActionNickname:
                case ActionObjectType.ActionRegularTable:
                case ActionObjectType.ActionNotATable:
                case ActionObjectType.ActionUndefinedTable:
                case ActionObjectType.ActionFunction:
                case ActionObjectType.ActionProcedure:
                    displayType = strObjectType;
                    return false;
                default:
                    displayType = string.Format("{0} ({1})", strObjectType, GetDisplayTableType(tableType));
                    return true;
            }
        }

        public ActionObjectType TableType
        {
            get { return t_TableType; }
            set { t_TableType = value; }
        }

        /// <summary>
        /// Structure migration is on by default, while data migration starts off.
        /// </summary>
        private bool m_bMigrateStructure = true;

        public bool MigrateStructure
        {
            get { return m_bMigrateStructure; }
            set { m_bMigrateStructure = value; }
        }

        public bool HasData
        {
            get
            {
                // Until a value is set explicitly, only tables are treated as having data.
                return m_bHasData.HasValue ? m_bHasData.Value : Type == SQLObject.Table;
            }
            set { m_bHasData = value; }
        }

        public bool MigrateData
        {
            get { return m_bMigrateData; }
            set { m_bMigrateData = value; }
        }

        public bool HasStatistics
        {
            get
            {
                // Tables, indexes and materialized views always qualify. User statistics and
                // statistics objects qualify only when the database is DBInd_ASE. The current
                // Statistics choice plays no part.
                if ((KeyObject.Type == SQLObject.Table) || (KeyObject.Type == SQLObject.Index) ||
                    (KeyObject.Type == SQLObject.MaterializedView))
                {
                    return true;
                }
                if (m_indDB == DBInd.DBInd_ASE)
                {
                    if ((KeyObject.Type == SQLObject.UserStatistics) || (KeyObject.Type == SQLObject.Statistics))
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        public MigrateStatiscticType Statistics
        {
            get { return m_bMigrateStatistics; }
            set { m_bMigrateStatistics = value; }
        }

        public bool RunStatistics
        {
            get { return m_bMigrateStatistics == MigrateStatiscticType.RepeatStatistics; }
            set
            {
                // Setting this to false clears the field only when it currently holds
                // RepeatStatistics. Example: with Statistics set to Migrate, assigning false here
                // leaves Migrate in place.
                if (value)
                    m_bMigrateStatistics = MigrateStatiscticType.RepeatStatistics;
                else
                    if (m_bMigrateStatistics == MigrateStatiscticType.RepeatStatistics)
                        m_bMigrateStatistics = MigrateStatiscticType.Nothing;
            }
        }

        public bool MigrateStatistics
        {
            get { return m_bMigrateStatistics == MigrateStatiscticType.Migrate; }
            set
            {
                // Mirrors RunStatistics: false resets the field to Nothing only when it currently
                // holds Migrate.
                if (value)
                    m_bMigrateStatistics = MigrateStatiscticType.Migrate;
                else
                    if (m_bMigrateStatistics == MigrateStatiscticType.Migrate)
                        m_bMigrateStatistics = MigrateStatiscticType.Nothing;
            }
        }

        public string DependentObjectDisplayName
        {
            get
            {
                if (m_refObject == null)
                    return "";


                string strName;
                // Without a Names entry the identifier's own text form is used. With an entry, the
                // mapped name is prefixed by the parent when there is one, giving for example
                // "Table: S.T".
                if (Names == null || !Names.ContainsKey(m_refObject))
                    strName = m_refObject.ToString();
                else
                {
                    if (m_refObject.Parent == null)
                        strName = Names[m_refObject];
                    else
                        strName = m_refObject.Parent + "." + Names[m_refObject];
                }
                string strObjectType = GetResString == null
                                           ? m_refObject.Type.ToString()
                                           : GetResString("SQLObject_" + m_refObject.Type);

                return strObjectType + ": " + strName;
            }
        }

        public SQLObject DependentObjectType
        {
            get { return m_refObject == null ? SQLObject.None : m_refObject.Type; }
        }

        public ReferencesKindInd DependencyKind
        {
            get { return m_dependencyKind; }
            set { m_dependencyKind = value; }
        }

        /// <summary>
        /// The database indicator is used only by HasStatistics.
        /// </summary>
        public FilterNodeInfo(DBInd indDb, NodeId key)
        {
            m_indDB = indDb;
            m_keyObject = key;
        }

        public override string ToString()
        {
            if (m_keyObject != null) 
                return m_keyObject.ToString();

            return base.ToString();
        }
    }
}
