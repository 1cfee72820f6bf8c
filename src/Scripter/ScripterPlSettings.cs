/*
 * Holds the scripter's option values on top of the generic external settings base, keyed by
 * ScripterOptionInd. The constructor seeds defaults through the base's SetOption, and SwitchOption
 * overrides the base's translation of each scripter option into the shared PlOptionIdx space.
 * Options without a case in that translation resolve to PlOptionIdx.None.
 */
using System;

using Quest.Compare.Schema.Common.PlInterfaces;
using Quest.Compare.Schema.Common.PlInterfaces.Scripter;

namespace Quest.Compare.Schema.Common.Pl.Scripter
{
	/// <summary>
	/// Marked serializable so whole settings instances, including the values the base stores, can
	/// pass through .NET serialization.
	/// </summary>
	[Serializable]
	public class ScripterPlSettings : ExternalPlSettingsBase<ScripterOptionInd>, IScripterPlSettings
	{
		public ScripterPlSettings()
		{
			// Init runs on every construction, so a fresh instance starts from the defaults below
			// instead of unset values.
			Init();
		}

		/// <summary>
		/// Seeds 21 options; enum members not listed here, such as ChkIndex or ChkTriggers, keep
		/// whatever the base gives an option that was never set.
		/// </summary>
		private void Init()
		{
			// The seeded values mix bools, strings and a ScriptState enum, so SetOption takes
			// values of differing types per option.
			SetOption(ScripterOptionInd.Eol, true);
			SetOption(ScripterOptionInd.ChoiceDisplay, "?");
			SetOption(ScripterOptionInd.XmlEnabled, false);
			SetOption(ScripterOptionInd.ChkAllInSchemaScript, false);
			SetOption(ScripterOptionInd.ChkExtProps, false);
			SetOption(ScripterOptionInd.OptSchemaBind, true);
			SetOption(ScripterOptionInd.ChkCheckScript, false);
			// LvwScriptState is seeded with an enum value rather than a bool, so readers of this
			// option must expect a ScriptState.
			SetOption(ScripterOptionInd.LvwScriptState, ScriptState.Enable);
			// ExtPropMessage holds text, not a flag, and the default begins with the "--"
			// line-comment marker.
			SetOption(ScripterOptionInd.ExtPropMessage, "-- Extended alter is restricted.");
			SetOption(ScripterOptionInd.ChkDefaults, true);
			SetOption(ScripterOptionInd.ChkWithObjectTitle, true);
			SetOption(ScripterOptionInd.ChkWithSchemaScript, false);
			SetOption(ScripterOptionInd.OptSchemaPrefix, true);
			SetOption(ScripterOptionInd.ChkLassoMode, false);
			SetOption(ScripterOptionInd.ChkEncryption, false);
			SetOption(ScripterOptionInd.ChkDistinctFileIfeExists, false);
			SetOption(ScripterOptionInd.ChkWithTimeStamp, false);
			SetOption(ScripterOptionInd.ChkIsFullName, false);
			SetOption(ScripterOptionInd.ChkDependents, false);
			SetOption(ScripterOptionInd.ChkExtraExtendedProperties, false);
			SetOption(ScripterOptionInd.ChkWriteToFile, false);
		}

		/// <summary>
		/// Pure lookup with no state: each case returns at once. For example,
		/// SwitchOption(ScripterOptionInd.Eol) yields PlOptionIdx.Quotedidentifier, so the pairing
		/// comes from this table, not from matching names. No two cases return the same PlOptionIdx
		/// member.
		/// </summary>
		protected override PlOptionIdx SwitchOption(ScripterOptionInd indOption)
		{
			switch (indOption)
			{
				case ScripterOptionInd.ChoiceDisplay: return PlOptionIdx.Leadingexpression;
				case ScripterOptionInd.ChkScriptsSelectionType: return PlOptionIdx.ScriptSelectionType;
				case ScripterOptionInd.Eol: return PlOptionIdx.Quotedidentifier;
				case ScripterOptionInd.CmbScriptsAppendType: return PlOptionIdx.ScriptAppendType;
				case ScripterOptionInd.AdvancedUseProperOptions: return PlOptionIdx.InstaDeferral;
				case ScripterOptionInd.AdvancedUseIndividualOptions: return PlOptionIdx.IgnoreWithnocheck;
				// The three ChkScriptDatabase options below go to distinct indices, with
				// TableExistenceCheck, TableExistenceCheck1 and TableExistenceCheck2 kept apart.
				case ScripterOptionInd.ChkScriptDatabaseDrop: return PlOptionIdx.TableExistenceCheck;
				case ScripterOptionInd.ChkScriptDatabaseDdl: return PlOptionIdx.Width;
				case ScripterOptionInd.ChkScriptDatabaseUseDatabase: return PlOptionIdx.TableExistenceCheck1;
				case ScripterOptionInd.XmlEnabled: return PlOptionIdx.Concatnullyieldsnull;
				case ScripterOptionInd.ChkAllInSchemaScript: return PlOptionIdx.Fillfactor;
				case ScripterOptionInd.DescendantAffectedObjects: return PlOptionIdx.Ansipadding;
				case ScripterOptionInd.ChkExtProps: return PlOptionIdx.DbOption1;
				case ScripterOptionInd.OptSchemaBind: return PlOptionIdx.WorkingSet;
				case ScripterOptionInd.ChkDefaults: return PlOptionIdx.Pagelock;
				case ScripterOptionInd.ChkWithObjectTitle: return PlOptionIdx.Forceseekexists;
				case ScripterOptionInd.ChkCheckTableWithData: return PlOptionIdx.ProgressInterval;
				case ScripterOptionInd.DescendantSameObjectTypeOnly: return PlOptionIdx.DbOption;
				case ScripterOptionInd.ChkIndex: return PlOptionIdx.Escapeflag;
				case ScripterOptionInd.ChkClustered: return PlOptionIdx.Level;
				case ScripterOptionInd.ChkFileGroups: return PlOptionIdx.DbChanges;
				case ScripterOptionInd.ChkPrimaryKeys: return PlOptionIdx.Level1;
				case ScripterOptionInd.ChkWithTimeStamp: return PlOptionIdx.WriteInifile;
				case ScripterOptionInd.ChkForeignKeys: return PlOptionIdx.Depth;
				case ScripterOptionInd.ChkWithSchemaScript: return PlOptionIdx.DbOption2;
				case ScripterOptionInd.OptSchemaPrefix: return PlOptionIdx.SqlDbName;
				case ScripterOptionInd.ChkExtraExtendedProperties: return PlOptionIdx.SqlProcedures;
				case ScripterOptionInd.ChkWriteToFile: return PlOptionIdx.NodbGenerationLevel;
				case ScripterOptionInd.ChkIndexAllTables: return PlOptionIdx.Level2;
				case ScripterOptionInd.AdvancedUseServer: return PlOptionIdx.NoSnap;
				case ScripterOptionInd.AdvancedUseNonIndividualOptions: return PlOptionIdx.BinaryStyle;
				case ScripterOptionInd.ChkLassoMode: return PlOptionIdx.Composite;
				case ScripterOptionInd.ChkEncryption: return PlOptionIdx.Cascade;
				// The connection values UtlServer, UtlLogin and UtlPassword are mapped into the
				// same index space as the check-box options.
				case ScripterOptionInd.UtlServer: return PlOptionIdx.DsSqlCompare1;
				case ScripterOptionInd.ChkPool: return PlOptionIdx.DbOption3;
				case ScripterOptionInd.ChkDistinctFileIfeExists: return PlOptionIdx.TableExistenceCheck2;
				case ScripterOptionInd.UtlLogin: return PlOptionIdx.PreCreateObjects;
				case ScripterOptionInd.ChkDependents: return PlOptionIdx.StackReporting;
				case ScripterOptionInd.ChkIsFullName: return PlOptionIdx.CovariantWrite;
				case ScripterOptionInd.UtlPassword: return PlOptionIdx.SqlFunctions;
				case ScripterOptionInd.ChkScriptDatabaseSecureEmail: return PlOptionIdx.TpoMonitor;
				// From here to the default case, each option maps to the PlOptionIdx member of
				// matching name.
				case ScripterOptionInd.ChkTriggers: return PlOptionIdx.Triggers;
				case ScripterOptionInd.ChkPermissions: return PlOptionIdx.Permissions;
				case ScripterOptionInd.ChkStatistics: return PlOptionIdx.Statistics;
				case ScripterOptionInd.ChkCollation: return PlOptionIdx.Collation;
				case ScripterOptionInd.ChkIdentity: return PlOptionIdx.IdentityColumns;
				case ScripterOptionInd.ChkFullTextIndexes: return PlOptionIdx.FullTextIndexes;
				// ChkCheckScript, LvwScriptState and ExtPropMessage are seeded in Init but have no
				// case, so they reach this branch along with any other unlisted option.
				default:
					return PlOptionIdx.None;
			}
		}
	}

}
