/*
 * Declares the scripter's contracts: an empty settings interface, a set of read-write connection
 * properties, an index of scripter options and a two-value script state. None of these types
 * refers to another, so they can change on their own.
 */
namespace Quest.Compare.Schema.Common.PlInterfaces.Scripter
{
	public interface IScripterPlSettings
	{
	}

	/// <summary>
	/// DB2 connection options as the scripter sees them.
	/// </summary>
	public interface IConnectionOptions
	{
		string Host { get; set; }
		string Database { get; set; }
		/// <summary>
		/// Port is a string and Timeout an int, so a caller that parses or formats the port does so
		/// outside this interface.
		/// </summary>
		string Port { get; set; }
		bool ConnectByDBAlias { get; set; }
		string DBAlias { get; set; }
		string Login { get; set; }
		string Password { get; set; }
		int Timeout { get; set; }
	}

	/// <summary>
	/// The members take implicit values 0, 1, 2 and so on in declared order, so inserting or
	/// reordering one renumbers every member after it, including any stored as integers.
	/// </summary>
	public enum ScripterOptionInd
	{
		AdvancedUseIndividualOptions,
		AdvancedUseNonIndividualOptions,
		AdvancedUseProperOptions,
		AdvancedUseServer,
		ChkAllInSchemaScript,
		ChkCheckScript,
		ChkCheckTableWithData,
		ChkClustered,
		ChkCollation,
		ChkDefaults,
		ChkDependents,
		ChkDistinctFileIfeExists,
		ChkEncryption,
		ChkExtProps,
		ChkExtraExtendedProperties,
		ChkFileGroups,
		ChkForeignKeys,
		ChkFullTextIndexes,
		ChkIdentity,
		ChkIndex,
		ChkIndexAllTables,
		ChkIsFullName,
		ChkLassoMode,
		ChkPermissions,
		ChkPool,
		ChkPrimaryKeys,
		ChkScriptDatabaseDdl,
		ChkScriptDatabaseDrop,
		ChkScriptDatabaseSecureEmail,
		ChkScriptDatabaseUseDatabase,
		ChkScriptsSelectionType,
		ChkStatistics,
		ChkTriggers,
		ChkWithObjectTitle,
		ChkWithSchemaScript,
		ChkWithTimeStamp,
		ChkWriteToFile,
		ChoiceDisplay,
		CmbScriptsAppendType,
		DescendantAffectedObjects,
		DescendantSameObjectTypeOnly,
		Eol,
		ExtPropMessage,
		LvwScriptState,
		OptSchemaBind,
		OptSchemaPrefix,
		UtlLogin,
		UtlPassword,
		UtlServer,
		XmlEnabled,
	}

	/// <summary>
	/// Disable is 0, so a ScriptState field that was never set reads as Disable.
	/// </summary>
	public enum ScriptState
	{
		Disable,
		Enable,
	}
}
