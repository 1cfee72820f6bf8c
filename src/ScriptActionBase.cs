/*
 * Base class for script actions. Subclasses supply the script lines, the pair and the action type.
 * ToString concatenates the lines with no separator, and Messages always yields nothing.
 */
using System.Collections.Generic;
using System.Text;
using Quest.Compare.Schema.Common.PlInterfaces;

namespace Quest.Compare.Schema.Common.Pl
{
    [System.Diagnostics.DebuggerDisplay("{ActionType} {Pair}")]
    public abstract class ScriptActionBase : IScriptAction
    {
        public abstract IList<string> GetScript();

        public IEnumerable<string> Messages
        {
            get
            {
                yield break;
            }
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            foreach (var script in GetScript())
                sb.Append(script);

            return sb.ToString();
        }

        public abstract ICNSPair Pair { get; }
        public abstract ScriptActionType ActionType { get; }
    }
}
