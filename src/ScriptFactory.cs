/*
 * Provides a base for script factories. It holds two markers and a regex that find numbered
 * placeholders, plus a field array that FormatClause indexes by the placeholder number. Its
 * virtual hooks by default return null, SQLObject.All or the name unchanged, or do nothing.
 * Subclasses override the hooks; the two-argument FillModel forwards to the three-argument one
 * with bIncludeContent false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Quest.Compare.Schema.Common.PlInterfaces;
using Quest.Compare.General.Sys;
using Quest.Compare.Schema.Common.Pl.Properties;
using Quest.Compare.General.SysInterfaces;

namespace Quest.Compare.Schema.Common.Pl
{
    /// <summary>
    /// Base class for script factories.
    /// </summary>
    public class ScriptFactory
    {
        protected const string c_sLeftBrace  = "C11B31A9C6834f5dBEA7FA34F4B53B69_";
        protected const string c_sRightBrace = "_903F6645772948ec883121849B2E427B";

        /// <summary>
        /// Matches the left marker, one or two digits captured as group 1, then the right marker,
        /// so placeholder numbers 0 to 99 can be written.
        /// </summary>
        protected static Regex s_regexFindAndReplaceInFormatString =
            new Regex(c_sLeftBrace + @"(\d{1,2})" + c_sRightBrace, RegexOptions.Compiled);

        protected enum ScriptModeInd { Objects, Schema, DB }
        protected String[]  m_asFormatClauseFields;
        
        // Class parses formatted string and puts all value from given array into substrings
        // that represent format element
        private String FormatClause(Match m)
        {
            System.Diagnostics.Debug.Assert(AssertConfig.SwitchOn);
            System.Diagnostics.Debug.Assert(m_asFormatClauseFields != null);

            // m_asFormatClauseFields must be set before this runs. The captured digits, for
            // example 7, select element 7, and a number past the array's end throws
            // IndexOutOfRangeException. The signature fits MatchEvaluator, so it can be passed to
            // Regex.Replace.
            return m_asFormatClauseFields[Convert.ToInt32(m.Groups[1].Value)];
        }

        protected class HashIndexMod : HashIndex
        {
            /// <summary>
            /// Exposes the base class's m_hdIndex dictionary directly, so callers read and change
            /// the same instance that HashIndex uses.
            /// </summary>
            public System.Collections.Specialized.HybridDictionary RootDictionary { get { return m_hdIndex; } }
        }

        protected virtual int[] GetDataTables(SQLObject indType, bool bIncludeContent)
        {
            return null;
        } 

        protected virtual string GetSQLCharTypes(SQLObject indType)
        {
            return null;
        }

        protected virtual String[] GetSchemaAndName(int indTable, bool bIncludeContent)
        {
            return null;
        }
        protected virtual SQLObject ConvertSQLObjectToSQLObject(SQLObject sqlobjind)
        {
            return SQLObject.All;
        }
        protected virtual String ConvertSQLNameToString(String sName)
        {
            return sName;
        }
        protected virtual void FillModel(ICollection icolObjs, ScriptModeInd indSMode)
        {
            FillModel(icolObjs, indSMode, false);
        }
        protected virtual void FillModel(ICollection icolObjs, ScriptModeInd indSMode, bool bIncludeContent)
        {
        }

    }

} // namespace Quest.Compare.Schema.Common.Pl
