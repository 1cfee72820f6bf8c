/*
 * Accumulates generated script text in a StringBuilder. It records checkpoints, which are end
 * offsets that split the text into segments, so that BuiltScriptList can return the segments and
 * Rollback can cut back to one. Keyed appends are also mirrored into the Blocks map, but only in
 * ForSynchronization mode. Alongside the text it holds the direction flag, generation mode, a
 * build mode with a push/pop stack, a modifier dictionary, and a de-duplicated message list
 * rendered as "-- " comment lines. InitBuilder resets the text, checkpoints and messages, but not
 * while the build mode is InsideBlock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Quest.Compare.Schema.Common.Pl;
using Quest.Compare.Schema.Common.PlInterfaces;
using Quest.Compare.General.SysInterfaces;
using Quest.Compare.CommonPLHelper;

namespace Quest.Compare.Schema.Common.Pl
{

    #region Class ScriptBuilder
    public class ScriptBuilder : IScriptBuilder
    {
        public static readonly string NewLineDefault = TextConstants.TextDelimiter_NewLine;
        private bool m_bDirection = false;
        private StringBuilder m_StringBuilder = new StringBuilder();
        private ScriptGenerationMode m_indGenerationMode;
        private ScriptBuildMode m_BuildMode;
        private ICNSOffsetBlocks m_Blocks;
        private Dictionary<ScriptModifier, object> m_dictModifiers = new Dictionary<ScriptModifier, object>();
        /// <summary>
        /// Ascending end offsets of segments. Checkpoint never adds zero or a duplicate value.
        /// </summary>
        private List<int> m_alCheckpoints = new List<int>();
        private List<string> m_Messages = new List<string>();
        /// <summary>
        /// Saved build modes for SetNewBuildMode and RestoreOldBuildMode, which should be called in
        /// pairs.
        /// </summary>
        private Stack<ScriptBuildMode> m_stackBuildModes = new Stack<ScriptBuildMode>();
        #region constructors
        public ScriptBuilder() { }
        [DebuggerStepThrough]
        public ScriptBuilder(bool bDirection) : this() { Direction = bDirection; }
        #endregion constructors

        #region Script Direction
        /// <summary>
        /// Direction means left->right(credit) or right->left(debit) copy where, 
        /// right is target db and left is souce db.
        /// Left is credit side and right is debit.
        /// Debit means DB.
        /// Credit means File.
        /// </summary>
        public bool Direction
        {
            [DebuggerStepThrough]
            get { return m_bDirection; }
            set { m_bDirection = value; }
        }
        /// <summary>
        /// Inverts Direction in ForSynchronization mode and uses it unchanged otherwise. For
        /// example, Direction true in ForSynchronization gives false.
        /// </summary>
        public bool SchemaDirection
        {
            get
            {
                return GenerationMode == ScriptGenerationMode.ForSynchronization
                ? !Direction
                : Direction;
            }
        }
        #endregion // Script Direction

        #region Exclusive Blocks
        public ICNSOffsetBlocks Blocks
        {
            get { return m_Blocks; }
            set { m_Blocks = value; }
        }
        #endregion // ExclusiveBlocks

        #region String Buffer
        /// <summary>
        /// Returns all text and, unlike the list properties, adds no checkpoint.
        /// </summary>
        public string BuiltScript
        {
            get
            {
                if (m_StringBuilder == null) return string.Empty;
                return m_StringBuilder.ToString();
            }
        }
        [Obsolete("Use BuiltScriptList.")]
        public string[] BuiltScriptArray
        {
            get
            {
                if (m_StringBuilder == null) return new string[0];
                // Adds the current end as a checkpoint, so the result always includes the text
                // written after the last checkpoint.
                Checkpoint(); // get the tail out
                string[] sResult = new string[m_alCheckpoints.Count];
                string s = m_StringBuilder.ToString();
                for (int i = 0; i < m_alCheckpoints.Count; i++)
                {
                  int start = i > 0 ? m_alCheckpoints[i-1] : 0;
                  int end = m_alCheckpoints[i];
                    sResult[i] = s.Substring(start, end - start);
                }
                return sResult;
            }
        }
        public IList<string> BuiltScriptList
        {
          get
          {
            if (m_StringBuilder == null) {
              return new string[0];
            }
            Checkpoint(); // get the tail out
            IList<string> sResult = new List<string>(m_alCheckpoints.Count);
            string s = m_StringBuilder.ToString();
            // Each segment runs from the previous checkpoint, or 0 for the first, up to this one.
            // With checkpoints [10,25] and length 30, the call above adds 30 and the segments are
            // [0,10), [10,25) and [25,30).
            for (int i = 0; i < m_alCheckpoints.Count; i++) {
              int start = i > 0 ? m_alCheckpoints[i - 1] : 0;
              int end = m_alCheckpoints[i];
              sResult.Add(s.Substring(start, end - start));
            }
            return sResult;
          }
        }
        public int Length
        {
            get { return m_StringBuilder.Length; }
        }
        public string NewLine
        {
            get { return NewLineDefault; }
        }
        #endregion // String Buffer

        #region GenerationMode
        public ScriptGenerationMode GenerationMode
        {
            [DebuggerStepThrough]
            get { return m_indGenerationMode; }
            set { m_indGenerationMode = value; }
        }
        #endregion // GenerationMode

        #region BuildMode
        public ScriptBuildMode BuildMode
        {
            [DebuggerStepThrough]
            get { return m_BuildMode; }
            set { m_BuildMode = value; }
        }
        public void SetNewBuildMode(ScriptBuildMode sbm)
        {
            // Saves the current mode so RestoreOldBuildMode can return to it.
            m_stackBuildModes.Push(m_BuildMode); m_BuildMode = sbm;
        }
        public void RestoreOldBuildMode()
        {
            // With nothing saved, the current mode stays as it is.
            if (m_stackBuildModes.Count == 0) return;
            m_BuildMode = m_stackBuildModes.Pop();
        }
        #endregion // BuildMode

        #region DialogModifiers
        public bool IsModifierPresent(ScriptModifier scriptModifier)
        {
            return m_dictModifiers.ContainsKey(scriptModifier);
        }
        public void ClearModifier(ScriptModifier scriptModifier)
        {
            if (IsModifierPresent(scriptModifier))
              m_dictModifiers.Remove(scriptModifier);
        }
        /// <summary>
        /// Same as SetModifier with setting Value to true;
        /// </summary>
        /// <param name="scriptModifier">Any modifier is valid key.</param>
        public void SetModifier(ScriptModifier scriptModifier)
        {
            if (IsModifierPresent(scriptModifier))
                m_dictModifiers[scriptModifier] = true;
            else
                m_dictModifiers.Add(scriptModifier, true);
        }
        /// <summary>
        /// Sets the value of some valued modifier, adding it if it is not present.
        /// </summary>
        /// <param name="scriptModifier">It must be a some valued modifier.</param>
        /// <param name="Value">It must be a some const or object.</param>
        public void SetModifier(ScriptModifier scriptModifier, object Value)
        {
            if (IsModifierPresent(scriptModifier))
                m_dictModifiers[scriptModifier] = Value;
            else
                m_dictModifiers.Add(scriptModifier, Value);
        }
        /// <summary>
        /// Gets optionValue from a collection.
        /// </summary>
        /// <param name="scriptModifier">It can be a bool or valued modifier.</param>
        /// <returns>The stored value of the modifier, or null if it does not exist in the collection.</returns>
        public object GetModifier(ScriptModifier scriptModifier)
        {
            // Null is returned both for a missing modifier and for one stored with a null value.
            if (IsModifierPresent(scriptModifier)) return m_dictModifiers[scriptModifier];
            return null;
        }
        #endregion // DialogModifiers

        public void InitBuilder()
        {
            InitBuilder(128);
        }
        public void InitBuilder(int nCapacity)
        {
              // Inside a block the outer text, checkpoints and messages are kept, so a nested
              // build keeps appending into the same buffer.
              if (m_BuildMode != ScriptBuildMode.InsideBlock)
              {
                  m_StringBuilder = new StringBuilder(nCapacity);
                  m_alCheckpoints.Clear();
                  m_Messages.Clear();
              }
        }

        /// <summary>
        /// Returns the current length even when nothing is added, which happens when the text is
        /// empty or the length is already recorded. That return value can be passed to
        /// Rollback(int).
        /// </summary>
        public int Checkpoint()
        {
                if ((!m_alCheckpoints.Contains(m_StringBuilder.Length)) && (m_StringBuilder.Length > 0))
                {
                    m_alCheckpoints.Add(m_StringBuilder.Length);
                }
            return m_StringBuilder.Length;
        }
        /// <summary>
        /// Removes the text after the last checkpoint, or all text if there are none. The
        /// checkpoint list is left as it is.
        /// </summary>
        public void Rollback()
        {
                 if (m_alCheckpoints == null || m_alCheckpoints.Count == 0)
                 {
                     m_StringBuilder.Remove(0, m_StringBuilder.Length);
                     return;
                 }
               int nCheckpoint = m_alCheckpoints[m_alCheckpoints.Count - 1];
                m_StringBuilder.Remove(nCheckpoint, m_StringBuilder.Length - nCheckpoint);

        }
        public void Rollback(int nCheckpoint)
        {
                // Only 0 or a recorded checkpoint is accepted; any other value does nothing. With
                // checkpoints [10,25,40], Rollback(25) truncates the text to 25 characters and
                // leaves [10,25]. Rollback(0) clears everything.
                if (nCheckpoint != 0 && !m_alCheckpoints.Contains(nCheckpoint)) return;
                int indCheckpointIndex = m_alCheckpoints.IndexOf(nCheckpoint);
                m_StringBuilder.Remove(nCheckpoint, m_StringBuilder.Length - nCheckpoint);

                if (nCheckpoint == 0)
                    {
                        m_alCheckpoints.Clear();
                        return;
                    }
                 // Removes every later checkpoint, since their positions are now past the end; the
                 // given one stays at the new end, as in Rollback().
                 m_alCheckpoints.RemoveRange(indCheckpointIndex + 1, m_alCheckpoints.Count - indCheckpointIndex - 1);
        }
        public void Append(string sBlock)
        {
            AppendFormat(null, sBlock);
        }
        /// <summary>
        /// Copies each segment of the other builder and checkpoints after it, so segment boundaries
        /// are kept. Reading iSB.BuiltScriptList also adds a checkpoint on iSB. The other builder's
        /// blocks are then added to this builder's Blocks.
        /// </summary>
        public void Append(IScriptBuilder iSB)
        {
            IList<string> ls = iSB.BuiltScriptList;
            foreach (string s in ls)
            {
                Append(s);
                Checkpoint();
            }
            if (iSB.Blocks != null)
            {
                foreach (System.Collections.DictionaryEntry de in iSB.Blocks)
                {
                    Blocks.Add(de.Key, de.Value);
                }
            }
        }
        public void Append(object oKey, string sBlock)
        {
            AppendFormat(oKey, sBlock);
        }
        public void AppendLine(string sBlock)
        {
            AppendFormat(null, sBlock, true);
        }
        /// <summary>
        /// Like Append(IScriptBuilder), but each segment gets a line break, and blocks are not
        /// copied.
        /// </summary>
        public void AppendLine(IScriptBuilder iSB)
        {
            IList<string> ls = iSB.BuiltScriptList;
            foreach (string s in ls)
            {
                AppendLine(s);
                Checkpoint();
            }
        }
        public void AppendLine(object oKey, string sBlock)
        {
            AppendFormat(oKey, sBlock, true);
        }
        public void AppendFormat(object oKey, string sBlock, params object[] args)
        {
            AppendFormat(oKey, sBlock, false, args);
        }
        public void AppendFormat(object oKey, string sBlock, bool bCarrierReturn, params object[] args)
        {
            // A null block is ignored before the init check.
            if (sBlock == null) return;
            if (m_StringBuilder == null) throw new ApplicationException("Need to init builder to build.");
            // Formatting happens only when arguments are given. Append and AppendLine pass an
            // empty params array, so braces in their text stay literal.
            if (args != null && args.Length > 0)
            {
                sBlock = string.Format(sBlock, args);
            }
            // In ForSynchronization mode a keyed block is also appended to the text already stored
            // under its key, letting each object's script be recovered on its own.
            if (oKey != null && (m_Blocks != null) && m_indGenerationMode == ScriptGenerationMode.ForSynchronization)
            {
                m_Blocks[oKey] = ((string)m_Blocks[oKey]) + sBlock;
            }
            if (bCarrierReturn)
                m_StringBuilder.AppendLine(sBlock);
            else
                m_StringBuilder.Append(sBlock);
        }
        /// <summary>
        /// The copy has empty text, no checkpoints and no Blocks. It shares direction, generation
        /// and build mode, and messages. ICloneable modifier values are cloned and other values are
        /// shared. The build mode stack is not copied.
        /// </summary>
        public IScriptBuilder CopyProperties()
        {
            ScriptBuilder sb = new ScriptBuilder();
            sb.m_StringBuilder = new StringBuilder();
            sb.Direction = Direction;
            sb.GenerationMode = GenerationMode;
            sb.BuildMode = BuildMode;
            sb.m_Messages.AddRange(m_Messages);
            foreach (KeyValuePair<ScriptModifier, object> kvp in m_dictModifiers)
            {
                sb.m_dictModifiers.Add(kvp.Key, kvp.Value is ICloneable ? (kvp.Value as ICloneable).Clone() : kvp.Value);
            }
            return sb;
        }

        #region System.Object overrides
        /// <summary>
        /// Returns the script from StringBuilder.
        /// </summary>
        /// <returns>Script as string.</returns>
        public override string ToString()
        {
            return m_StringBuilder.ToString();
        }
        #endregion //System.Object overrides

        /// <summary>
        /// Unlike InitBuilder, this always resets, whatever the build mode, and it also clears
        /// Blocks.
        /// </summary>
        public void ClearText()
        {
            if (Blocks != null) Blocks.Clear();
            m_StringBuilder = new StringBuilder();
            m_alCheckpoints.Clear();
            m_Messages.Clear();
        }

        public void AddMessage(string sMessage)
        {
            // Duplicate messages are dropped, and first-seen order is kept.
            if (!m_Messages.Contains(sMessage))
                m_Messages.Add(sMessage);
        }

        public List<string> MessagesList
        {
            [DebuggerStepThrough]
            get { return m_Messages; }
        }
        public string Messages
        {
            [DebuggerStepThrough]
            get { return FormatMessageList(m_Messages); }
        }

        /// <summary>
        /// Concatenates the formatted messages; empty entries add nothing.
        /// </summary>
        public static string FormatMessageList(List<string> lMess)
        {
            StringBuilder sb = new StringBuilder();
            foreach (string s in lMess)
            {
                sb.Append(FormatMessage(s));
            }
            return sb.ToString();
        }

        public static void AppendStringList(List<string> lStrList, List<string> lStrToAppend)
        {
        	foreach(string s in lStrToAppend)
            {
                // Adds only strings not already present, in their order. Repeats within
                // lStrToAppend therefore end up once.
                if (!lStrList.Contains(s)) lStrList.Add(s);
            }
        }

        public static string FormatMessage(string sText)
        {
            if (sText == null || sText.Length == 0) return string.Empty;
            // Line breaks become spaces so each message stays one comment line. For example,
            // "a\r\nb" gives "-- a  b\r\n".
            return string.Format("-- {0}\r\n", sText.Replace('\r',' ').Replace('\n',' '));
        }
    }
    #endregion //Class ScriptBuilder
}
