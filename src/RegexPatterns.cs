/*
 * Holds regular-expression pattern strings for SQL comments, quoted strings and DB2 names,
 * composed from smaller patterns with String.Format and Insert. Several results keep literal {0}
 * and {1} placeholders, which callers fill with group names through String.Format before use.
 */
using System;

using Quest.Compare.General.Sys;
using Quest.Compare.Schema.Common.PlInterfaces;

namespace Quest.Compare.Schema.Common.Pl
{
    public static class RegexPatterns
    {
        /// <summary>
        /// Each lazy match runs from one quote to the next, and the repetition makes a doubled
        /// quote inside, as in 'it''s', part of one match.
        /// </summary>
        const String QUOTES_FORMAT = "({0}.*?{0})+";

        public static readonly String SingleLineSQLComments = @"(--.*?(\n|\z))";
        /// <summary>
        /// Uses a lookahead, so unlike the previous pattern the line break stays out of the match.
        /// </summary>
        public static readonly String SingleLineSQLCommentsWoEnd = @"(--.*?(?=\r|\n|\z))";
        public static readonly String MultiLineComments = @"(/\*.*?\*/)";
        public static readonly String SingleLineComments = @"(//.*?(\n|\z))";
        public static readonly String SQLComments = String.Format("{0}|{1}", SingleLineSQLComments, MultiLineComments);
        /// <summary>
        /// The "{0}" argument is inserted literally, giving "(?&lt;{0}&gt;...)" with the group name
        /// still to be filled.
        /// </summary>
        public static readonly String SQLCommentsLabeled = String.Format("(?<{0}>{1})", "{0}", SQLComments);
        public static readonly String SQLCommentsLabeledWoEnd = String.Format("(?<{0}>{1})", "{0}", String.Format("{0}|{1}", SingleLineSQLCommentsWoEnd, MultiLineComments));

        public static readonly String SingleQuotesPatritioned = 
            String.Format(QUOTES_FORMAT, '\'');

#region SQL Syntax pattern utils for DB2

        public static readonly String SQLWordDelimeters = @"\(\)\*\+\-\.\<\>,\/\;\=\:";
        public static readonly String DB2SQLWordDelimeters = @"\[\]\;" + SQLWordDelimeters;

        public static readonly String DB2SQLNamePattern =
            @"(([\w#@$]+)|(""[^""]*?"")+)";

        /// <summary>
        /// Inserting at index 1 puts the group name right after the first parenthesis, turning the
        /// outer group into a named group.
        /// </summary>
        public static readonly String DB2SQLNamePatternLabeled = 
            DB2SQLNamePattern.Insert(1, "?<{0}>");

        public static readonly String DB2SQLFullNamePattern =
            DB2SQLNamePattern + @"(\s*\.\s*" + DB2SQLNamePattern + @")?";

        /// <summary>
        /// Names the first part with {0} and the optional part after the dot with {1}.
        /// </summary>
        public static readonly String DB2SQLFullNamePattern_Labeled =
            DB2SQLNamePattern.Insert(1, "?<{0}>") + @"(\s*\.\s*" + DB2SQLNamePattern.Insert(1, "?<{1}>") + @")?";

#endregion
    }
}
