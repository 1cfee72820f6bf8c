/*
 * Keeps source-to-target mappings of database object identifiers, split into one ownerless scope
 * and optional per-owner scopes, each holding one MapTable per object type. A MapTable stores
 * exact identifier pairs plus regex pattern/replacement pairs for names. Lookups go through
 * GetMapped: exact entry first, then regex, then rebuilding a composite identifier from separately
 * mapped parent and child parts, and finally falling back from an owner scope to the ownerless
 * one. The comparison helpers and GetCurrentMapping build on that shared state, while Clear
 * empties both scopes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.RegularExpressions;

using Quest.Compare.Schema.Common.PlInterfaces;


namespace Quest.Compare.Schema.Common.Pl
{
    [Serializable]
    public abstract class CNSMapper : ICNSMapper
    {
        #region Private data

        /// <summary>
        /// Ownerless scope used when no owner is given; several queries (GetMapperType, TypeMapped,
        /// GetAllDistinctMappings, GetDistinctMapped) read only this scope.
        /// </summary>
        protected readonly Dictionary<SQLObject, MapTable> m_dictMappngsByTypeDistinct = new Dictionary<SQLObject, MapTable>();

        /// <summary>
        /// Per-owner scopes; left null until first touched through DictMappngsByTypeDistinctOwner,
        /// which creates it on demand, so read that property rather than the field unless a null
        /// check follows.
        /// </summary>
        protected Dictionary<NodeId, Dictionary<SQLObject, MapTable>> m_dictMappngsByTypeDistinctOwner;
        private bool are_target_equal;
        private bool mappingIsDisabled;

        #endregion


        #region Public methods

        public abstract bool AreTextsEqual(string sTextSource, string sTextTarget, bool bIgnoreTexstsCASE, bool bIgnoreWhiteSpaces, DBInd indDB);

        public abstract string MapSchemasInText(string sText);

        protected Dictionary<NodeId, Dictionary<SQLObject, MapTable>> DictMappngsByTypeDistinctOwner => m_dictMappngsByTypeDistinctOwner ?? (m_dictMappngsByTypeDistinctOwner = new Dictionary<NodeId, Dictionary<SQLObject, MapTable>>());

        /// <summary>
        /// The table is chosen by the source's Type, so a source and target of different types
        /// still land under the source's type. A repeated source in the same owner and type makes
        /// Dictionary.Add throw ArgumentException.
        /// </summary>
        public void Add(NodeId sourceId, NodeId targetId, NodeId ownerId = null, MappingItemTypeInd indMappingItemType = MappingItemTypeInd.CNS_RS_MAPPED)
        {
            SQLObject indType = sourceId.Type;

            Dictionary<SQLObject, MapTable> dict = GetDict(ownerId, create: true);

            if (!dict.TryGetValue(indType, out MapTable mt))
            {
                dict.Add(indType, mt = new MapTable());
            }
            mt.Add(sourceId, targetId, indMappingItemType);
        }

        /// <summary>
        /// Returns null only when an owner is given, has no scope yet and create is false; callers
        /// such as GetMapped treat that null as "fall back to the ownerless scope".
        /// </summary>
        private Dictionary<SQLObject, MapTable> GetDict(NodeId ownerId, bool create = false)
        {
            if (ownerId == null)
            {
                return m_dictMappngsByTypeDistinct;
            }

            Dictionary<SQLObject, MapTable> dict;
            if (DictMappngsByTypeDistinctOwner.TryGetValue(ownerId, out dict))
            {
                return dict;
            }
            if (create)
            {
                DictMappngsByTypeDistinctOwner.Add(ownerId, dict = new Dictionary<SQLObject, MapTable>());
            }
            return dict;
        }

        /// <summary>
        /// Stores a regex pattern and replacement for names of the given type; a pattern already
        /// present for that owner and type makes Dictionary.Add throw.
        /// </summary>
        public void AddRegular(string source, string target, SQLObject type, NodeId ownerId = null)
        {
            Dictionary<SQLObject, MapTable> dict = GetDict(ownerId, create: true);

            if (!dict.TryGetValue(type, out MapTable mt))
            {
                dict.Add(type, mt = new MapTable());
            }
            mt.AddRegular(source, target);
        }

        /// <summary>
        /// Compares against the mapped value only, so an unmapped source yields null and matches
        /// nothing unless targetId is also null.
        /// </summary>
        public bool AreMapped(NodeId sourceId, NodeId targetId, NodeId ownerId = null)
        {
            NodeId mapped = GetMapped(sourceId, ownerId);
            return mapped == targetId;
        }

        public bool AreMappedOrEqual(NodeId sourceId, NodeId targetId, NodeId ownerId = null)
        {
            NodeId mappedOrEqual = GetMappedOrEqual(sourceId, ownerId);
            return mappedOrEqual == targetId;
        }

        /// <summary>
        /// A mapping that points back to the source itself does not count, so identity entries
        /// report false here.
        /// </summary>
        public bool HasMapping(NodeId sourceId, NodeId ownerId = null)
        {
            NodeId mapped = this.GetMapped(sourceId, ownerId);
            return mapped != null && mapped != sourceId;
        }

        /// <summary>
        /// Ignores MappingIsDisabled. Resolution order: the type's exact and regex entries, then
        /// the composite rule below, then, when an owner was given and nothing matched, the same
        /// lookup with no owner.
        /// </summary>
        public NodeId GetMapped(NodeId sourceId, NodeId ownerId = null)
        {

            Dictionary<SQLObject, MapTable> dict = GetDict(ownerId);
            if (dict != null)
            {
                SQLObject typeCode = sourceId.Type;

                NodeId result;
                if (dict.TryGetValue(typeCode, out MapTable mt))
                {
                    result = mt.GetMapped(sourceId);
                    if (result != null)
                    {
                        return result;
                    }
                }

                // Composite ids are resolved part by part: with parent schema A mapped to B and
                // child T unmapped, the result is NodeId.Create(B, T). If neither part maps,
                // nothing is built here and the search continues to the ownerless fallback.
                NodeId parent = sourceId.Parent;
                if (parent != null)
                {
                    NodeId mappedParent = GetMapped(parent, ownerId);
                    NodeId child = sourceId.Current;
                    NodeId mappedChild = GetMapped(child, ownerId);
                    bool parentIsMapped = (mappedParent != null && mappedParent != parent);
                    bool childIsMapped = (mappedChild != null && mappedChild != child);
                    if (parentIsMapped || childIsMapped)
                    {
                        return NodeId.Create(parentIsMapped ? mappedParent : parent,
                            childIsMapped ? mappedChild : child);
                    }
                }
            }
            // The recursive call has no owner, so this fallback happens at most once per lookup.
            return ownerId != null ? GetMapped(sourceId) : null;
        }

        /// <summary>
        /// Reports the kind stored for an exact ownerless entry; regex matches and owner scopes are
        /// not consulted, so they yield CNS_RS_NOTMAPPED.
        /// </summary>
        public MappingItemTypeInd GetMapperType(NodeId iSourceID)
        {
            SQLObject typeCode = iSourceID.Type;

            if (!m_dictMappngsByTypeDistinct.ContainsKey(typeCode))
            {
                return MappingItemTypeInd.CNS_RS_NOTMAPPED;
            }

            return m_dictMappngsByTypeDistinct[typeCode].GetMapperType(iSourceID);
        }

        /// <summary>
        /// Only GetMappedOrEqual and callers built on it, such as AreMappedOrEqual, honour this
        /// flag.
        /// </summary>
        public bool MappingIsDisabled
        {
            get { return mappingIsDisabled; }
            set { mappingIsDisabled = value; }
        }

        /// <summary>
        /// A null source gives null; otherwise the result is never null, because an unmapped source
        /// maps to itself.
        /// </summary>
        public NodeId GetMappedOrEqual(NodeId sourceId, NodeId ownerId = null)
        {
            if (sourceId == null)
            {
                return null;
            }

            if (this.MappingIsDisabled)
            {
                return sourceId;
            }
            else
            {
                return this.GetMapped(sourceId, ownerId) ?? sourceId;
            }
        }

        /// <summary>
        /// Drops every exact and regex mapping in both scopes; the owner dictionary itself is kept
        /// for reuse.
        /// </summary>
        public void Clear()
        {
            if (m_dictMappngsByTypeDistinct != null)
            {
                m_dictMappngsByTypeDistinct.Clear();

            }

            if (m_dictMappngsByTypeDistinctOwner != null)
            {
                m_dictMappngsByTypeDistinctOwner.Clear();
            }
        }

        /// <summary>
        /// True once any exact or regex entry of this type was added without an owner, even if none
        /// remain reachable.
        /// </summary>
        public bool TypeMapped(SQLObject indType)
        {
            return m_dictMappngsByTypeDistinct.ContainsKey(indType);
        }

        /// <summary>
        /// Flattens the state in a fixed order: owner-scoped exact entries, ownerless exact
        /// entries, owner-scoped regex entries, then ownerless regex entries. Regex rows turn the
        /// pattern and replacement into identifiers via NodeId.Create with the table's type and
        /// carry CNS_RS_MAPPED_REGEX. Reading DictMappngsByTypeDistinctOwner here creates the owner
        /// dictionary if it is still null.
        /// </summary>
        public IList<ICNSMapperItem> GetCurrentMapping()
        {
            return DictMappngsByTypeDistinctOwner.SelectMany(
                                                          o => o.Value.SelectMany(
                                                                   t => t.Value.MapList()
                                                                         .Select(v => new MapperItem(
                                                                                  v.Key,
                                                                                  v.Value.Item,
                                                                                  v.Value.MappingItemType,
                                                                                  o.Key))))
                                              .Concat(m_dictMappngsByTypeDistinct.SelectMany(t => t.Value.MapList()
                                                                          .Select(v => new MapperItem(
                                                                                           v.Key,
                                                                                           v.Value.Item,
                                                                                           v.Value.MappingItemType))))
                                              .Concat(
                                                  DictMappngsByTypeDistinctOwner
                                                      .SelectMany(
                                                          o => o.Value.SelectMany(
                                                              t => t.Value
                                                                    .DictMappingRegex
                                                                    .Select(
                                                                        p =>
                                                                            new MapperItem(
                                                                                NodeId.Create(
                                                                                    p.Key,
                                                                                    t.Key),
                                                                                NodeId.Create(
                                                                                    p.Value,
                                                                                    t.Key),
                                                                                MappingItemTypeInd
                                                                                    .CNS_RS_MAPPED_REGEX,
                                                                                o.Key)))))
                                              .Concat(
                                                  m_dictMappngsByTypeDistinct.SelectMany(t => t.Value.DictMappingRegex
                                                                                                .Select(v => new MapperItem(
                                                                                                    NodeId.Create(
                                                                                                        v.Key,
                                                                                                        t.Key),
                                                                                                    NodeId.Create(
                                                                                                        v.Value,
                                                                                                        t.Key),
                                                                                                    MappingItemTypeInd
                                                                                                        .CNS_RS_MAPPED_REGEX))))
                                              .Cast<ICNSMapperItem>()
                                              .ToList();
        }

        /// <summary>
        /// Name and NameContext must match exactly and both schemas must be null or both set. A
        /// source schema is mapped through the ownerless scope only; for example, with schema A
        /// mapped to B, source A.T equals target B.T but not A.T.
        /// </summary>
        public bool AreNamesEqual(ICNSFullName iNameSource, ICNSFullName iNameTarget)
        {
            if (
                iNameSource.Name == iNameTarget.Name &&
                iNameSource.NameContext == iNameTarget.NameContext)
            {
                if (iNameSource.Schema == null)
                {
                    return iNameTarget.Schema == null;
                }
                else if (iNameTarget.Schema != null)
                {
                    NodeId sourceSchemaId = NodeId.Create(iNameSource.Schema, SQLObject.Schema);

                    if (this.HasMapping(sourceSchemaId))
                    {
                        return this.GetMapped(sourceSchemaId).Name == iNameTarget.Schema;
                    }
                    else
                    {
                        return iNameSource.Schema == iNameTarget.Schema;
                    }
                }
            }

            return false;
        }

        public bool IsTargetEqual { get { return are_target_equal; } set { are_target_equal = value; } }

        /// <summary>
        /// Returns the targets of every ownerless exact entry of the source's type, not only the
        /// entry keyed by iIDSource; an unknown type gives an empty list.
        /// </summary>
        public IList<NodeId> GetAllDistinctMappings(NodeId iIDSource)
        {
            if (m_dictMappngsByTypeDistinct != null && m_dictMappngsByTypeDistinct.ContainsKey(iIDSource.Type))
            {
                List<NodeId> lstIDs = new List<NodeId>();

                foreach (var wrapper in m_dictMappngsByTypeDistinct[iIDSource.Type].MapList().Values)
                {
                    lstIDs.Add(wrapper.Item);
                }

                return lstIDs;
            }

            return new List<NodeId>(0);
        }

        /// <summary>
        /// Returns the exact ownerless target only when its stored kind equals indMappingType;
        /// regex entries are never returned here.
        /// </summary>
        public NodeId GetDistinctMapped(NodeId iIDSource, MappingItemTypeInd indMappingType)
        {

            if (m_dictMappngsByTypeDistinct.ContainsKey(iIDSource.Type))
            {
                var dictMappings = m_dictMappngsByTypeDistinct[iIDSource.Type].MapList();
                if (dictMappings.ContainsKey(iIDSource))
                {
                    var mapping = dictMappings[iIDSource];
                    if (mapping.MappingItemType == indMappingType)
                    {
                        return mapping.Item;
                    }
                }
            }

            return null;
        }

        #endregion


        #region Nested types: TypeWrapper, MapTable

        /// <summary>
        /// Pairs a mapped target with the kind of mapping that produced it.
        /// </summary>
        [Serializable]
        protected class TypeWrapper
        {
            private readonly NodeId m_Item;
            private readonly MappingItemTypeInd m_MappingItemType;

            public TypeWrapper(NodeId iItem, MappingItemTypeInd indMappingItemType)
            {
                m_Item = iItem;
                m_MappingItemType = indMappingItemType;
            }

            public MappingItemTypeInd MappingItemType => m_MappingItemType;

            public NodeId Item => m_Item;
        }

        /// <summary>
        /// Mappings for a single object type: exact pairs keyed by source identifier and name-level
        /// regex rules.
        /// </summary>
        [Serializable]
        protected class MapTable
        {
            private readonly Dictionary<NodeId, TypeWrapper> m_dictMappingForward = new Dictionary<NodeId, TypeWrapper>();
            /// <summary>
            /// Not readonly and read through DictMappingRegex, which recreates the dictionary
            /// whenever the field is null.
            /// </summary>
            private Dictionary<string, string> m_dictMappingRegex = new Dictionary<string, string>();
            public Dictionary<string, string> DictMappingRegex => m_dictMappingRegex ?? (m_dictMappingRegex = new Dictionary<string, string>());

            /// <summary>
            /// Returns the live dictionary, so callers that change it change this table.
            /// </summary>
            public Dictionary<NodeId, TypeWrapper> MapList()
            {
                return m_dictMappingForward;
            }

            public void Add(NodeId sourceId, NodeId targetId, MappingItemTypeInd indMappingItemType)
            {
                m_dictMappingForward.Add(sourceId, new TypeWrapper(targetId, indMappingItemType));
            }

            public void AddRegular(string pattern, string replacement)
            {
                DictMappingRegex.Add(pattern, replacement);
            }

            /// <summary>
            /// An exact entry wins. Regex rules apply only to identifiers with no parent: the first
            /// rule, in dictionary enumeration order, whose pattern matches Name is used, and
            /// Regex.Replace rewrites every match while Type and Version are kept; with pattern
            /// ^dev_ and replacement prod_, dev_sales becomes prod_sales. No matching rule gives
            /// null.
            /// </summary>
            public NodeId GetMapped(NodeId sourceId)
            {
                if (m_dictMappingForward.TryGetValue(sourceId, out TypeWrapper result))
                {
                    return result.Item;
                }
                else if (sourceId.Parent == null)
                {
                    return this.DictMappingRegex.Where(p => Regex.IsMatch(sourceId.Name, p.Key))
                        .Select(p => NodeId.Create(sourceId.Parent, NodeId.Create(Regex.Replace(sourceId.Name, p.Key, p.Value), sourceId.Type, sourceId.Version)))
                        .FirstOrDefault();
                }

                return null;
            }

            /// <summary>
            /// Looks only at exact entries, so regex-mapped names report CNS_RS_NOTMAPPED.
            /// </summary>
            public MappingItemTypeInd GetMapperType(NodeId iSourceID)
            {
                Dictionary<NodeId, TypeWrapper> dictMappings = MapList();

                if (dictMappings.ContainsKey(iSourceID))
                {
                    return dictMappings[iSourceID].MappingItemType;
                }

                return MappingItemTypeInd.CNS_RS_NOTMAPPED;
            }
        }

        [DebuggerDisplay("Map: {m_iSourceID}<->{m_iTargetID}, Type: m_MappingItemType")]
        private struct MapperItem : ICNSMapperItem
        {
            private readonly NodeId m_iSourceID;
            private readonly NodeId m_iTargetID;
            private readonly NodeId _owner;
            private readonly MappingItemTypeInd m_MappingItemType;

            public MapperItem(NodeId iSourceID, NodeId iTargetID, MappingItemTypeInd indMappingItemType, NodeId owner = null)
            {
                m_iSourceID = iSourceID;
                m_iTargetID = iTargetID;
                this.m_MappingItemType = indMappingItemType;
                _owner = owner;
            }

            public NodeId SourceID => m_iSourceID;

            public NodeId TargetID => m_iTargetID;

            public NodeId OwnerId => _owner;

            public MappingItemTypeInd MappingItemType => m_MappingItemType;
        }

        #endregion
    }


}
