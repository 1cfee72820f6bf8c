/*
 * Base for script actions that carry one fixed text and no pair. The text is stored as the single
 * entry of a list, and GetScript hands out that list itself.
 */
using System.Collections.Generic;
using Quest.Compare.Schema.Common.PlInterfaces;

namespace Quest.Compare.Schema.Common.Pl
{
    public abstract class ScriptActionCommandWithText : ScriptActionBase
    {
        public ScriptActionCommandWithText(string sText) : this(ref sText) { }

        internal ScriptActionCommandWithText(ref string sText) 
        {
            m_listText.Add(sText);
        }

        /// <summary>
        /// These actions are not tied to any compared pair.
        /// </summary>
        public override ICNSPair Pair { get { return null; } }

        private List<string> m_listText = new List<string>(1);
        
        public string Text { get { return m_listText[0]; } }

        /// <summary>
        /// Returns the internal list rather than a copy, so a caller that changes it also changes
        /// Text.
        /// </summary>
        public override IList<string> GetScript()
        {
            return m_listText;
        }
    }
}
