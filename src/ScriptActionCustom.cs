/*
 * A single-text action of type Custom. All text handling comes from ScriptActionCommandWithText,
 * and this class only fixes the action type.
 */
using Quest.Compare.Schema.Common.Pl;
using Quest.Compare.Schema.Common.PlInterfaces;

namespace Quest.Compare.Schema.Common.Pl
{
  public class ScriptActionCustom : ScriptActionCommandWithText
  {
    #region constructors
    public ScriptActionCustom(string sText) : this(ref sText) { }
    internal ScriptActionCustom(ref string sText) : base(ref sText) { }
    #endregion constructors

    #region Protected Methos
    // do nothing
    #endregion //Protected Methos

    #region Public Methods
    public override ScriptActionType ActionType { get { return ScriptActionType.Custom; } }
    #endregion //Public Methods
  }
}
