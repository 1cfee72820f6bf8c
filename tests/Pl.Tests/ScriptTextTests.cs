/*
 * Checks script assembly. ScriptBuilder collects text in segments bounded by checkpoints, with
 * rollback, keyed blocks, messages, modifiers and build modes. Script actions call back into a
 * pair to write text, and CNSScript puts the messages of all its blocks before their text. The
 * static text helper searches with awareness of comments and quotes, quotes names, matches
 * brackets, compares SQL text and formats numbers and lists. TestPair writes one verb line per
 * operation, so the expected text shows which pair method an action called. Each fact builds its
 * own builders and scripts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

using Quest.Compare.Schema.Common.Pl;
using Quest.Compare.Schema.Common.PlInterfaces;
using Xunit;

namespace Pl.Tests
{
	public class ScriptTextTests
	{
		static readonly string NL = Environment.NewLine;	// AppendLine ends lines the platform's way

		/// <summary>
		/// A plain hashtable is enough as the builder's block store, and tests read the blocks by
		/// key.
		/// </summary>
		class TestBlocks : Hashtable, ICNSOffsetBlocks { }

		/// <summary>
		/// Test pair that writes the verb and its name as one line per method; ScriptCreate returns
		/// null.
		/// </summary>
		class TestPair : ICNSPair
		{
			readonly string m_sName;
			public TestPair(string sName) { m_sName = sName; }
			/// <summary>
			/// The cast requires the builder passed in to be a ScriptBuilder.
			/// </summary>
			void W(IScriptBuilder b, string sWhat) { ((ScriptBuilder)b).AppendLine(sWhat + " " + m_sName); }
			public string ScriptCreate(IScriptBuilder b, bool bFull = false) { W(b, "CREATE"); return null; }
			public void ScriptDrop(IScriptBuilder b) { W(b, "DROP"); }
			public void ScriptAlter(IScriptBuilder b) { W(b, "ALTER"); }
			public void Script(IScriptBuilder b) { W(b, "SYNC"); }
			public void ScriptRefresh(IScriptBuilder b) { W(b, "REFRESH"); }
			public void ScriptRestoreSource(IScriptBuilder b) { W(b, "RESTORE"); }
			public void ScriptRecreateSource(IScriptBuilder b) { W(b, "RECREATE"); }
		}

		// T1
		[Fact]
		public void Builder_Rollback_Returns_To_The_Checkpoint()
		{
			var sb = new ScriptBuilder();
			sb.Append("a;");
			int nCheck = sb.Checkpoint();
			sb.AppendLine("b;");
			sb.Rollback();
			// Checkpoint returns the current length, 2 after "a;". A rollback without an argument
			// returns there, dropping "b;" and its line end.
			Assert.Equal(2, nCheck);
			Assert.Equal("a;", sb.BuiltScript);
		}

		[Fact]
		public void Builder_Segments_Rollbacks_Keys_Messages_And_Modes()
		{
			var sb = new ScriptBuilder();
			sb.Append("x");
			sb.Rollback();                       // no checkpoint: everything goes
			Assert.Equal("", sb.BuiltScript);
			Assert.Equal(0, sb.Checkpoint());    // none recorded at length 0
			// A null format provider is accepted, and the arguments fill the format.
			sb.AppendFormat(null, "{0}-{1};", 1, 2);
			int n1 = sb.Checkpoint();
			// Plain Append does no formatting, so braces stay literal, and a null string adds
			// nothing.
			sb.Append("{no args}");
			sb.Append((string)null);
			int n2 = sb.Checkpoint();
			sb.AppendLine("t");
			// BuiltScriptList splits the text at the checkpoints: one segment for each checkpoint,
			// plus the open tail.
			Assert.Equal(new[] { "1-2;", "{no args}", "t" + NL }, sb.BuiltScriptList);
			sb.Rollback(3);                      // not a checkpoint: ignored
			// The length is unchanged: n2, plus the "t", plus the line end.
			Assert.Equal(n2 + 1 + NL.Length, sb.Length);
			sb.Rollback(n1);                     // cuts the text after it and every later checkpoint
			sb.Append("u;");                     // the checkpoint stays at the new end
			Assert.Equal(new[] { "1-2;", "u;" }, sb.BuiltScriptList);
			sb.Rollback(0);
			Assert.Equal("", sb.BuiltScript);

			var blocks = new TestBlocks();
			sb.Blocks = blocks;
			sb.Append("k", "ignored;");          // keys only count when synchronising
			sb.GenerationMode = ScriptGenerationMode.ForSynchronization;
			sb.Append("k", "a");
			sb.AppendLine("k", "b");
			// Keyed text always reaches the script, but it reaches the block only in
			// synchronisation mode. The block also gets no line end from AppendLine.
			Assert.Equal("ab", blocks["k"]);
			Assert.Equal("ignored;ab" + NL, sb.ToString());
			// SchemaDirection starts true and turns false once Direction is set.
			Assert.True(sb.SchemaDirection);
			sb.Direction = true;
			Assert.False(sb.SchemaDirection);

			sb.AddMessage("one\r\ntwo");
			sb.AddMessage("one\r\ntwo");
			sb.AddMessage("three");
			// A repeated message is not stored twice. A line break inside a message becomes two
			// blanks, and each message prints as a -- line.
			Assert.Equal("-- one  two\r\n-- three\r\n", sb.Messages);
			Assert.Equal("", ScriptBuilder.FormatMessage(""));

			var mod = (ScriptModifier)3;
			// SetModifier without a value stores true under that key.
			sb.SetModifier(mod);
			Assert.Equal(true, sb.GetModifier(mod));
			sb.SetModifier(mod, new ArrayList { 1 });
			// Adding to the copy's list leaves the original with one item, so the list is not
			// shared. The copy has no text, but it keeps the messages and the direction.
			var copy = (ScriptBuilder)sb.CopyProperties();
			((ArrayList)copy.GetModifier(mod)).Add(2);
			Assert.Single((ArrayList)sb.GetModifier(mod));
			Assert.Equal("", copy.BuiltScript);
			Assert.Equal(sb.MessagesList, copy.MessagesList);
			Assert.True(copy.Direction);
			sb.ClearModifier(mod);
			Assert.Null(sb.GetModifier(mod));

			sb.SetNewBuildMode(ScriptBuildMode.InsideBlock);
			sb.InitBuilder();                    // inside a block the text is kept
			Assert.Equal("ignored;ab" + NL, sb.BuiltScript);
			// The restore returns to the mode that SetNewBuildMode saved.
			sb.RestoreOldBuildMode();
			sb.RestoreOldBuildMode();            // empty stack keeps the mode
			Assert.Equal(ScriptBuildMode.Normal, sb.BuildMode);
			// In Normal mode InitBuilder clears the text and the messages.
			sb.InitBuilder();
			Assert.Equal("", sb.BuiltScript);
			Assert.Empty(sb.MessagesList);

			var other = new ScriptBuilder();
			other.Append("p;");
			other.Checkpoint();
			other.Append("q;");
			other.Blocks = new TestBlocks { { "o", "p;" } };
			// Appending another builder adds its segments and merges its blocks into this
			// builder's store.
			sb.Append(other);
			Assert.Equal(new[] { "p;", "q;" }, sb.BuiltScriptList);
			Assert.Equal("p;", blocks["o"]);
			// ClearText also empties the block store.
			sb.ClearText();
			Assert.Empty(blocks);
		}

		// T2
		[Fact]
		public void Script_Gives_Header_Messages_Then_Pair_Lines()
		{
			var sb = new ScriptBuilder();
			var script = new CNSScript();
			// The flagged comment becomes messages, one -- line per source line, and a blank line
			// then separates them from the pairs' output.
			script.AddBlock("b1", new List<IScriptAction> {
				new ScriptActionComment("Sync two\r\ntables", true),
				new ScriptActionSync(new TestPair("T1"), sb),
				new ScriptActionSync(new TestPair("T2"), sb) });
			Assert.Equal("-- Sync two\r\n-- tables\r\n\r\nSYNC T1" + NL + "SYNC T2" + NL, script.Text);
		}

		[Fact]
		public void Actions_Call_Their_Pair_Method_And_Blocks_Split_Outside_Quotes()
		{
			var pair = new TestPair("X");
			var sb = new ScriptBuilder();
			var actions = new ScriptActionPair[] {
				new ScriptActionCreate(pair, sb), new ScriptActionDrop(pair, sb), new ScriptActionAlter(pair, sb),
				new ScriptActionRefresh(pair, sb), new ScriptActionRestoreSource(pair, sb),
				new ScriptActionRecreateSource(pair, sb, "-- head|") };
			// Each action calls its matching pair method, and RecreateSource puts its header in
			// front.
			Assert.Equal(new[] { "CREATE X", "DROP X", "ALTER X", "REFRESH X", "RESTORE X", "-- head|RECREATE X" },
				actions.Select(a => a.ToString().Replace(NL, "")));
			Assert.Equal(new[] { ScriptActionType.Create, ScriptActionType.Drop, ScriptActionType.Alter,
				ScriptActionType.Refresh, ScriptActionType.RestoreSource, ScriptActionType.RecreateSource },
				actions.Select(a => a.ActionType).ToArray());
			Assert.Same(actions[0].GetScript(), actions[0].GetScript());    // built once
			Assert.Same(pair, actions[0].Pair);

			// A custom action's text is its only script line; it has no pair and no messages.
			var custom = new ScriptActionCustom("GRANT;");
			Assert.Equal(ScriptActionType.Custom, custom.ActionType);
			Assert.Equal(new[] { "GRANT;" }, custom.GetScript());
			Assert.Null(custom.Pair);
			Assert.Empty(custom.Messages);
			// Without the flag, a comment is plain text: it adds no messages, and Add appends more
			// text.
			var comment = new ScriptActionComment("-- plain\r\n");
			comment.Add("-- more\r\n");
			Assert.Empty(comment.Messages);

			var script = new CNSScript();
			script.AddBlock("a", new List<IScriptAction> { new ScriptActionComment("same", true), comment });
			script.AddBlock("b", new ScriptActionComment("same", true));
			script.AddBlock("c", "INSERT;");
			// Messages from every block come first, without merging repeats across blocks, then a
			// blank line, then the blocks' text in order.
			Assert.Equal("-- same\r\n-- same\r\n\r\n-- plain\r\n-- more\r\nINSERT;", script.Text);
			var noMessages = new CNSScript();
			noMessages.AddBlock("c", "INSERT;");
			// With no messages, no blank line goes before the text.
			Assert.Equal("INSERT;", noMessages.Text);

			var block = new CNSScriptBlock("s", new List<string> { "A 'x;y';", "/* ; */ B;" });
			var found = block.Split(";", new List<char> { '\'' });
			Assert.Equal(new[] { 7, 17 }, found.Keys);
			Assert.Equal("", block.Messages);
			Assert.Throws<ArgumentNullException>(() => block.Split(null, null));
		}

		// T3
		[Fact]
		public void FindNonCommented_Skips_Comments_And_Quotes_And_Finds_Whole_Words()
		{
			string sText = "drop t; -- drop a\n/* drop b */ 'drop' drops \"drop\" drop";
			var quotes = CNSTextHelper.GetQuotesList(DBInd.DB2);
			var found = CNSTextHelper.FindNonCommented(sText, "drop", quotes, true, false);
			Assert.Equal(new[] { 0, sText.Length - 4 }, found.Keys);
			// With null quotes and the first flag false, quoted text and "drops" are found too;
			// text inside comments still is not.
			found = CNSTextHelper.FindNonCommented(sText, new[] { "DROP", "t" }, null, false, false);
			Assert.Equal(new[] { 0, 5, 32, 38, 45, 51 }, found.Keys);
			// With the second flag set, the uppercase DROP finds nothing in the lowercase text.
			Assert.Empty(CNSTextHelper.FindNonCommented(sText, "DROP", quotes, true, true));
			// With these extra arguments the x at 4, after the b, is not reported.
			found = CNSTextHelper.FindNonCommented("x b x x", "x", null, true, false, false, "|b x", true);
			Assert.Equal(new[] { 0, 6 }, found.Keys);
			// Only the match at 0 comes back, not the one at 2.
			Assert.Equal(new[] { 0 }, CNSTextHelper.FindNonCommented("x x", "x", null, true, false, true, null).Keys);
			Assert.Throws<ApplicationException>(() => CNSTextHelper.FindNonCommented("a", "(", null, false, false));
			// MySQL quoting includes backticks, so only the ; at 4 is found.
			Assert.Equal(new[] { 4 }, CNSTextHelper.FindNonCommented("a`;`;", ";", CNSTextHelper.GetQuotesList(DBInd.MySQL), false, false).Keys);

			// Leading comments are skipped and case is ignored when checking the first word.
			Assert.True(CNSTextHelper.IsFirstWord(ref sText, "DROP"));
			string sLater = "-- c\n/* d */ create";
			Assert.True(CNSTextHelper.IsFirstWord(ref sLater, "create"));
			Assert.False(CNSTextHelper.IsFirstWord(ref sLater, "drop"));

			// The labeled DB2 pattern captures a schema with doubled quotes and the name, with
			// blanks allowed around the dot.
			var m = Regex.Match("\"My\"\"S\" . TAB", "^" + string.Format(RegexPatterns.DB2SQLFullNamePattern_Labeled, "s", "n") + "$");
			Assert.Equal("\"My\"\"S\"", m.Groups["s"].Value);
			Assert.Equal("TAB", m.Groups["n"].Value);
		}

		[Fact]
		public void Names_Quote_And_Unquote_And_Brackets_Pair()
		{
			string sQuoted = CNSTextHelper.QuoteDouble("a\"b");
			Assert.Equal("\"a\"\"b\"", sQuoted);
			// Leading blanks are skipped and doubled quotes are undone; with the flag set, an
			// unquoted name is upper-cased.
			Assert.Equal("a\"b", CNSTextHelper.UnQuoteDouble(" " + sQuoted, true));
			Assert.Equal("ABC", CNSTextHelper.UnQuoteDouble("abc", true));
			Assert.Equal("a\"b", CNSTextHelper.NameToModel(sQuoted, false));
			Assert.Equal(sQuoted, CNSTextHelper.NameToUI("a\"b", true));
			Assert.Equal("ABC", CNSTextHelper.NameToModel("abc", false));
			// For DB2 a lowercase name is quoted and an uppercase name with an underscore stays
			// bare; forceQD quotes even a plain uppercase name.
			Assert.Equal("\"abc\"", CNSTextHelper.QuoteForScripting("abc", DBInd.DB2, QuotingTypeInd.Normal));
			Assert.Equal("A_B", CNSTextHelper.QuoteForScripting("A_B", DBInd.DB2, QuotingTypeInd.Normal));
			Assert.Equal("\"A\"", CNSTextHelper.QuoteForScripting("A", DBInd.FullDB2, QuotingTypeInd.forceQD));
			// SQLB uses square brackets and doubles a ] inside.
			Assert.Equal("[a]]b]", CNSTextHelper.QuoteForScripting("a]b", DBInd.SQLB));
			Assert.Equal("\"S\".\"T\"", CNSTextHelper.Quote(NodeId.Create(NodeId.Create("S", SQLObject.Schema), NodeId.Create("T", SQLObject.Table)), true));
			Assert.Equal("'it''s'", CNSTextHelper.QuoteSingle("it's"));
			// Three blanks are quoted as one.
			Assert.Equal("\" \"", CNSTextHelper.Quote("   "));

			var none = CNSTextHelper.FinderOption.None;
			// Nesting is counted: the [ at 0 pairs with the ] at 6. An unclosed bracket gives -1.
			Assert.Equal(6, CNSTextHelper.FindPairBracket("[a[b]c]", 0, none));
			Assert.Equal(7, CNSTextHelper.FindPairBracket("[a[b]]c]", 0, none));
			Assert.Equal(-1, CNSTextHelper.FindPairBracket("[a[b]", 0, none));
			// Starting on a closing bracket searches backward, to the ( at 0.
			Assert.Equal(0, CNSTextHelper.FindPairBracket("(a(b))", 5, none));
			// Without options, quotes are not special, so the ) at 3 is taken.
			Assert.Equal(3, CNSTextHelper.FindPairBracket("(a')'b)", 0, none));
			var skip = CNSTextHelper.FinderOption.IgnoreTextInSingleQuotes | CNSTextHelper.FinderOption.IgnoreTextInSqlComments;
			// The ) in quotes and the ) after -- up to the line end are skipped, giving 11.
			Assert.Equal(11, CNSTextHelper.FindPairBracket("(a')'--)\n b)", 0, skip));
			Assert.Equal(7, CNSTextHelper.FindPairBracket("(/*)*/ )", 0, skip));
			var all = skip | CNSTextHelper.FinderOption.IgnoreTextInDoubleQuotes;
			// An unterminated quote or comment gives -1.
			Assert.Equal(new[] { -1, -1, -1, -1 }, new[] { "(a'b", "(a \"b", "(a --b", "(x /* y" }.Select(s => CNSTextHelper.FindPairBracket(s, 0, all)));
			Assert.Equal(-1, CNSTextHelper.FindPairBracket("a'b)", 3, CNSTextHelper.FinderOption.IgnoreTextInSingleQuotes));
			// Starting on ) with these skip options throws, and a start that is not on a bracket
			// throws ApplicationException.
			Assert.Throws<NotImplementedException>(() => CNSTextHelper.FindPairBracket("(a)", 2, skip));
			Assert.Throws<ApplicationException>(() => CNSTextHelper.FindPairBracket("a", 0, none));
		}

		[Fact]
		public void Compare_Formats_Layout_Hex_Trim_And_Grouped_Clause()
		{
			// With all three flags, the comment is dropped and case and blank runs are ignored
			// outside the literals.
			Assert.True(CNSTextHelper.AreTexstsEquals("select 'A'  from t -- x", "SELECT 'A' FROM T", true, true, true, DBInd.DB2));
			// Case inside a literal still counts.
			Assert.False(CNSTextHelper.AreTexstsEquals("select 'a'", "SELECT 'A'", true, true, DBInd.DB2));
			// With blanks ignored, blank runs inside comment text collapse as well.
			Assert.True(CNSTextHelper.AreTexstsEquals("a -- x  y", "a --  x y", false, true, DBInd.DB2));
			Assert.False(CNSTextHelper.AreTexstsEquals("a  b", "a b", true, false, DBInd.DB2));
			Assert.False(CNSTextHelper.AreTexstsEquals("a", null, false, false));
			// Norm drops comments, collapses blanks and upper-cases.
			Assert.Equal("SELECT A FROM T", CNSTextHelper.Norm("select  a -- c\n from T"));

			// 90 is not a whole number of minutes and stays bare; 120, 7200 and 86400 are whole
			// minutes, hours and a day.
			Assert.Equal(new[] { "90", "2 MINUTES", "2 HOURS", "1 DAY" }, new long[] { 90, 120, 7200, 86400 }.Select(CNSTextHelper.IntToTime));
			// 3145728 = 3 × 1048576 gives 3M. IntToKbMb stops at M, so 1073741824 gives 1024M;
			// 1500 is not a multiple of 1024 and stays bare.
			Assert.Equal("3M", CNSTextHelper.IntToKbMbGb(3145728L, true));
			Assert.Equal("1G", CNSTextHelper.IntToKbMbGb(1073741824L, true));
			Assert.Equal("1024M", CNSTextHelper.IntToKbMb(1073741824L));
			Assert.Equal("1024K", CNSTextHelper.IntToKb(1048576, true));
			Assert.Equal("1500", CNSTextHelper.IntToKbMb(1500));
			// With false, 1536 is shown as a fraction of a kilobyte in the current culture's "f"
			// format.
			Assert.Equal(1.5.ToString("f") + "K", CNSTextHelper.IntToKbMb(1536, false));
			// Conversion runs both ways; an unknown suffix or a non-number throws
			// ArgumentException.
			Assert.Equal("2048", CNSTextHelper.ConvertLength("2k"));
			Assert.Equal("2K", CNSTextHelper.ConvertLength("2048"));
			Assert.Throws<ArgumentException>(() => CNSTextHelper.ConvertLength("2X"));
			Assert.Throws<ArgumentException>(() => CNSTextHelper.ConvertLength("zM"));

			Assert.Equal(" (\r\n  a, b,\r\n  c )", CNSTextHelper.PrintList(new[] { "a", "b", "c" }, 2, 2));
			Assert.Equal("  ( {0}, {1},\r\n  {2} )", CNSTextHelper.PrintListFormat(3, 2, 2, true, false, false));
			Assert.Equal(" aa, \r\n bb, \r\n cc", CNSTextHelper.PrintListWithFixedRowLen(new[] { "aa", "bb", "cc" }, 1, 4));
			string s1 = "a\r\nb\n", s2 = null;
			// The null s2 is padded with line breaks to the two lines of s1.
			CNSTextHelper.LevelBlocks(ref s1, ref s2);
			Assert.Equal("\r\n\r\n", s2);
			Assert.Equal("ab  ", CNSTextHelper.LevelString("ab", 4));

			var bytes = new byte[] { 0, 10, 254, 255 };
			// Each byte becomes two uppercase hex digits. Parsing accepts lowercase, and an odd
			// length throws.
			Assert.Equal("000AFEFF", CNSTextHelper.StringFromByteArray(bytes));
			Assert.Equal(bytes, CNSTextHelper.StringToByteArray("000afeff"));
			Assert.Throws<ArgumentException>(() => CNSTextHelper.StringToByteArray("abc"));

			string sMeta = "a+b$[c]|{d}\\(.)";
			// The escaped text matches itself literally, metacharacters included.
			Assert.Matches("^" + CNSTextHelper.FormatStringRegEx(sMeta) + "$", sMeta);

			// Trailing commas, blanks and line breaks are all removed.
			Assert.Equal("a", CNSTextHelper.TrimEndCommas("a, \r\n,"));
			Assert.Equal("", CNSTextHelper.TrimEndBlanks(" \t"));
			var sbText = new StringBuilder("a,b \r\n");
			CNSTextHelper.TrimEndBlanks(sbText);
			Assert.Equal("a,b", sbText.ToString());
			// Trailing blanks are trimmed, but a name of only blanks keeps one.
			Assert.Equal(new[] { "ab", " ", " " }, new[] { "ab  ", "   ", " " }.Select(CNSTextHelper.TrimEndDB2Name));
			Assert.Equal("\r\n----\r\n-- ab\r\n----\r\n", CNSTextHelper.PrintRegionHeader("ab", 5));

			var objs = new[] { Tuple.Create("S2", "b"), Tuple.Create("S1", "a"), Tuple.Create("S1", "c'd") };
			// Objects are grouped by schema in sorted order, with apostrophes doubled, and the
			// groups are joined by OR lines.
			Assert.Equal("{0}='S1' AND {1} IN('a','c''d')\r\n  OR {0}='S2' AND {1} IN('b')",
				CNSTextHelper.GenerateGroupedSchemaNameClause(objs, o => o.Item1, o => o.Item2));
			// With the last argument 2, each schema's clause is a separate string. A repeated
			// object still gives two strings, and no objects give an empty list.
			Assert.Equal(new[] { "{0}='S1' AND {1} IN('a','c''d')", "{0}='S2' AND {1} IN('b')" },
				CNSTextHelper.GenerateGroupedSchemaNameClause(objs, o => o.Item1, o => o.Item2, 2));
			Assert.Equal(2, CNSTextHelper.GenerateGroupedSchemaNameClause(objs.Concat(objs.Take(1)).ToList(), o => o.Item1, o => o.Item2, 2).Count);
			Assert.Empty(CNSTextHelper.GenerateGroupedSchemaNameClause(new Tuple<string, string>[0], o => o.Item1, o => o.Item2, 2));
		}
	}
}
