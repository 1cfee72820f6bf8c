/*
 * Models a comment action in a script. The header flag decides where the stored lines surface. A
 * header exposes them through Messages and returns null from GetScript. A non-header comment
 * returns them from GetScript, and Messages is empty. The lines are kept in the list passed in,
 * which is not copied, and Add appends to that same list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Quest.Compare.Schema.Common.Pl;
using Quest.Compare.Schema.Common.PlInterfaces;


namespace Quest.Compare.Schema.Common.Pl
{
    #region class ScriptActionComment -----------------------------------------
    public class ScriptActionComment : IScriptAction
    {
        #region constructors

        bool IsHeader { get; set; }

        /// <summary>
        /// Wraps the single text in a new list, so Add works on it.
        /// </summary>
        public ScriptActionComment(string sText, bool isHeader) : this(new List<string>() {sText}, isHeader) { }

        public ScriptActionComment(string sText) : this(sText, false) { }

        public ScriptActionComment(IList<string> comments, bool isHeader) 
        {
            if (comments == null) 
            {
                throw new ArgumentNullException("comments");
            }
            IsHeader = isHeader;
            _comments = comments;
        }

        #endregion constructors

        #region Protected Methos
        // do nothing
        #endregion //Protected Methos

        #region IScriptAction Members

        public ICNSPair Pair
        {
            get { return null; }
        }

        readonly IList<string> _comments;

        public IList<string> GetScript()
        {
            // Header comments contribute no script lines; they appear only as messages.
            return IsHeader ? null : _comments;
        }

        public IEnumerable<string> Messages
        {
            get { return IsHeader ? _comments : Enumerable.Empty<string>(); }
        }

        #endregion

        #region Public Methods
        public ScriptActionType ActionType { get { return ScriptActionType.Comment; } }

        public void Add(string comment)
        {
            _comments.Add(comment);
        } 
        #endregion //Public Methods
    }
    #endregion
}
