using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using Quest.Compare.Schema.Common.PlInterfaces;
using Quest.Compare.General.SysInterfaces;

namespace Quest.Compare.Schema.Common.Pl
{
	public static class CNSTextHelper
	{
        private static string IgnoreDoubleQuote = Environment.GetEnvironmentVariable("ToadUseNoQuotes");

		const string COMMENTS_GRP_NAME = "com";
		const string QUOTED_GRP_NAME = "val";
		readonly static MatchEvaluator s_evaluatorRemoveComments = RemoveComments;
		static Regex s_regexQuotesNeededDB2;
		static Regex s_regexQuotesNeededDB2OnlyForbiddenSymbols;
		static Dictionary<byte, string> s_dictHexStringValues;
		static Dictionary<string, byte> s_dictHexByteValues;
		readonly static Random s_random = new Random();
		readonly static char[] s_arBlanks = " \r\n".ToCharArray();
		static CNSTextHelper()
		{
			InitHexDictionaries();
		}

		/// <summary>
		/// Find any of the alternatives specified in sFindWhat with respect to sText, which
		/// which is about a NewConnection object
		/// </summary>
		/// <param name="sText">Text NewConnection object; the text to search for a match</param>
		/// <param name="arExpression">ArrayList of alternative patterns</param>
		/// <param name="listQuotas"></param>
		/// <param name="bMatchWholeWord">Match whole word or text as substring?</param>
		/// <param name="bCaseSensitive">Is matching case-sensitive?</param>
		public static SortedList<int, string> FindNonCommented(string sText, string[] arExpression, List<char> listQuotas, bool bMatchWholeWord, bool bCaseSensitive)
		{
			if(sText == null || arExpression == null || arExpression.Length == 0)
				throw new ArgumentException("Wrong parameters in \"FindNonCommented\" function");

			StringBuilder strExp = new StringBuilder();
			for(int i = 0; i < arExpression.Length; i++)
			{
				if(i > 0)
					strExp.Append("|");
				strExp.Append(arExpression[i]);
			}
			return FindNonCommented(sText, strExp.ToString(), listQuotas, bMatchWholeWord, bCaseSensitive);
		}

		/// <summary>
		///  Find the alternative specified in sFindWhat with respect to sText (about a NewConnection object)
		/// </summary>
		/// <param name="sText">Text NewConnection object; the text to search for a match</param>
		/// <param name="sExpression">regex alternation of parenthesized expressions</param>
		/// <param name="listQuotas"></param>
		/// <param name="bMatchWholeWord">Match whole word or text as substring?</param>
		/// <param name="bCaseSensitive">Is matching case-sensitive?</param>
		public static SortedList<int, string> FindNonCommented(string sText, string sExpression, List<char> listQuotas, bool bMatchWholeWord, bool bCaseSensitive)
		{
			return FindNonCommented(sText, sExpression, listQuotas, bMatchWholeWord, bCaseSensitive, false, null);
		}
		/// <summary>
		///  Find the alternative specified in sFindWhat with respect to sText (about a NewConnection object)
		/// </summary>
		/// <param name="sText">Text NewConnection object; the text to search for a match</param>
		/// <param name="sExpression">regex alternation of parenthesized expressions</param>
		/// <param name="listQuotas"></param>
		/// <param name="bMatchWholeWord">Match whole word or text as substring?</param>
		/// <param name="bCaseSensitive">Is matching case-sensitive?</param>
		/// <param name="bFirstOnly">Is to match only first occurence in text?</param>
		/// <param name="sExcludes">Pipe-delimited RegEx expressions of the items to exclude from checking</param>
		public static SortedList<int, string> FindNonCommented(string sText, string sExpression, List<char> listQuotas, bool bMatchWholeWord, bool bCaseSensitive, bool bFirstOnly, string sExcludes)
		{
			return FindNonCommented(sText, sExpression, listQuotas, bMatchWholeWord, bCaseSensitive, bFirstOnly, sExcludes, true);
		}
		/// <summary>
		///  Find the alternative specified in sFindWhat with respect to sText (about a NewConnection object)
		/// </summary>
		/// <param name="sText">Text NewConnection object; the text to search for a match</param>
		/// <param name="sExpression">regex alternation of parenthesized expressions</param>
		/// <param name="listQuotas"></param>
		/// <param name="bMatchWholeWord">Match whole word or text as substring?</param>
		/// <param name="bCaseSensitive">Is matching case-sensitive?</param>
		/// <param name="bFirstOnly">Is to match only first occurence in text?</param>
		/// <param name="sExcludes">Pipe-delimited RegEx expressions of the items to exclude from checking</param>
		/// <param name="bSQLComments">whether checking objects with SQL type comments (true) or Oracle type comments (false)</param>
		public static SortedList<int, string> FindNonCommented(string sText, string sExpression, List<char> listQuotas, bool bMatchWholeWord, bool bCaseSensitive, bool bFirstOnly, string sExcludes, bool bSQLComments)
		{
			if (sText == null || sExpression == null)
				throw new ArgumentException("Wrong parameters in \"FindNonCommented\" function");
			SortedList<int, string> sortedMatches = new SortedList<int, string>();
			RegexOptions optSearch =
				(bCaseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase) |
				RegexOptions.Singleline |
				RegexOptions.ExplicitCapture |
				RegexOptions.Compiled;
			try
			{
				StringBuilder strExp = new StringBuilder();
				if (bSQLComments)
				{
					strExp.Append(RegexPatterns.SingleLineSQLComments);
				}
				else 
				{
					strExp.Append(RegexPatterns.SingleLineComments);
				}
				strExp.Append("|");
				strExp.Append(RegexPatterns.MultiLineComments);
				string quotedExp = GenerateQuotedExp(listQuotas);
				// An empty quote list adds nothing, which avoids a stray "|" that would create an
				// empty alternative matching at every position.
				if (quotedExp != string.Empty) {
					strExp.Append("|" + quotedExp);
				}
				// Append exclusions if provided
				if (sExcludes != null)
				{
					// A leading pipe is trimmed because one is already appended here; a doubled
					// pipe would give an empty alternative.
					strExp.Append("|" + sExcludes.TrimStart('|'));
				}

				// Search for the matches
				if (bMatchWholeWord)
				{
					// check for word boundaries
					strExp.AppendFormat(@"|((?<!\w)(?<match>{0})(?!\w))", 
						sExpression);
				}
				else
				{
					strExp.AppendFormat(@"|(?<match>{0})", sExpression);
				}

				// All parts are joined as one alternation, so comments, quoted text and exclusions
				// are consumed before the "match" branch can see them; only matches of the "match"
				// group are collected.
				MatchCollection matches = Regex.Matches(sText, strExp.ToString(), optSearch);
				foreach(Match matc in matches)
				{
					if (matc.Groups["match"].Success) {
						// Keyed by index, so the list is ordered by position; two matches cannot
						// share a start index because regex matches never overlap.
						sortedMatches.Add(matc.Groups["match"].Index, matc.Groups["match"].Value);
						if (bFirstOnly)
							break;
					}
				}
			}
			catch
			{
				throw new ApplicationException("Error: regular expression \""+
					sExpression+"\" is wrong");
			}

			return sortedMatches;
		}
		/// <summary>
		/// Builds alternatives for the given quote characters; unknown characters are skipped. '#'
		/// is treated as a line comment, not a quote.
		/// </summary>
		private static string GenerateQuotedExp(ICollection<char> listQuotas) {
			if (listQuotas == null || listQuotas.Count == 0)
				return string.Empty;
			StringBuilder quotedExp = new StringBuilder();
			foreach(char quote in listQuotas)
			{
				switch(quote) {
					case '#' :
						quotedExp.Append(@"|(#.*?(\n|\z))");
						break;
					case '\'' :
					case '`' :
					case '"' :
						// Only these quote kinds use the named quoted group, which later makes
						// quoted text compare case-sensitively.
						quotedExp.AppendFormat(@"|(?<{1}>{0}.*?{0})", quote, QUOTED_GRP_NAME);
						break;
					case '[' :
						// group for literally quoted names
						quotedExp.Append(@"|(?<val>((?<=\[)(([^\]]*?\]\][^\]]*?){1,}|([^\]]+?))(?=\])))");
						break;
					case 'b'://we knew at this time that we will have begin-end problem let's specify begin-end also #2889
						quotedExp.Append(@"|((?i:begin.*?end))");
						break;
				}
			}
			if (quotedExp.Length > 0) {
				// Removes the leading "|" that every appended alternative brings.
				quotedExp.Remove(0, 1);
			}
			return quotedExp.ToString();
		}

		/// <summary>
		/// Database kinds not listed return an empty list, so no quoting is recognised for them.
		/// </summary>
		public static List<char> GetQuotesList(DBInd DbId) {
			List<char> listQuotas = new List<char>(3);
			switch(DbId) 
			{
				case DBInd.SQLB :
					listQuotas.Add('\'');
					listQuotas.Add('[');
					listQuotas.Add('"');
					break;
				case DBInd.SQLC :
					listQuotas.Add('"');
					break;
				case DBInd.MySQL :
					listQuotas.Add('#');
					listQuotas.Add('\'');
					listQuotas.Add('`');
					break;
				case DBInd.DB2:
				case DBInd.FullDB2:
					listQuotas.Add('\'');
					listQuotas.Add('"');
					break;
			}
			return listQuotas;
		}

		public static string GetDelimeters(DBInd DbId) {
			if (DbId == DBInd.DB2 || DbId == DBInd.FullDB2) {
				return RegexPatterns.DB2SQLWordDelimeters;
			}
			else {
				return RegexPatterns.SQLWordDelimeters;
			}
        }

        /// <summary>
        /// Throws on a null argument because ToString is called on it.
        /// </summary>
        public static string NameBracked(object Name)
        {
            return NameBracked(Name.ToString());
        }

		/// <summary>Encloses the name in squared brackets and doubles the closing ones.</summary>
		/// <param name="Name">The name to be bracketed.</param>
		/// <returns>The bracketed name.</returns>
		public static string NameBracked(string Name)
		{
			if (string.IsNullOrEmpty(Name))
				return Name;
            
            // Example: "a]b" becomes "[a]]b]".
            return string.Format("[{0}]", Name.Replace("]", "]]"));
		}

		/// <summary>
		/// Reduces seconds to the largest whole unit; "a]b" example aside, 7200 gives "2 HOURS",
		/// 86400 gives "1 DAY", 90 stays "90". Values below 60 or not a multiple return the plain
		/// number.
		/// </summary>
		public static string IntToTime(long nVal)
		{
			string sResult = nVal.ToString();
			if(nVal >= 60 && nVal % 60 == 0)
			{
				nVal /= 60;
				if(nVal >= 60 && nVal % 60 == 0)
				{
					nVal /= 60;
					if(nVal >= 24 && nVal % 24 == 0)
					{
						nVal /= 24;
						sResult = (nVal == 1) ?
							nVal.ToString() + " DAY":
							nVal.ToString() + " DAYS";
					}
					else
					{
						sResult = (nVal == 1) ?
							nVal.ToString() + " HOUR":
							nVal.ToString() + " HOURS";
					}
				}
				else
				{
					sResult = (nVal == 1) ?
						nVal.ToString() + " MINUTE":
						nVal.ToString() + " MINUTES";
				}
			}
			return sResult;
		}

		public static string IntToKb(long nVal, bool bIsWhole)
		{
			return IntToKbMbGb(nVal, bIsWhole, false, false);
		}

		public static string IntToKbMb(int nVal)
		{
			return IntToKbMb(nVal, true);
		}
		public static string IntToKbMb(long nVal)
		{
			return IntToKbMb(nVal, true);
		}
		public static string IntToKbMb(int nVal, bool bIsWhole)
		{
			return IntToKbMbGb(nVal, bIsWhole, true, false);
		}
		public static string IntToKbMb(long nVal, bool bIsWhole)
		{
			return IntToKbMbGb(nVal, bIsWhole, true, false);
		}
		public static string IntToKbMbGb(int nVal, bool bIsWhole)
		{
			return IntToKbMbGb(nVal, bIsWhole, true, true);
		}
		public static string IntToKbMbGb(long nVal, bool bIsWhole)
		{
			return IntToKbMbGb(nVal, bIsWhole, true, true);
		}
		private static string IntToKbMbGb(int nVal, bool bIsWhole, bool bShowMb, bool bShowGb)
		{
			return IntToKbMbGb(Convert.ToInt64(nVal), bIsWhole, bShowMb, bShowGb);
		}
		/// <summary>
		/// Whole mode only uses a unit when the value divides exactly, e.g. 3145728 gives "3M" but
		/// 1500 stays "1500". Non-whole mode divides regardless and prints two decimals, e.g. 1536
		/// gives "1.50K".
		/// </summary>
		private static string IntToKbMbGb(long nVal, bool bIsWhole, bool bShowMb, bool bShowGb)
		{
			string sResult = nVal.ToString();
			if(bIsWhole)
			{
				if(nVal >= 1024 && nVal % 1024 == 0)
				{
					nVal /= 1024;
					if(bShowMb || bShowGb)
					{
						if(nVal >= 1024 && nVal % 1024 == 0)
						{
							nVal /= 1024;
							// Gigabytes are used only when allowed; otherwise a large exact value
							// stays in megabytes.
							if(bShowGb && nVal >= 1024 && nVal % 1024 == 0)
							{
								nVal /= 1024;
								sResult = nVal.ToString() + "G";
							}
							else
								sResult = nVal.ToString() + "M";
						}
						else
						{
							sResult = nVal.ToString() + "K";
						}
					}
					else
					{
						sResult = nVal.ToString() + "K";
					}
				}
			}
			else
			{
				double nValDouble = nVal;
				if(nValDouble >= 1024)
				{
					nValDouble /= 1024;
					if(bShowMb || bShowGb)
					{
						if(nValDouble >= 1024)
						{
							nValDouble /= 1024;
							if(bShowGb && nValDouble >= 1024)
							{
								nValDouble /= 1024;
								sResult = nValDouble.ToString("f") + "G";
							}
							else
							{
								sResult = nValDouble.ToString("f") + "M";
							}
						}
						else
						{
							sResult = nValDouble.ToString("f") + "K";
						}
					}
					else
					{
						sResult = nValDouble.ToString("f") + "K";
					}
				}
			}
			return sResult;
		}

		/// <summary>
		/// A trailing digit means bytes, which are converted to a unit; a K, M or G suffix is
		/// expanded to a plain byte count. Example: "2K" gives "2048", "2048" gives "2K".
		/// </summary>
		public static string ConvertLength(string sValue)
		{
			if (sValue == null)
				throw new ArgumentNullException("sValue");
			// Empty input is reported the same way as null.
			if (sValue.Length < 1)
				throw new ArgumentNullException("sValue");
			bool bIsWholeValue;
			long nValue;
			switch(Char.ToUpperInvariant(sValue[sValue.Length - 1]))
			{
				case '0' :
				case '1' :
				case '2' :
				case '3' :
				case '4' :
				case '5' :
				case '6' :
				case '7' :
				case '8' :
				case '9' :
					// A bad number with a trailing digit throws the conversion's own exception,
					// not the ArgumentException used for suffixes.
					nValue = Convert.ToInt64(sValue);
					bIsWholeValue = true;
					break;
				case 'K' :
					try
					{
						nValue = Convert.ToInt64(sValue.Remove(sValue.Length - 1, 1)) * 1024;
					}
					catch(Exception e)
					{
						throw new ArgumentException("Wrong input format", "sValue", e);
					}
					bIsWholeValue = false;
					break;
				case 'M' :
					try
					{
						nValue = Convert.ToInt64(sValue.Remove(sValue.Length - 1, 1)) * 1024 * 1024;
					}
					catch(Exception e)
					{
						throw new ArgumentException("Wrong input format", "sValue", e);
					}
					bIsWholeValue = false;
					break;
				case 'G' :
					try
					{
						nValue = Convert.ToInt64(sValue.Remove(sValue.Length - 1, 1)) * 1024 * 1024 * 1024;
					}
					catch(Exception e)
					{
						throw new ArgumentException("Wrong input format", "sValue", e);
					}
					bIsWholeValue = false;
					break;
				default :
					throw new ArgumentException("Wrong input format", "sValue");
			}
			if(bIsWholeValue)
				return IntToKbMbGb(nValue, true);
			else
				return nValue.ToString();
		}

		/// <summary>
		/// Pads the shorter block with line breaks so both have the same number of "\n" characters,
		/// for side-by-side display.
		/// </summary>
		public static void LevelBlocks(ref string String1, ref string String2)
		{
			if(String1 == null)
				String1 = string.Empty;
			if(String2 == null)
				String2 = string.Empty;
			int nStrCount1 = StringsCount(String1);
			int nStrCount2 = StringsCount(String2);
			if(nStrCount1 > nStrCount2)
			{
				AppendEmptyStrings(ref String2, nStrCount1 - nStrCount2);
			}
			else if(nStrCount2 > nStrCount1)
			{
				AppendEmptyStrings(ref String1, nStrCount2 - nStrCount1);
			}
		}

		private static void AppendEmptyStrings(ref string StringBlock, int nCount)
		{
			if(StringBlock == null)
				return;
			// Adds "\r\n" pairs; each counts once in StringsCount since only "\n" is counted.
			StringBlock += string.Concat(Enumerable.Repeat("\r\n", nCount).ToArray());
		}

		public static bool AreTexstsEquals(string Text1, string Text2, bool IgnoreCase, bool IgnoreWhiteSpaces)
		{
			return AreTexstsEquals(Text1, Text2, IgnoreCase, IgnoreWhiteSpaces, DBInd.ALL);
		}

		public static bool AreTexstsEquals(string Text1, string Text2, bool IgnoreCase, bool IgnoreWhiteSpaces, DBInd dbIdx)
		{
			return AreTexstsEquals(Text1, Text2, IgnoreCase, IgnoreWhiteSpaces, false, dbIdx);
		}

		public static bool AreTexstsEquals(string Text1, string Text2, bool IgnoreCase, bool IgnoreWhiteSpaces, bool IgnoreComments, DBInd dbIdx)
		{
			if(Text1 == null && Text2 == null)
				return true;
			if((Text1 == null) ^ (Text2 == null))
				return false;
			// Reference or ordinal equality short-circuits before any regex work.
			if(Text1 == Text2)
				return true;

			StringComparer StrComparerOIC = StringComparer.OrdinalIgnoreCase;
			StringComparer StrComparerO = StringComparer.Ordinal;
			StringComparer StrCurrentComparer = (IgnoreCase) ? StrComparerOIC : StrComparerO;

			if(!IgnoreCase && !IgnoreWhiteSpaces && !IgnoreComments)
				return AreTexstsSimpleEqual(Text1, Text2);

			// Comments are placed after the quote alternatives so that comment markers inside
			// quoted text do not start a comment.
			Regex sqlRegex = CreateRegex(dbIdx, true, RegexPatterns.SQLCommentsLabeledWoEnd, IgnoreWhiteSpaces);
			if(IgnoreComments) {
				Text1 = sqlRegex.Replace(Text1, s_evaluatorRemoveComments);
				Text2 = sqlRegex.Replace(Text2, s_evaluatorRemoveComments);
			}
			// After stripping comments, no other option needs tokenising, so a plain ordinal
			// compare is enough.
			if(!IgnoreCase && !IgnoreWhiteSpaces)
				return AreTexstsSimpleEqual(Text1, Text2);

			// Both texts are split into the same token kinds; different token counts mean
			// different texts.
			MatchCollection MatchWords1 = sqlRegex.Matches(Text1);
			MatchCollection MatchWords2 = sqlRegex.Matches(Text2);
			if(MatchWords1.Count != MatchWords2.Count)
				return false;
			// The group number is looked up once since Groups by number is used for every match.
			int nCommentsGroup = sqlRegex.GroupNumberFromName(COMMENTS_GRP_NAME);
			for(int i = 0; i < MatchWords1.Count; i++)
			{
				Match match1 = MatchWords1[i];
				Match match2 = MatchWords2[i];

				if (match1.Groups[nCommentsGroup].Success)//comments
				{
					if (match1.Value != match2.Value)
					{
						if (IgnoreWhiteSpaces)
						{
							// Comment text is compared word by word when whitespace is ignored, so
							// only spacing inside a comment may differ.
							Regex regSpl = new Regex(@"\s+");
							string[] ar1 = regSpl.Split(match1.Value);
							string[] ar2 = regSpl.Split(match2.Value);
							if (ar1.Length != ar2.Length)
								return false;
							for (int j = 0; j < ar1.Length; ++j)
								if (!StrCurrentComparer.Equals(ar1[j], ar2[j]))
									return false;
						}
						else
							if (!StrCurrentComparer.Equals(match1.Value, match2.Value)) 
								return false;
					}
					
				}
				else if (match1.Groups[QUOTED_GRP_NAME].Success) { // quoted
					// Quoted text is always compared ordinally, even when case is ignored.
					if(!StrComparerO.Equals(match1.Value, match2.Value)) 
						return false;
				} else if(!StrCurrentComparer.Equals(match1.Value, match2.Value))
					return false;
			}
			return true;
		}

		private static bool AreTexstsSimpleEqual(string Text1, string Text2)
		{
			StringComparer StrComparerO = StringComparer.Ordinal;
			if(Text1.Length != Text2.Length) 
				return false;
			if(!StrComparerO.Equals(Text1, Text2)) 
				return false;
			return true;
		}


		public static string Norm(string text)
		{
			return Norm(text, true, true, true, true);
		}

		public static string Norm(string text, bool ignoreSpace, bool ignoreCase, bool ignoreComments, bool trustQuoted)
		{
			if(string.IsNullOrEmpty(text))
				return text;
			string pattern = @"(?<Q>(""[^""]*?""|'[^']*?'))";
			if(ignoreSpace && ignoreComments)
				pattern += @"|(?<S>(\s|/\*.*?\*/|--[^\r\n]*)+)";
			else if(ignoreSpace)
				pattern += @"|(?<S>\s+)|(?<C1>/\*.*?\*/)|(?<C2>--[^\r\n]*)";
			else if(ignoreComments)
				pattern += @"|(?<S>/\*.*?\*/)|(?<S>--[^\r\n]*)";
			// Words exclude quote, whitespace and the range from '-' to '/' in the class, so such
			// characters are left unmatched and pass through unchanged.
			pattern += @"|(?<W>[^\s'""-/*]+)";

			Func<string, int, int, string> cut = (s, x, y) => s.Substring(x, s.Length - x - y);
			text = Regex.Replace(text, pattern,
				m =>
				{
					string s = m.Value;
					if(m.Groups["S"].Success)
						s = " ";
					else if(m.Groups["Q"].Success)
					{
						if(trustQuoted)
							return m.Value;
						// Inside quotes, content is normalised without comment removal, keeping
						// the original quote character at both ends.
						s = s[0] + Norm(cut(s, 1, 1), ignoreSpace, ignoreCase, false, false) + s[0];
					}
					else if(m.Groups["C1"].Success)
						s = "/*" + Norm(cut(s, 2, 2), ignoreSpace, ignoreCase, false, trustQuoted) + "*/";
					else if(m.Groups["C2"].Success)
						s = "--" + Norm(cut(s, 2, 0), ignoreSpace, ignoreCase, false, trustQuoted);
					return ignoreCase ? s.ToUpperInvariant() : s;
				},
				RegexOptions.Singleline);

			// Trim removes a space produced by leading or trailing whitespace or comments.
			return ignoreSpace ? text.Trim() : text;
		}

		/// <summary>
		/// Order of alternatives decides which token wins at a position; comments go first or after
		/// quotes depending on bCommentsAfter.
		/// </summary>
		private static Regex CreateRegex(DBInd dbIdx, bool bCommentsAfter, string SQLCommentsPattern, bool IgnoreWhitespaces)
		{
			RegexOptions optSearch = RegexOptions.ExplicitCapture | RegexOptions.Compiled | RegexOptions.Singleline;
			StringBuilder sbRegex = new StringBuilder();

			List<char> ListQuotas = GetQuotesList(dbIdx);
			string sDelimeters = GetDelimeters(dbIdx);
			if(!IgnoreWhitespaces)
				sDelimeters = String.Format(@"\s{0}", sDelimeters);

			if(!bCommentsAfter)
				sbRegex.Append(string.Format(SQLCommentsPattern, COMMENTS_GRP_NAME));
			if(sbRegex.Length > 0)
				sbRegex.Append("|");

			sbRegex.Append( GenerateQuotedExp(ListQuotas) );

			if(bCommentsAfter)
			{
				if(sbRegex.Length > 0 && sbRegex[sbRegex.Length - 1] != '|')
					sbRegex.Append("|");
				sbRegex.Append(string.Format(SQLCommentsPattern, COMMENTS_GRP_NAME));
			}

			if(!string.IsNullOrEmpty(sDelimeters))
			{
				sbRegex.Append("|[");
				sbRegex.Append(sDelimeters);
				sbRegex.Append("]");
			}
			if(ListQuotas.Count > 0 || !string.IsNullOrEmpty(sDelimeters))
			{
				// Fallback word token: any run not containing whitespace, quote characters or
				// delimiters.
				sbRegex.Append(@"|[^\s");
				sbRegex.Append(ListQuotas.ToArray());
				if(!string.IsNullOrEmpty(sDelimeters))
					sbRegex.Append(sDelimeters);
				sbRegex.Append(@"]+");
			}
			else
				sbRegex.Append(@"|\S+");

			return new Regex(sbRegex.ToString(), optSearch);
		}

		/// <summary>
		/// Used with Replace: comments become empty, every other token is kept as is.
		/// </summary>
		static string RemoveComments(Match m)
		{
			return m.Groups[COMMENTS_GRP_NAME].Success ? string.Empty : m.Value;		
		}



		/// <summary>
		/// Count not only on &#92;r&#92;n but on &#92;n only
		/// In PB we can have &#92;r&#92;n on input but on output dataset twhich return text by rows add only &#92;n
		/// </summary>
		/// <param name="StringBlock"></param>
		/// <returns></returns>
		public static int StringsCount(string StringBlock)
		{
			if(string.IsNullOrEmpty(StringBlock))
				return 0; 
			// Counts "\n" only, so "\r\n" and bare "\n" both count as one line; a last line
			// without a break is not counted.
			return Regex.Matches(StringBlock, @"\n", RegexOptions.Compiled).Count;
		}

		[Flags]
		public enum FinderOption
		{
			None = 0,
			IgnoreTextInSingleQuotes = 1,
			IgnoreTextInDoubleQuotes = 2,
			IgnoreTextInSqlComments = 4,
			IgnoreTextInSquareBarckets = 8,
		}

		/// <summary>
		/// Returns the index of the bracket matching the one at nIdxStart, or -1. Backward search
		/// supports fewer options, as the checks below enforce.
		/// </summary>
		public static int FindPairBracket(string sText, int nIdxStart, FinderOption indOptions)
		{
			if (sText == null)
				throw new ArgumentNullException("sText");
			if(nIdxStart < 0 || nIdxStart > sText.Length - 1)
				throw new ArgumentOutOfRangeException("nIdxStart");

			char SimbolOpen = sText[nIdxStart];
			char SimbolClose;
			int Direction;

			switch(SimbolOpen)
			{
				case '[' :
					SimbolClose = ']';
					Direction = 1;
					break;
				case '(' :
					SimbolClose = ')';
					Direction = 1;
					break;
				case '{' :
					SimbolClose = '}';
					Direction = 1;
					break;
				case '<' :
					SimbolClose = '>';
					Direction = 1;
					break;
				case ']' :
					SimbolClose = '[';
					Direction = -1;
					break;
				case ')' :
					SimbolClose = '(';
					Direction = -1;
					break;
				case '}' :
					SimbolClose = '{';
					Direction = -1;
					break;
				case '>' :
					SimbolClose = '<';
					Direction = -1;
					break;
				default:
					throw new ApplicationException(string.Format("Wrong char on index : '{0}'", SimbolOpen));
			}
			if(Direction < 0 && (indOptions & FinderOption.IgnoreTextInSqlComments) > 0)
				throw new NotImplementedException("It is unable to ignore SQL coments when searching backward.");
			
			if(Direction < 0 && SimbolOpen == ']')
				throw new NotImplementedException("It is unable to search backward for a square bracket.");

			if(Direction < 0 && (indOptions & FinderOption.IgnoreTextInSquareBarckets) > 0)
				throw new NotImplementedException("It is unable to ignore square brackets when searching backward.");

			if((indOptions & FinderOption.IgnoreTextInSquareBarckets) > 0)
				if(SimbolOpen == '[' || SimbolOpen == ']')
					throw new NotImplementedException("It is unable to ignore square brackets when searching a square bracket.");

			int countOpen = 1;
			int index = nIdxStart + Direction;
			while(index < sText.Length && index >= 0)
			{
				if(indOptions != FinderOption.None)
					switch(sText[index])
					{
						case '\'' :
							if((indOptions & FinderOption.IgnoreTextInSingleQuotes) <= 0)
								break;
							// Pure SQL
							do
							{
								index += Direction;
								// An unclosed quote leaves no pair to find.
								if(index < 0 || index >= sText.Length)
									return -1;
								if(sText[index] == '\'')
									break;
							} while(index >= 0);
							break;
						case '\"' :
							if((indOptions & FinderOption.IgnoreTextInDoubleQuotes) <= 0)
								break;
							// Delimited identifiers
							do
							{
								index += Direction;
								if(index < 0 || index >= sText.Length)
									return -1;
								if(sText[index] == '"')
									break;
							} while(index >= 0);
							break;
						case '-' :
							if(Direction != 1 || (indOptions & FinderOption.IgnoreTextInSqlComments) <= 0 || index <= 0 || sText[index - 1] != '-')
								break;
							// Skips to the end of a "--" comment; it starts after the second dash.
							while(++index < sText.Length)
							{
								if(sText[index] == '\n')
									break;
							}
							if(index >= sText.Length)
								return -1;
							break;
						case '*' :
							if(Direction != 1 || (indOptions & FinderOption.IgnoreTextInSqlComments) <= 0 || index <= 0 || sText[index - 1] != '/')
								break;
							while(++index < sText.Length)
							{
								if(sText[index] == '/' && sText[index - 1] == '*')
									break;
							}
							if(index >= sText.Length)
								return -1;
							break;
						case '[' :
							if((indOptions & FinderOption.IgnoreTextInSquareBarckets) <= 0 || Direction <= 0)
								break;
							// A nested square bracket is skipped as a whole when ignoring
							// bracketed text.
							int indexSave = FindPairBracket(sText, index, FinderOption.None);
							if(indexSave > index)
								index = indexSave;
							break;
					}
				// Steps over the first of a doubled "]]" inside a nested bracket, so the pair counts
				// as one close.
				if(sText[index] == ']' && Direction > 0 && index + 1 < sText.Length && sText[index + 1] == ']' && countOpen > 1)
					index += Direction;
				if(sText[index] == SimbolOpen)
					countOpen++;
				else if(sText[index] == SimbolClose)
				{
					countOpen--;
					if(countOpen == 0)
						return index;
				}

				// Stops at either text end so the loop never steps outside the string.
				if(index == sText.Length - 1 || index == 0)
					return -1;
				index += Direction;
			}

			return -1;
		}

		/// <summary>
		/// Check in the text there is specified operator 
		/// </summary>
		/// <param name="sText">The text to check</param>
		/// <param name="sWord">An operator text</param>
		/// <returns>True if was</returns>
		public static bool IsFirstWord(ref string sText, string sWord)
		{
			int nPos = 0;
			// Scanning stops where sWord could no longer fit.
			int End = sText.Length - sWord.Length + 1;
			while(nPos < End)
			{
				if(char.IsWhiteSpace(sText[nPos]))
				{
					nPos++;
					continue;
				}
				switch(sText[nPos])
				{
					// SQL comment
					case '-' :
						if(nPos < sText.Length - 1 && sText[nPos+1] == '-')
						{
							while(nPos++ < End)
								if(sText[nPos] == '\n')
									break;
							nPos++;
							continue;
						}
						break;
					// SQL comment
					case '/' :
						if(nPos < sText.Length - 1 && sText[nPos+1] == '*')
						{
							while(nPos++ < End)
								if(sText[nPos] == '/' && sText[nPos-1] == '*')
									break;
							nPos++;
							continue;
						}
						break;
				}
				for(int i = 0; i < sWord.Length; i++)
					if(Char.ToUpperInvariant(sText[nPos+i]) != Char.ToUpperInvariant(sWord[i]))
						return false;
				return true;
			}
			return false;
		}

		/// <summary> Добавляем к стрингу пробелы до нужной длинны </summary>
		/// <param name="sText">Строка которую нужно отбить</param>
		/// <param name="nLength">Длинна которую нужно получить</param>
		/// <returns> строка с нужной длинной </returns>
		public static string LevelString(string sText, int nLength)
		{
			if(sText == null)
				throw new ArgumentNullException("sText");
			if(sText.Length >= nLength)
				return sText;
			return sText + new string(' ', nLength - sText.Length);
		}

		/// <summary> Форматирование списка букв/цифр к выводу на печать </summary>
		/// <param name="arList">Список строк(букв,цифр) типа {0},{1},{2},</param>
		/// <param name="nIntendation">На какой позиции начинать печатать</param>
		/// <returns>
		/// возвращает отформатированную строку например:
		///      0,1,2,
		///      3,4,5
		/// </returns>
		public static string PrintList(string[] arList, int nIntendation)
		{
			return PrintList(arList, nIntendation, 1);
		}

		/// <summary> Форматирование списка букв/цифр к выводу на печать </summary>
		/// <param name="arList">Список строк(букв,цифр) типа {0},{1},{2},</param>
		/// <param name="nIntendation">На какой позиции начинать печатать</param>
		/// <param name="nItemsOnRow">Сколько елементов печатать на одной линии</param>
		/// <returns>
		/// возвращает отформатированную строку например:
		///      0,2,4,
		///      1,3,5
		/// </returns>
		public static string PrintList(string[] arList, int nIntendation, int nItemsOnRow)
		{
			return PrintList(arList, nIntendation, nItemsOnRow, false);
		}

		/// <summary> Форматирование списка букв/цифр к выводу на печать </summary>
		/// <param name="arList">Список строк(букв,цифр) типа {0},{1},{2},</param>
		/// <param name="nIntendation">На какой позиции начинать печатать</param>
		/// <param name="nItemsOnRow">Сколько елементов печатать на одной линии</param>
		/// <param name="bNoRnAfterFirstBracket">По умолчанию стоит что бы скрипт печатался без \r\n после первой скобочки</param>
		/// <returns>
		/// возвращает отформатированную строку например:
		///      (0, 1, 2,
		///       3, 4, 5 )
		/// </returns>
		public static string PrintList(string[] arList, int nIntendation, int nItemsOnRow, bool bNoRnAfterFirstBracket)
		{
			string sFormat = PrintListFormat(arList.Length, nIntendation, nItemsOnRow, bNoRnAfterFirstBracket, false, false);
			return string.Format(sFormat, arList);
		}

		/// <summary> Форматирование списка букв/цифр к выводу на печать </summary>
		/// <param name="nCount">Количество елементов нужных к отоброжению</param>
		/// <param name="nIndentation">На какой позиции начинать печатать</param>
		/// <returns>
		/// возвращает отформатированную строку например:
		///      {0},{1},{2},
		///      {3},{4},{5}
		/// </returns>
		public static string PrintListFormat(int nCount, int nIndentation)
		{
			return PrintListFormat(nCount, nIndentation, 1);
		}

		/// <summary> Форматирование списка букв/цифр к выводу на печать </summary>
		/// <param name="nCount">Количество елементов нужных к отоброжению</param>
		/// <param name="nIndentation">На какой позиции начинать печатать</param>
		/// <param name="nItemsOnRow">Сколько елементов печатать на одной линии</param>
		/// <returns>
		/// возвращает отформатированную строку например:
		///      {0},{2},{4},
		///      {1},{3},{5}
		/// </returns>
		public static string PrintListFormat(int nCount, int nIndentation, int nItemsOnRow)
		{
			return PrintListFormat(nCount, nIndentation, nItemsOnRow, false, false, false);
		}

		/// <summary> Форматирование списка букв/цифр к выводу на печать </summary>
		/// <param name="nCount">Количество елементов нужных к отоброжению</param>
		/// <param name="nIndentation">На какой позиции начинать печатать</param>
		/// <param name="nItemsOnRow">Сколько елементов печатать на одной линии</param>
		/// <param name="bNoRnAfterFirstBracket">По умолчанию стоит что бы скрипт печатался без \r\n после первой скобочки</param>
		/// <returns>
		/// возвращает отформатированную строку например:
		///      ( {0}, {1}, {2},
		///        {3}, {4}, {5} )
		/// </returns>
		public static string PrintListFormat(int nCount, int nIndentation, int nItemsOnRow,
			bool bNoRnAfterFirstBracket, bool bNoBrackets, bool bNoIndentationAtBegin)
		{
			string sIndent = new string(' ', nIndentation);
			StringBuilder strBuilder = new StringBuilder();
			if (!bNoIndentationAtBegin)
			{
				if(bNoRnAfterFirstBracket) 
				{
					strBuilder.Append(sIndent);
				}
				else
				{
					strBuilder.Append(" ");
				}
			}
			if (!bNoBrackets)
			{
				strBuilder.Append("(");
			}
			for(int i = 0; i < nCount; i++)
			{
				// With a single item no line break is added, so the list stays on one line.
				if(nCount > 1 && i % nItemsOnRow == 0)
				{
					if(!bNoRnAfterFirstBracket || i > 0)
					{
						strBuilder.Append("\r\n");
						strBuilder.Append(sIndent);
					} 
					else if (i > 0 || !bNoIndentationAtBegin)
					{
						strBuilder.Append(" ");
					}
				}
				else if (i > 0 || !bNoIndentationAtBegin)
				{
					strBuilder.Append(" ");
				}
				strBuilder.Append("{");
				strBuilder.Append(i);
				strBuilder.Append("}");
				if(i < nCount - 1)
					strBuilder.Append(",");
			}
			if (!bNoBrackets)
			{
				strBuilder.Append(" )");
			}

			return strBuilder.ToString();
		}

		/// <summary>
		/// Wraps lines once the running length reaches nRowLength; a row may exceed it by the last
		/// item added.
		/// </summary>
		public static string PrintListWithFixedRowLen(IList<string> ilList, int nIndentation, int nRowLength)
		{
			string sIndent = new string(' ', nIndentation);
			StringBuilder strBuilder = new StringBuilder(sIndent);
			int nCurrentRowLength = 0;
			for(int i = 0; i < ilList.Count; i++)
			{
				if(ilList[i] == null)
					throw new ArgumentException("List contain null element.");
				if(nCurrentRowLength >= nRowLength)
				{
					strBuilder.Append("\r\n");
					strBuilder.Append(sIndent);
					nCurrentRowLength = 0;
				}
				strBuilder.Append(ilList[i]);
				nCurrentRowLength += ilList[i].Length;
				if(i < ilList.Count - 1)
				{
					strBuilder.Append(", ");
					nCurrentRowLength += 2;
				}
			}
			return strBuilder.ToString();
		}

		/// <summary> Форматирование списка обектов для печати </summary>
		/// <param name="icoll2Print">Количество елементов нужных к отоброжению</param>
		/// <param name="nIndentation">На какой позиции начинать печатать</param>
		/// <param name="indQuoting">Как печатать имена обектов</param>
		/// <returns>возвращает отформатированную строку</returns>
		public static string PrintPrintableList(IEnumerable<ICNSPrintable> icoll2Print, int nIndentation, QuotingTypeInd indQuoting)
		{
			// Reuses the collection when it is already a list to avoid a second enumeration.
			IList<ICNSPrintable> icoll = icoll2Print as IList<ICNSPrintable> ?? icoll2Print.ToList();
			string sFormat = PrintListFormat(icoll.Count, nIndentation);
			return string.Format(sFormat, icoll.Select(p => (object)p.Print(indQuoting)).ToArray());
		}

		/// <summary> Форматирование списка обектов для печати </summary>
		/// <param name="Quoted">Аффективно для RC позволяет выключить \"</param>
		/// <param name="icoll2Print">Количество елементов нужных к отоброжению</param>
		/// <param name="nIndentation">На какой позиции начинать печатать</param>
		/// <param name="indQuoting">Как печатать имена обектов</param>
		/// <returns>возвращает отформатированную строку</returns>
		public static string PrintPrintableList(ArrayList Quoted, ICollection icoll2Print, int nIndentation, QuotingTypeInd indQuoting)
		{
			string sFormat = PrintListFormat(icoll2Print.Count, nIndentation);
			string[] arr = new string[icoll2Print.Count];
			IEnumerator ien = icoll2Print.GetEnumerator();
			for(int i = 0; i < icoll2Print.Count; i++)
			{
				bool pass = false;
				ien.MoveNext();
				ICNSPrintable p = (ICNSPrintable)ien.Current;
				// Items whose position is listed in Quoted are printed without quoting.
				foreach(RenamedColumns ren in Quoted)
				{
					if(i == ren.index)
					{
						arr[i] = p.Print(QuotingTypeInd.quotingNo);
						pass = true;
					}
				}
				if(!pass)
				{
					arr[i] = p.Print(indQuoting);
				}
			}
			return string.Format(sFormat, arr);
		}

		/// <summary> Какой способ котирования использован для имени
		/// важно только для DB2 type DBs</summary>
		/// <param name="sInput">входящая строка</param>
		/// <returns>10 тип квотирования</returns>
		public static string QuoteSingle(string sInput)
		{
			if(sInput == null)
				return null;
			return string.Format("'{0}'", sInput.Replace("'", "''"));
		}

		/// <summary> Какой способ котирования использован для имени
		/// важно только для DB2 type DBs</summary>
		/// <param name="sInput">входящая строка</param>
		/// <returns>10 тип квотирования</returns>
		public static string QuoteDouble(this string sInput)
		{
			// Setting the ToadUseNoQuotes environment variable to "True" disables double quoting;
			// the variable is read once at type load.
			if(string.IsNullOrEmpty(sInput) || IgnoreDoubleQuote == "True")
			     return sInput;
            return string.Format("\"{0}\"", sInput.Replace("\"", "\"\""));
		}

		public static string Quote(string name)
		{
			return Quote(name, false);
		}

		/// <summary> Заключение сущности в двойные кавычки. В параметр force можно
		/// передать True, что бы все что не в двойных кавычках заключить в них
		/// <para> NO FORCE mode all names matched regex constraint "^[A-Z][A-Z0-9_@]*$" are straightforward </para>
		/// </summary>
		/// <param name="name">Name.</param>
		/// <param name="force">Force quotation.</param>
		public static string Quote(string name, bool force) {
			if(name == null)
				return null;

			int len = name.Length;

			// Trailing spaces are dropped; a name of only spaces becomes a single space, which
			// then gets quoted.
			if(len > 1 && name[len - 1] == ' ')
				name = name.TrimEnd(' ');
			if(name == "")
				name = " "; 

			// Upper-case identifiers matching the pattern stay bare; anything else is
			// double-quoted with inner quotes doubled, e.g. Ab becomes "Ab".
			if (force || !Regex.IsMatch(name, @"^[A-Z][A-Z0-9_@]*$"))
			{
				return "\"" + name.Replace("\"", "\"\"") + "\"";
			}
			return name;
		}

		public static string Quote(NodeId id, bool force)
		{
			return string.Join(".", ExpandId(id).Select(name => Quote(name, force)).ToArray());
		}

		/// <summary>
		/// Yields names from the root down, so the joined result reads parent.child.
		/// </summary>
		private static IEnumerable<string> ExpandId(NodeId id) {
			if(id.Parent != null)
				foreach(string s in ExpandId(id.Parent))
					yield return s;
			yield return id.Name;
		}

		/// <summary>
		/// Converts a UI or script name into the stored form: plain words are upper-cased unless
		/// quote is set, a double-quoted name is unquoted and unescaped.
		/// </summary>
		public static string NameToModel(string text, bool quote)
		{
			if(string.IsNullOrEmpty(text))
				return text;

			if(text[text.Length-1] == ' ') {
				text = text.TrimEnd(' ');
				if(text == "")
					return " ";
			}

			if(Regex.IsMatch(text, "^[A-Z_0-9]+$"))
				return text;
			if(Regex.IsMatch(text, "^[a-zA-Z_0-9]+$"))
				return quote ? text : text.ToUpperInvariant();

			Match m = Regex.Match(text, @"^\s*""(?<in>(""""|[^""])+)""$");
			if(m.Success) {
				var str = m.Groups["in"].Value.Replace("\"\"", "\"").TrimEnd(' ');
				// An empty or all-space quoted name is kept as a single space.
				return str.Length==0 ? " " : str;
			}
			return text;
		}

		public static string NameToUI(string name, bool quote)
		{
			if(string.IsNullOrEmpty(name))
				return name;
			int len = name.Length;

			if(len > 1 && name[len - 1] == ' ')
				name = name.TrimEnd(' ');
			if(name=="")
				return quote ? " " : "\" \"";
			if(Regex.IsMatch(name, "^[A-Z_0-9]+$"))
				return name;
			if(Regex.IsMatch(name, "^[a-zA-Z_0-9]+$"))
				return quote ? name : "\"" + name + "\"";//for special stuff

			if(name.Contains("\""))
				return "\"" + name.Replace("\"", "\"\"") + "\"";
			return quote ? name : "\"" + name + "\"";
		}

		public static string QuoteDouble(NodeId sInput)
		{
			IList<string> names = new List<string>();
			while(sInput != null)
			{
				names.Add(sInput.Name);
				sInput = sInput.Parent;
			}
			// Names were gathered child first, so they are reversed before joining.
			return string.Join(".", names.Reverse().Select(n => QuoteDouble(n)).ToArray());
		}

		/// <summary> Какой способ котирования использован для имени
		/// важно только для DB2 type DBs</summary>
		/// <param name="sInput">входящая строка</param>
		/// <param name="bToUpper">В какой регистр конвертировать если true по умолчанию в ToUpper</param>
		/// <returns></returns>
		public static string UnQuoteDouble(string sInput, bool bToUpper)
		{
			if (sInput == null)
				return null; 
			string sAdj = sInput.Trim();
			// Only a name starting and ending with a double quote is unquoted; otherwise the
			// untrimmed input is returned.
			if(IsDblQuoted(sAdj))
				// пример sInput="""a""b" вернуть нужно "a""b"
				return sAdj.Substring(1, sAdj.Length - 2).Replace("\"\"", "\"");
			else
				return bToUpper ? sInput.ToUpperInvariant() : sInput;
		}

		/// <summary> Check on type of котирования was used to java </summary>
		/// <param name="sName">input name witch it is necessary to check</param>
		/// <returns>True if was</returns>
		private static bool IsDblQuoted(string sName)
		{
			if(string.IsNullOrEmpty(sName))
				return false; 
			return sName[0] == '"' && sName[sName.Length - 1] == '"';
		}

		/// <summary> Translate to unque view </summary>
		/// <param name="sName">Unquoted name.</param>
		/// <param name="indDB">On which type DB action is required</param>
		/// <returns>Quoted name in string</returns>
		public static string QuoteForScripting(string sName, DBInd indDB)
		{
			switch(indDB)
			{
				case DBInd.SQLB :
					return string.Format("[{0}]", sName.Replace("]", "]]"));
				case DBInd.MySQL :
					return string.Format("`{0}`", sName.Replace("`", "``"));
				default:
					return QuoteDouble(sName);
			}
		}

		private static Regex GetRegexQuotesTest(DBInd indDB, bool bOnlyForbidden) {
			if(indDB == DBInd.DB2 || indDB == DBInd.FullDB2) {
				if(bOnlyForbidden) {
					// Regexes are created lazily and cached in statics.
					if(s_regexQuotesNeededDB2OnlyForbiddenSymbols == null)
						s_regexQuotesNeededDB2OnlyForbiddenSymbols = new Regex(@"[^A-Za-z0-9_#$@]|^[0-9_@]");
					return s_regexQuotesNeededDB2OnlyForbiddenSymbols;
				}
				else {
					if(s_regexQuotesNeededDB2 == null)
						s_regexQuotesNeededDB2 = new Regex(@"[^A-Z0-9_#$@]|^[0-9_@]");
					return s_regexQuotesNeededDB2;
				}
			}
			return null;
		}
		/// <summary> If any reserved symbol included "\" will be added at begin and end of Name
		/// If any letter in lower case "\" will be added at begin and end of Name</summary>
		/// <remarks>
		/// In DB2 environment you can create a table named table, email@abc.com, select with column name "long name" (with doublequotes).
		/// This will still be a valid table name in DB2 (if you read DB2's naming rules, we always represent user objects in double quotes in our source/model)
		/// MS SQL Server only quotes if something like brackets or a "." is in the name, 
		/// and PostgreSql may require things to be quoted if the name contain any lower case letters
		/// If a name is quotable/delimited in SQL Server, it may be quoting invalid data; MS SQL may quote if the name contains a ";symbol - which it normaly wouldn't consider invalid, but the default quoting character may conflict. 
		/// </remarks>
		/// <param name="sName">Name to check</param>
		/// <param name="indDB">What DB Engine the name belong to</param>
		/// <param name="indQuoting">How to quote</param>
		/// <returns></returns>
		public static string QuoteForScripting(string sName, DBInd indDB, QuotingTypeInd indQuoting) {
            if (string.IsNullOrEmpty(sName))
                return string.Empty;
			if(indDB == DBInd.DB2 || indDB == DBInd.FullDB2) {
				switch(indQuoting) {
					case QuotingTypeInd.quotingNo :
						return sName.TrimEnd();
					case QuotingTypeInd.forceQD :
					case QuotingTypeInd.forceQDPrint:
						return QuoteDouble(sName);
					case QuotingTypeInd.Normal :
						if(GetRegexQuotesTest(indDB, false).IsMatch(sName))
							return QuoteDouble(sName);
						return sName;
				}
			}
			else {
				return QuoteForScripting(sName, indDB);
			}
			// Reached only for a quoting kind not handled above, returning the name unchanged.
			return sName;
		}

		/// <summary> Translate from unquoted view </summary>
		/// <param name="inPut">Unquoted name</param>
		/// <param name="fullString">Quoted name</param>
		/// <returns>True if was</returns>
		public static bool GetQuotes(string inPut, string fullString)
		{
			int i = inPut.Length;
			if(fullString[0] != '"')
			{
				return false;
			}
			if(fullString[i+1] == '"')
			{ 
				return true;
			}
			return false;
		}

		/// <summary> Очень примитивная проверка. Может что поумнее нужно напридумать? </summary>
		/// <param name="s1">Первая строка</param>
		/// <param name="s2">Вторая строка</param>
		/// <returns>True if s1 == s2</returns>
		public static bool StringsEqual(string s1, string s2)
		{
			return (string.IsNullOrEmpty(s1) && string.IsNullOrEmpty(s2)) || s1 == s2;
		}

		/// <summary>Заполняет словари для конвертации
		/// </summary>
		private static void InitHexDictionaries()
		{
			s_dictHexStringValues = new Dictionary<byte, string>(256);
			s_dictHexByteValues = new Dictionary<string, byte>(256);
			// The loop stops at 254 because a byte counter would wrap at 255; 255 is added after
			// the loop.
			for (byte byteVal = 0; byteVal < 255; byteVal++)
			{
				// Values below 16 get a leading zero so every entry is two digits, e.g. 10 gives
				// "0A".
				string strVal = (byteVal < 16 ? "0" : "") + byteVal.ToString("X");
				s_dictHexStringValues.Add(byteVal, strVal);
				s_dictHexByteValues.Add(strVal, byteVal);
			}
			//спец. значения для статического и динамического клиентов
			s_dictHexStringValues.Add(255, Byte.MaxValue.ToString("X"));
			s_dictHexByteValues.Add(Byte.MaxValue.ToString("X"), 255);
		}

		/// <summary>Возвращает содержимое внутреннего словаря для кодировки байтов
		/// </summary>
		/// <returns></returns>
		public static Dictionary<byte, string> GetByteHexStringValues()
		{
			// A copy is returned so callers cannot change the shared table.
			return new Dictionary<byte, string>(s_dictHexStringValues);
		}

		/// <summary>Возвращает строку, полученную из шестнадцатиричных представлений байт
		/// </summary>
		/// <param name="arBytes"></param>
		/// <returns></returns>
		public static string StringFromByteArray(byte[] arBytes)
		{           
			StringBuilder sbResult = new StringBuilder(arBytes.Length * 2);
			for (int i = 0; i < arBytes.Length; ++i)
				sbResult.Append(CNSTextHelper.s_dictHexStringValues[arBytes[i]]);
			return sbResult.ToString();
		}

		/// <summary>Возвращает массив байтов, полученный из входной строки
		/// </summary>
		/// <param name="sValue">Строка для конвертации в массив байтов</param>
		public static byte[] StringToByteArray(string sValue)
		{
			// If sValue.Length is odd, might be tricky to decipher
			if ((sValue.Length & 1) > 0)
				throw new ArgumentException("Input string is not valid.");

			// Allocate and fill the result buffer
			byte[] result = new byte[sValue.Length / 2];
			for (int i = 0; i < result.Length; ++i)
				result[i] = s_dictHexByteValues[sValue.Substring(i * 2, 2).ToUpperInvariant()];
			return result;
		}

		/// <summary>
		/// Расширяет выходную строку, заменяя символом ch2Add
		/// </summary>
		/// <param name="sSource">Выходная строка для расширения</param>
		/// <param name="nNewLength">Размер расширенной строки</param>
		public static string ExpandString(string sSource, int nNewLength)
		{
			return ExpandString(sSource, nNewLength, ' ');
		}

		/// <summary>
		/// Расширяет выходную строку, заменяя символом ch2Add
		/// </summary>
		/// <param name="sSource">Выходная строка для расширения</param>
		/// <param name="nNewLength">Размер расширенной строки</param>
		/// <param name="ch2Add">Сисмвол, с которым происходит заполнение пробилов до указанной длины</param>
		public static string ExpandString(string sSource, int nNewLength, char ch2Add)
		{
			if (nNewLength <= sSource.Length)
				return sSource;
			return sSource + new string(ch2Add, nNewLength - sSource.Length);
		}

		/// <summary>
		/// Формирует заголовок для секций скрипта
		/// </summary>
		/// <param name="sRegionHeader">Заголовок</param>
		/// <param name="nWidth">Ширина поля заголовка</param>
		public static string PrintRegionHeader(string sRegionHeader, int nWidth)
		{
			if (sRegionHeader == null || sRegionHeader.Length == 0)
				return string.Empty;
	
			string sTxtHeader = sRegionHeader.Replace("*/", "* /");
			if(nWidth < sTxtHeader.Length)
				nWidth = sTxtHeader.Length;
			return string.Format("\r\n" + new string('-', nWidth - 1) + "\r\n--{0}\r\n" 
				+ new string('-', nWidth - 1) + "\r\n",
				sTxtHeader.Length > nWidth 
				? sTxtHeader 
				: (new string(' ', (nWidth - sTxtHeader.Length) / 2) + sTxtHeader));
		}

		public static string GenerateRandomChars(int nLength)
		{
			int nChA = System.Convert.ToInt32('A');
			int nChZ = System.Convert.ToInt32('Z');
			StringBuilder sbFileExt = new StringBuilder(nLength);
			for (int i = 0; i < (nLength); ++i )
			{
				// Random.Next excludes the upper bound, so 'Z' is never produced.
				sbFileExt.Append(System.Convert.ToChar(s_random.Next(nChA, nChZ)).ToString());
			}
			return sbFileExt.ToString();
		}

		#region TrimBlanksExt
		/// <summary>
		/// Возвращает входную строку, за исключением концевых ',' 
		/// </summary>
		/// <param name="sText">Входная строка</param>
		public static string TrimEndCommas(string sText)
		{
			if (sText == null)
				return null;
			for (int i = sText.Length - 1; i >= 0; i--)
			{
				if (TrimCharCommas(sText[i]))
					continue;
				return i == sText.Length - 1 ? sText : sText.Substring(0, i + 1);
			}
			return string.Empty;
		}

		/// <summary>
		/// Удаляет в StringBuilder концевые ',' 
		/// </summary>
		/// <param name="sbText">Входной StringBuilder</param>
		public static void TrimEndCommas(StringBuilder sbText)
		{
			if (sbText == null)
				return;
			for (int i = sbText.Length - 1; i >= 0; i--)
			{
				if (TrimCharCommas(sbText[i]))
					continue;
				sbText.Length = i + 1;
				return;
			}
		}

		/// <summary>
		/// Возвращает входную строку, за исключением концевых символов пробелов, \n, \t, \r
		/// </summary>
		/// <param name="sText">Входная строка</param>
		public static string TrimEndBlanks(string sText)
		{
			if (sText == null)
				return null;
			for (int i = sText.Length - 1; i >= 0; i--)
			{
				if (TrimCharBlanks(sText[i]))
					continue;
				return i == sText.Length - 1 ? sText : sText.Substring(0, i + 1);
			}
			return string.Empty;
		}

		/// <summary>
		/// Удаляет в StringBuilder концевые символы пробелов, \n, \t, \r
		/// </summary>
		/// <param name="sbText">Входной StringBuilder</param>
		public static void TrimEndBlanks(StringBuilder sbText)
		{
			if (sbText == null)
				return;
			for (int i = sbText.Length - 1; i >= 0; i--)
			{
				if (TrimCharBlanks(sbText[i]))
					continue;
				sbText.Length = i + 1;
				return;
			}
		}

		public static string TrimBlanks(string sText)
		{
			if (sText == null)
				return null;
			return sText.Trim(s_arBlanks);
		}

		/// <summary>
		/// Возвращает True если символ необходимо отбрасывать
		/// </summary>
		/// <param name="ch"></param>
		static bool TrimCharCommas(char ch)
		{
			switch (ch)
			{
				case '\n': case '\t': case '\r': case ' ': case ',':
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Возвращает True если символ необходимо отбрасывать
		/// </summary>
		/// <param name="ch"></param>
		static bool TrimCharBlanks(char ch)
		{
			switch (ch)
			{
				case '\n': case '\t': case '\r': case ' ':
					return true;
				default:
					return false;
			}
		}
		#endregion

		/// <summary>
		/// Возвращает входную строку, за исключением концевых пробелов
		/// </summary>
		/// <param name="sName">Имя для проверки</param>
		public static string TrimEndDB2Name(string sName)
		{
			// A single-character name is returned as is, so " " stays " " instead of being trimmed
			// to empty.
			if (sName == null || sName.Length == 1) // 1 because " " == "" -> so we need an additional check
				return sName;
			sName = sName.TrimEnd(' ');
			return sName == "" ? " " : sName;
		}

		public static string FormatStringRegEx(string sText)
		{
			string Result = string.Empty;
			if(string.Compare(sText, string.Empty) != 0)
			{
				for(int i = 0; i < sText.Length; i++)
				{
					char c = sText[i];
					// Regex metacharacters (and '&') are escaped.
					if(c == '(' | c == ')' | c == '.' | c == '&' | c == '^' | c == '*' | c == '?' | c == '+' | c == '$' |
						c == '|' | c == '[' | c == ']' | c == '{' | c == '}' | c == '\\')
						Result += @"\";
					Result += c.ToString();
				}
			}
			return Result;
		}
	

		/// <summary>
		/// Generates a conjugated contidition to determine a single whisker of grouped parameters in a list of equal-type objects.
		/// </summary>
		/// <param name="objects">The collection of equal-type objects.</param>
		/// <param name="getSchema">Returns schema name of an object.</param>
		/// <param name="getName">Returns procedure name of an object.</param>
		/// <returns>The compiled conjugated <see cref="string">condition</see>.</returns>
		public static string GenerateGroupedSchemaNameClause<T>(IEnumerable<T> objects, Func<T, string> getSchema, Func<T, string> getName)
		{
			return PlEnumerable.Join(
				(from obj in objects
				 orderby getSchema(obj)
				 group obj by getSchema(obj) into schemaGroup
				 select string.Format("{0}={2} AND {1} IN({3})", "{0}", "{1}",
						CNSTextHelper.QuoteSingle(schemaGroup.Key),
							PlEnumerable.JoinToSB(schemaGroup, ",",
								obj => CNSTextHelper.QuoteSingle(getName(obj)))
					)
				),
				"\r\n  OR ");
		}

		public static IList<string> GenerateGroupedSchemaNameClause<T>(ICollection<T> objects, Func<T, string> getSchema, Func<T, string> getName, int maxEntries)
		{
			// Number of chunks of up to maxEntries, rounded up. maxEntries of zero throws
			// DivideByZeroException.
			int partCount = (objects.Count + maxEntries - 1) / maxEntries;
			string[] res = new string[partCount];
			// Sorting by schema before slicing keeps each chunk's groups in schema order.
			List<T> sorted = (from obj in objects
				                orderby getSchema(obj)
				                select obj).ToList();

			for(int i = 0; i < partCount; i++)
			{
				int posStart = i * maxEntries;
				int count = posStart + maxEntries <= sorted.Count ? maxEntries : sorted.Count - posStart;

				res[i] = GenerateGroupedSchemaNameClause(sorted.GetRange(posStart, count), getSchema, getName);
			}
			return res;
		}
	}
}
