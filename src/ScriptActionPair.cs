/*
 * Builds a pair's script lazily. The first GetScript call resets the builder, runs
 * PerformScripting, takes the builder's list and prepends the header. Later calls return that
 * cached list unchanged.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Quest.Compare.General.SysInterfaces;
using Quest.Compare.Schema.Common.PlInterfaces;

namespace Quest.Compare.Schema.Common.Pl
{
	public abstract class ScriptActionPair : ScriptActionBase
    {
        private readonly string m_sHeader = string.Empty;
        private readonly ICNSPair m_iPair;
        private readonly IScriptBuilder m_iSB;

        public ScriptActionPair(ICNSPair iPair, IScriptBuilder iSB)
        {
			// The null check runs only when the assert switch is on; otherwise a null pair is
			// accepted.
			if (AssertConfig.SwitchOn)
				Debug.Assert(iPair != null, "The pair is null");

            m_iPair = iPair;
            m_iSB = iSB;
			m_sHeader = string.Empty;
        }

        public ScriptActionPair(ICNSPair iPair, IScriptBuilder iSB, string sHeader)
            : this(iPair, iSB)
        {
            m_sHeader = sHeader;
            // A null header becomes empty, so GetScript inserts nothing for it.
            if (m_sHeader == null)
                m_sHeader = string.Empty;
        }

        public override ICNSPair Pair
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return m_iPair; }
        }

        public string Header
        {
            get { return m_sHeader; }
        }

        public IScriptBuilder ScrBuilder
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return m_iSB; }
        }

        /// <summary>
        /// Stays null until the first GetScript call and is never reset, so changes made after that
        /// call are not reflected.
        /// </summary>
        private IList<string> iScript;

        public override IList<string> GetScript()
        {
            if (iScript == null)
            {
                ScrBuilder.InitBuilder();
                PerformScripting();
                // The list returned by BuiltScriptList is cached, and the header is inserted into
                // that same list.
                iScript = ScrBuilder.BuiltScriptList;
                if (!string.IsNullOrEmpty(Header))
                {
                    iScript.Insert(0, Header);
                }
            }
            return iScript;
        }

        protected abstract void PerformScripting();
    }
}
