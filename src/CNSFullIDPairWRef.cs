/*
 * Pairs a key node identifier with a list of referencing identifiers that holds no duplicates,
 * each carrying its own reference kind and impact action, and rolls those per-reference impacts up
 * into a single impact for the key. References can be added one at a time or as a range, and every
 * path ends in AddReference, which skips an identifier already present. CalculateResultImpact must
 * run after the per-reference impacts are set, because it overwrites the pair's impact and
 * comment. Equality, ordering, hashing and the name and parent accessors all delegate to the key
 * identifier. The nested reference type does the same for its own identifier.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quest.Compare.General.SysInterfaces;
using Quest.Compare.Schema.Common.PlInterfaces;

namespace Quest.Compare.Schema.Common.Pl
{
    #region class CNSFullIDPairWRef

    public class CNSFullIDPairWRef
    {
        #region nested class CNSFullIDRef

        /// <summary>
        /// Wraps one referencing identifier together with the reference kind it was added under and
        /// an impact action that callers set later.
        /// </summary>
        public class CNSFullIDRef
        {
            private readonly NodeId m_ObjectID;
            private readonly ReferencesKindInd m_ReferenceKind;
            private ActionImpactInd m_ImpactAction;
            private string m_ImpactActionComment;

            public CNSFullIDRef(NodeId iObject, ReferencesKindInd indRefKind)
            {
                m_ObjectID = iObject;
                m_ReferenceKind = indRefKind;
                // Each reference starts at NoChange, and its comment stays null until a caller
                // assigns one.
                m_ImpactAction = ActionImpactInd.NoChange;
            }

            public NodeId ObjectID
            {
                get { return m_ObjectID; }
            }

            public ReferencesKindInd ReferenceKind
            {
                get { return m_ReferenceKind; }
            }

            public ActionImpactInd ImpactAction
            {
                get { return m_ImpactAction; }
                set { m_ImpactAction = value; }
            }

            public string ImpactActionComment
            {
                get { return m_ImpactActionComment; }
                set { m_ImpactActionComment = value; }
            }

            public NodeId ParentID
            {
                get { return m_ObjectID.Parent; }
            }

            /// <summary>
            /// Walks the identifier's chain and returns the first entry whose Type matches, or null
            /// when none does.
            /// </summary>
            public NodeId GetParent(SQLObject indType)
            {
                return m_ObjectID.FirstOrDefault(id => id.Type == indType);
            }

            public string Owner
            {
                get { return m_ObjectID.Owner; }
            }

            public NodeId Current
            {
                get { return m_ObjectID.Current; }
            }

            public string Name
            {
                get { return m_ObjectID.Name; }
            }

            public SQLObject Type
            {
                get { return m_ObjectID.Type; }
            }

            public int CompareTo(object obj)
            {
                // The argument is cast straight to NodeId, so passing any other type throws
                // InvalidCastException.
                return m_ObjectID.CompareTo((NodeId)obj);
            }

            public override string ToString()
            {
                return m_ObjectID.ToString();
            }

            public override bool Equals(object obj)
            {
                // The static object.Equals compares the wrapped identifier against obj itself,
                // which means the match is decided by NodeId.Equals on the argument passed in.
                return Equals(m_ObjectID, obj);
            }

            public override int GetHashCode()
            {
                return m_ObjectID.GetHashCode();
            }
        }

        #endregion

        private readonly NodeId m_KeyObject;
        private bool m_KeyNodeNeeded;
        /// <summary>
        /// KeyNode and the NeedKeyNode flag are only stored here and are not read anywhere else in
        /// this class.
        /// </summary>
        private ICNSNode m_KeyNode;
        /// <summary>
        /// Stays null until the first reference is added.
        /// </summary>
        private List<CNSFullIDRef> m_RefObjects;
        private ActionImpactInd m_ActionImpact;
        private string m_ActionImpactComment;

        /// <summary>
        /// Passing a null reference object creates a pair with no references, which SelectedByUser
        /// then reports as true.
        /// </summary>
        public CNSFullIDPairWRef(NodeId iKeyObject, NodeId iRefObject, ReferencesKindInd indRefKind)
        {
            m_KeyObject = iKeyObject;
            m_ActionImpact = ActionImpactInd.NoChange;
            m_ActionImpactComment = string.Empty;

            if (iRefObject != null)
            {
                AddReference(iRefObject, indRefKind);
            }
        }

        public void AddReference(NodeId iRefObject, ReferencesKindInd indReferenceKind)
        {
            if (RefObjects == null)
            {
                // The list is created lazily with capacity 1, because most pairs get a single
                // reference.
                m_RefObjects = new List<CNSFullIDRef>(1);
            }
            
            // This linear scan makes each add O(n). When an identifier is already present, the
            // first kind wins: adding A as Kind1 and then as Kind2 leaves one entry with Kind1.
            foreach (var refObject in m_RefObjects)
            {
                if (refObject.ObjectID.Equals(iRefObject))
                {
                    return;
                }
            }

            m_RefObjects.Add(new CNSFullIDRef(iRefObject, indReferenceKind));
        }

        /// <summary>
        /// Only the identifier and the kind are copied from each source entry. The new entries
        /// restart at NoChange, so any impact set on the source references is lost.
        /// </summary>
        public void AddRangeReferences(List<CNSFullIDRef> lstRefObjects)
        {
            if (lstRefObjects == null)
            {
                return;
            }

            if (RefObjects == null)
            {
                m_RefObjects = new List<CNSFullIDRef>(lstRefObjects.Count);
            }
            foreach (CNSFullIDRef refObject in lstRefObjects)
            {
                AddReference(refObject.ObjectID, refObject.ReferenceKind);
            }
        }

        /// <summary>
        /// Every node in the list is added with the same reference kind.
        /// </summary>
        public void AddRangeReferences(List<IReferenceGraphNode> lstRefObjects, ReferencesKindInd indReferenceKind)
        {
            if (lstRefObjects == null)
            {
                return;
            }

            if (RefObjects == null)
            {
                m_RefObjects = new List<CNSFullIDRef>(lstRefObjects.Count);
            }
            foreach(IReferenceGraphNode refNode in lstRefObjects)
            {
                AddReference(refNode.Id, indReferenceKind);
            }
        }

        public bool SelectedByUser
        {
            get
            {
                // True when the pair has no references at all, whether the list is null or empty.
                return RefObjects == null || (RefObjects.Count == 0);
            }
        }

        public NodeId KeyObject
        {
            get { return m_KeyObject; }
        }

        public NodeId RefObject
        {
            get
            {
                // Returns the Current of the first reference rather than the stored identifier
                // itself, and null when there are none.
                return RefObjects == null || RefObjects.Count == 0 ? null : RefObjects.First().Current;
            }
        }

        public ReferencesKindInd ReferenceKind
        {
            get { return RefObjects == null || RefObjects.Count == 0 
                            ? ReferencesKindInd.NotSpecified 
                            : RefObjects[0].ReferenceKind; }
        }

        #region Impact action and comment

        /// <summary>
        /// A higher weight ranks ahead in the roll-up, so NoChange outranks every other value.
        /// Unlisted values get 0 and can never be chosen.
        /// </summary>
        private static short GetWeight(ActionImpactInd indImpact)
        {
            switch (indImpact)
            {
                case ActionImpactInd.NoChange: return 7;
                case ActionImpactInd.Notification:  return 6;
                case ActionImpactInd.Ignore: return 5;
                case ActionImpactInd.LogicalOnlyChanged:  return 4;
                case ActionImpactInd.PhysicalOnlyChanged:  return 3;
                case ActionImpactInd.BothChanged: return 2;
                case ActionImpactInd.NotSuppType:  return 1;
                default:  return 0;
            }
        }

        /// <summary>
        /// Example: A is specified with BothChanged (2), B is specified with Notification (6), and
        /// C is NotSpecified with NoChange (7). The start value is NotSuppType (1); A raises it to
        /// 2, B raises it to 6, and C is skipped, so the result is Notification with B's comment.
        /// The strict less-than keeps the earlier reference on a tie.
        /// </summary>
        public void CalculateResultImpact()
        {
            if (RefObjects == null || RefObjects.Count == 0)
            {
                // With no references the impact becomes NoChange, but the previous comment is left
                // as it was.
                m_ActionImpact = ActionImpactInd.NoChange;
                return;
            }

            // The start value is weight 1. If no reference has a specified kind, the pair ends as
            // NotSuppType with an empty comment.
            m_ActionImpact = ActionImpactInd.NotSuppType;
            m_ActionImpactComment = string.Empty;

            foreach (CNSFullIDRef idRef in m_RefObjects)
            {
                if ((idRef.ReferenceKind != ReferencesKindInd.NotSpecified) 
                    && (GetWeight(m_ActionImpact) < GetWeight(idRef.ImpactAction)))
                {
                    m_ActionImpact = idRef.ImpactAction;
                    m_ActionImpactComment = idRef.ImpactActionComment;
                }
            }
        }

        public ActionImpactInd ImpactAction
        {
            get { return m_ActionImpact; }
            set { m_ActionImpact = value; }
        }

        public string ImpactComment
        {
            get { return m_ActionImpactComment; }
            set { m_ActionImpactComment = value; }
        }

        #endregion

        public ICNSNode KeyNode
        {
            get { return m_KeyNode; }
            set { m_KeyNode = value; }
        }

        public bool NeedKeyNode
        {
            get { return m_KeyNodeNeeded; }
            set { m_KeyNodeNeeded = value; }
        }

        /// <summary>
        /// Returns the live list, not a copy. Items added to it directly bypass the duplicate check
        /// in AddReference.
        /// </summary>
        public List<CNSFullIDRef> RefObjects
        {
            get
            {
                return m_RefObjects;
            }
        }

        #region  Object routines

        public NodeId ParentID
        {
            get { return m_KeyObject.Parent; }
        }

        public NodeId GetParent(SQLObject indType)
        {
            return m_KeyObject.FirstOrDefault(id => id.Type == indType);
        }

        public string Owner
        {
            get { return m_KeyObject.Owner; }
        }

        public NodeId Current
        {
            get { return m_KeyObject.Current; }
        }

        public string Name
        {
            get { return m_KeyObject.Name; }
        }

        public SQLObject Type
        {
            get { return m_KeyObject.Type; }
        }

        /// <summary>
        /// Compares by key identifier only. Any argument that is not a NodeId throws
        /// InvalidCastException.
        /// </summary>
        public int CompareTo(object obj)
        {
            return m_KeyObject.CompareTo((NodeId)obj);
        }

        public override string ToString()
        {
            return m_KeyObject.ToString();
        }

        public override bool Equals(object obj)
        {
            // Equality and hashing depend only on the key identifier. Two pairs with the same key
            // but different references or impacts compare equal.
            return Equals(m_KeyObject, obj);
        }

        public override int GetHashCode()
        {
            return m_KeyObject.GetHashCode();
        }

        #endregion
    }

    #endregion
}
