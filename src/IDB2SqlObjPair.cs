/*
 * Pairs a key object with an object it references. The impact action and comment can be set, while
 * their final forms are read-only.
 */
using Quest.Compare.Schema.Common.PlInterfaces;

namespace Quest.Compare.Schema.Common.Pl
{
  public interface IDB2SqlObjPair
  {
    NodeId KeyObject
    {
      get;
    }

    ActionImpactInd ImpactActionFinal
    {
      get;
    }

    string ImpactCommentFinal
    {
      get;
    }

    NodeId RefObject
    {
      get;
    }

    ReferencesKindInd ReferenceKind
    {
      get;
    }

    ActionImpactInd ImpactAction
    {
      get;
      set;
    }

    string ImpactComment
    {
      get;
      set;
    }
  }
}
