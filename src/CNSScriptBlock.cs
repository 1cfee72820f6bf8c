using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Quest.Compare.General.SysInterfaces;
using Quest.Compare.Schema.Common.PlInterfaces;

namespace Quest.Compare.Schema.Common.Pl
{
	// most important INamedObject implementation  for lookup - string can be used in place 
	public class CNSScriptBlock: ICNSActionsBlock, INamedObject
	{
		private readonly string m_sBlockName; // block name
		private readonly IList<IScriptAction> m_listCommands = new List<IScriptAction>(); // list of commands
		private string m_sCachedText; // cached script text
		private string m_sCachedMessages; // cached messages

		private CNSScriptBlock(string sName)
		{
			m_sBlockName = sName;
		}

		[Obsolete]
		public CNSScriptBlock(string sName, ArrayList alText) : this(sName)
		{
			if(alText == null)
				throw new ArgumentNullException("alText");

			for(int iLoop = 0; iLoop < alText.Count; iLoop++)
			{
				// Each element must be a string, or the cast throws.
				string sText = (string)alText[iLoop];
				m_listCommands.Add(new ScriptActionCustom(ref sText)); // just add as common action as without identifier as action can't be opened for dialog-action binding
			}
		}
		public CNSScriptBlock(string sName, IList<string> ilistText) : this(sName)
		{
			if (ilistText == null)
				throw new ArgumentNullException("ilistText");

			for (int iLoop = 0; iLoop < ilistText.Count; iLoop++)
			{
				var sText = ilistText[iLoop];
				m_listCommands.Add(new ScriptActionCustom(ref sText)); // just add as common action as without identifier as action can't be opened for dialog-action binding
			}
		}

		public CNSScriptBlock(string sName, string sText) : this(sName)
		{
			m_listCommands.Add(new ScriptActionCustom(ref sText)); // just add as common action as without identifier as action can't be opened for dialog-action binding
		}

		public CNSScriptBlock(string sName, IList<IScriptAction> listCommands): this(sName)
		{
			// The given list is kept as the command list. Changes made to it after the first Text
			// or Messages read are not reflected, because the results are cached.
			m_listCommands = listCommands;
		}

		public string Name
		{ get { return m_sBlockName; } set {throw new NotSupportedException();} }

		public string Text
		{
			get
			{
				string sMessages;
				string sText = null;
				if (m_sCachedText != null)
					sText = m_sCachedText;
				if (sText != null)
					return sText;
				else
				{
					Execute(out sMessages, out sText);
					return sText;
				}
			}
		}

		public string Messages
		{
			get
			{
				string sMessages = null;
				if (m_sCachedMessages != null)
					sMessages = m_sCachedMessages;
				if (sMessages != null)
					return sMessages;
				else
				{
					string sText; //so as we need only part we just parse the particular script this way
					Execute(out sMessages, out sText);
					return sMessages;
				}
			}
		}

		private void Execute(out string messages, out string script)
		{
			var results = from a in m_listCommands
				let strings = a.GetScript()
				select new {S = strings ?? Enumerable.Empty<string>(), M = a.Messages ?? Enumerable.Empty<string>()};

			// Materialized once so each action's GetScript and Messages are read a single time and
			// both concatenations use the same results.
			var arResults = results.ToArray();
			script = string.Concat(arResults.SelectMany(p => p.S).Where(s => s != null).ToArray());
			messages =
			string.Concat(arResults.SelectMany(p => p.M).Where(m => m != null).Select(m => "-- " + m.Replace("\r\n", "\r\n-- ") + "\r\n").Distinct().ToArray());

			// Both caches are filled together. Neither is ever null here, since Concat yields ""
			// for an empty list, so an empty block is computed once and then served from the
			// cache.
			m_sCachedMessages = messages;
			m_sCachedText = script;
		}

		public IList<IScriptAction> Actions//Actions not yet executed. beware for laziness.
		{
			get { return m_listCommands; }
		}

	  public SortedList<int, string> Split(string sSplitter, List<char> lQuotas)
	  {
	    if (sSplitter == null)
	      throw new ArgumentNullException("sSplitter");

	    // Reading Text builds and caches the script if that has not happened yet.
	    var sText = Text;

	    return CNSTextHelper.FindNonCommented(sText, sSplitter, lQuotas, false, false);
	  }
	}

}
