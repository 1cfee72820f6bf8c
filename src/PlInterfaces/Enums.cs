/*
 * Declares the enumerations that the platform layer and its callers share: object kinds, option
 * keys, database kinds, quoting, mapping, script, filter and connection kinds. Several types give
 * one value two names. A switch can then match either name, and parsing either name gives the same
 * number, while ToString of that value may return any of its names. Where numbers are cast or
 * range-checked, as the SQLObject and PlOptionIdx comments say, inserting a member shifts every
 * later value and breaks those users.
 */
namespace Quest.Compare.Schema.Common.PlInterfaces
{
	/// <summary>
	/// Kinds of database objects and collections; CNSSwitcher casts the numbers 0 to 96.
	/// </summary>
	public enum SQLObject
	{
		/// <summary>
		/// Each value is written out. None is 0, which is also what an unset SQLObject field holds.
		/// </summary>
		None = 0,
		All = 1,
		Schema = 2,
		SCHEMAS = 3,
		Table = 4,
		View = 5,
		Index = 6,
		Column = 7,
		KeyPrimary = 8,
		DB_LIST = 9,
		ForeignKey = 10,
		KeyUnique = 11,
		Check = 12,
		SQLObject_DATABASE = 13,
		WorkLoad = 14,
		Trigger = 15,
		Procedure = 16,
		Function = 17,
		Sequence = 18,
		Synonym = 19,
		Alias = 20,
		Tablespace = 21,
		MaterializedView = 22,
		Database = 23,
		DBSet = 24,
		User = 25,
		Group = 26,
		Role = 27,
		Permission = 28,
		Nickname = 29,
		Server = 30,
		Wrapper = 31,
		Package = 32,
		Module = 33,
		Variable = 34,
		Mask = 35,
		Datatype = 36,
		StructuredType = 37,
		ArrayDataType = 38,
		RowType = 39,
		CursorType = 40,
		Bufferpool = 41,
		DBPartitionGroup = 42,
		StorageGroup = 43,
		EventMonitor = 44,
		Statistics = 45,
		UserStatistics = 46,
		StatisticsGroup = 47,
		AuditPolicy = 48,
		Charset = 49,
		Cluster = 50,
		Collation = 51,
		Collection = 52,
		CollectionType = 53,
		Constraint = 54,
		DBLink = 55,
		Dimension = 56,
		Engine = 57,
		FunctionMapping = 58,
		HistogramTemplate = 59,
		IndexExtension = 60,
		JavaSource = 61,
		Job = 62,
		Library = 63,
		MaterializedViewLog = 64,
		Method = 65,
		Parameter = 66,
		Plan = 67,
		PlSqlPackage = 68,
		Policy = 69,
		PolicyGroup = 70,
		Queue = 71,
		Reference = 72,
		ReferenceExternal = 73,
		RefreshGroup = 74,
		RemoteServer = 75,
		/// <summary>
		/// The Reserved members fill 76, 86 to 88, 90 to 92 and 94. With them every number from 0
		/// to 96 names a member, and Enum.IsDefined is true for each.
		/// </summary>
		Reserved76 = 76,
		RowPermission = 77,
		SchedulerJob = 78,
		SchedulerProgram = 79,
		SchedulerSchedule = 80,
		SecurityLabelAccess = 81,
		ServiceClass = 82,
		Threshold = 83,
		Transform = 84,
		TypeMapping = 85,
		Reserved86 = 86,
		Reserved87 = 87,
		Reserved88 = 88,
		UsageList = 89,
		Reserved90 = 90,
		Reserved91 = 91,
		Reserved92 = 92,
		UserMapping = 93,
		Reserved94 = 94,
		WorkActionSet = 95,
		WorkClassSet = 96,
		/// <summary>
		/// This is an alias of All, so it is 1 and adds no new number; WorkClassSet at 96 stays the
		/// highest.
		/// </summary>
		SQLObject_All = All,
	}

	/// <summary>
	/// Platform option keys; None, Unknown and Invalid mark "no option". The options that
	/// CNSPLSettings holds come first, below 100, where ConvertToPlOptionIdx searches.
	/// </summary>
	public enum PlOptionIdx
	{
		/// <summary>
		/// Unknown and Invalid share -1 with None. The next member, AllObjectWisePrint, therefore
		/// starts the implicit count at 0.
		/// </summary>
		None = -1,
		Unknown = None,
		Invalid = None,
		AllObjectWisePrint,
		ApplyActionsByBundle,
		ApplyPKasIndex,
		AskBeforeExecute,
		CpQuotingType,
		CreateScript,
		DecalarationsStageForSchema,
		DefaultCreationMethod,
		DisableCheckConstraints,
		DisableForeignKeys,
		ForceApplyScriptTemplates,
		HideProgress,
		IndApplyIndxsInOptASVol,
		IndApplyIndxsInOptDifferentCases,
		IndCheckConstraints,
		IndDefault,
		IndIgnoreDupKey,
		IndOnPKCreationMethod,
		IndOnUKCreationMethod,
		IndOverWrite,
		IndPK,
		IndProcedures,
		IndUnique,
		IndexOptionsDefaultMethod,
		KeepPK,
		MsSqlAnsiNull,
		MsSqlCpChk,
		MsSqlCpColStat,
		MsSqlCpDef,
		MsSqlCpDrIdx,
		MsSqlCpFG,
		MsSqlCpFK,
		MsSqlCpFile,
		MsSqlCpPK,
		MsSqlCpUseDB,
		MsSqlDisChk,
		MsSqlDisRI,
		MsSqlDisRule,
		MsSqlDisTrg,
		NoColumnIdentityBreak,
		NoColumnIdentityBreakSimple,
		ObjectWisePrint,
		OptimizeRecreating,
		OraDelExtraProcObj,
		OraDisChk,
		OraDisRI,
		OraDisRule,
		OraDisTrg,
		OraSkipMissChk,
		OraSkipMissDefaults,
		OraSkipMissFK,
		OraSkipMissIndes,
		OraSkipMissPK,
		OraSkipMissUnqiue,
		PatternColumnName,
		PatternCommand,
		PatternSchemaOwner,
		PatternTable,
		PatternTableSchema,
		PersistentMigratedRowsChk,
		PrintObjectWiseScript,
		ReuseTransNames,
		RuleCreationMethod,
		ScriptInUnicode,
		/// <summary>
		/// Counting from AllObjectWisePrint = 0, ScriptSeparator is 64; this is the key the example
		/// reads through GetOption.
		/// </summary>
		ScriptSeparator,
		SkipGrantsForMySql,
		SkipMisingTriggers,
		SpCreationMethod,
		SqlIndent,
		SqlPrintUse,
		SqlUseGo,
		SqlUsePrefixes,
		SqlUseSchema,
		StartLoggingMessages,
		StrictMisingTriggers,
		SynonymCreationMethod,
		TextImageCreationMethod,
		TriggerCreationMethod,
		WithCreateDatabaseOption,
		Ansipadding,
		BinaryStyle,
		Cascade,
		Collation,
		Composite,
		Concatnullyieldsnull,
		CovariantWrite,
		/// <summary>
		/// These three are 86, 87 and 88. They are separate numbers from DataGeneratorOptionInd,
		/// where GenerateIdentityValues is 1.
		/// </summary>
		DataGenerator_GenerateIdentityValues,
		DataGenerator_NullValueChar,
		DataGenerator_SampleTableName,
		DbChanges,
		DbOption,
		DbOption1,
		DbOption2,
		DbOption3,
		Depth,
		DsSqlCompare1,
		Escapeflag,
		Fillfactor,
		Forceseekexists,
		/// <summary>
		/// FullTextIndexes is 99, the last member below 100. IdentityColumns is 100, so adding any
		/// member above this line pushes FullTextIndexes out of that range.
		/// </summary>
		FullTextIndexes,
		IdentityColumns,
		IgnoreWithnocheck,
		InstaDeferral,
		Leadingexpression,
		Level,
		Level1,
		Level2,
		NoSnap,
		NodbGenerationLevel,
		Option_SuppressConstraints,
		Pagelock,
		Permissions,
		PreCreateObjects,
		ProgressInterval,
		Quotedidentifier,
		ScriptAppendType,
		ScriptSelectionType,
		SqlDbName,
		SqlFunctions,
		SqlProcedures,
		StackReporting,
		Statistics,
		TableExistenceCheck,
		TableExistenceCheck1,
		TableExistenceCheck2,
		TpoMonitor,
		Triggers,
		Width,
		WorkingSet,
		WriteInifile,
	}

	public enum ManageModeInd
	{
		/// <summary>
		/// Unknown is 0, the value of an unset ManageModeInd.
		/// </summary>
		Unknown,
		SchemaSynchronization,
		NetAction,
		ManageModeInd_Migrate,
		ManageModeInd_MigrateAll,
	}

	public enum DBInd
	{
		ALL,
		Oracle,
		SQLServer,
		SQLServer2005,
		DBInd_ASE,
		MySQL,
		DB2,
		FullDB2,
		SQLB,
		SQLC,
		/// <summary>
		/// These aliases add no values: dbi_ORA is 1, dbi_MSSQL is 2 and dbi_SYBASE is 4.
		/// </summary>
		dbi_ORA = Oracle,
		dbi_MSSQL = SQLServer,
		dbi_SYBASE = DBInd_ASE,
	}

	public enum QuotingTypeInd
	{
		NoQuoting,
		Standart,
		forceQD,
		forceQDPrint,
		/// <summary>
		/// quotingNo is 0 and Normal is 1, the same values as NoQuoting and Standart.
		/// </summary>
		quotingNo = NoQuoting,
		Normal = Standart,
	}

	public enum MappingItemTypeInd
	{
		CNS_RS_NOTMAPPED,
		CNS_RS_MAPPED,
		CNS_RS_MAPPED_REGEX,
		MappingType_Exists,
	}

	public enum CNSCmdManagersAction
	{
		CreateNew_First,
		CreateNew_Second,
		GetCurrent_First,
		GetCurrent_Second,
		Close_First,
		Close_Second,
		Delete_First,
		Delete_Second,
		MoveSecond2First,
		/// <summary>
		/// Each older name equals a newer one; for example, InitCommandManager2 and
		/// CreateNew_Second are both 1, and CreateDocs and MoveSecond2First are both 8.
		/// </summary>
		InitCommandManager1 = CreateNew_First,
		InitCommandManager2 = CreateNew_Second,
		GetCommandManager1 = GetCurrent_First,
		GetCommandManager2 = GetCurrent_Second,
		FreeCommandManager1 = Close_First,
		FreeCommandManager2 = Close_Second,
		CreateDocs = MoveSecond2First,
	}

	public enum ProgressSteps
	{
		/// <summary>
		/// NONE is the only named step. Any other ProgressSteps value can only come from a cast.
		/// </summary>
		NONE = 0,
	}

	public enum ActionImpactInd
	{
		NoChange,
		LogicalOnlyChanged,
		PhysicalOnlyChanged,
		BothChanged,
		Ignore,
		NotSuppType,
		Notification,
	}

	public enum ReferencesKindInd
	{
		/// <summary>
		/// NotSpecified is 0, so Parent is 1, Child is 2 and Dependency is 3.
		/// </summary>
		NotSpecified = 0,
		Parent,
		Child,
		Dependency,
	}

	public enum ActionObjectType
	{
		ActionAlias,
		ActionAuxiliaryTable,
		ActionCloneTable,
		ActionDetachedTable,
		ActionFunction,
		ActionGlobalTemporaryTable,
		ActionHierarchyTable,
		ActionMQT,
		ActionNickname,
		ActionNotATable,
		ActionProcedure,
		ActionRegularTable,
		ActionTypedTable,
		ActionTypedView,
		ActionUndefinedTable,
		ActionUntypedView,
		ActionXMLImplicitTable,
	}

	public enum MigrateStatiscticType
	{
		/// <summary>
		/// Nothing is 0, the value of an unset field, followed by Migrate at 1 and RepeatStatistics
		/// at 2.
		/// </summary>
		Nothing = 0,
		Migrate,
		RepeatStatistics,
	}

	public enum FilterClauseType
	{
		BeginsWith,
		Between,
		Contain,
		EndsWith,
		Equal,
		EqualCS,
		ExcludePatterns,
		ExcludePatternsMulti,
		GreaterOrEqual,
		GreaterThen,
		IncludePatterns,
		IncludePatternsMulti,
		IsEmpty,
		IsNotEmpty,
		LessOrEqual,
		LessThen,
		NotContain,
		NotEqual,
		NotEqualCS,
		NotStartWith,
		PatternMatch,
		PatternNotMatch,
		StartWith,
		Today,
	}

	public enum FilterColumnClauseType
	{
		BOOLEAN,
		Date,
		INCOMPATIBLE,
		String,
		VALUE,
	}

	public enum ScriptActionType
	{
		Alter,
		Comment,
		Create,
		Custom,
		Drop,
		RecreateSource,
		Refresh,
		RestoreSource,
		Sync,
	}

	public enum ScriptGenerationMode
	{
		ForComparison,
		ForSynchronization,
	}

	public enum ScriptBuildMode
	{
		Normal,
		InsideBlock,
	}

	public enum ScriptModifier
	{
		None,
	}

	public enum ConnectionTypeInd
	{
		/// <summary>
		/// OCI is 0, so a new ConnectionOptions has ConnectByDBAlias false until ConnectionType is
		/// set to Thin, which is 1.
		/// </summary>
		OCI,
		Thin,
	}
}

namespace Quest.Compare.Schema.Common.PlInterfaces
{
	public static class SQLObjectExt
	{
		/// <summary>
		/// True for the kinds of constraints: keys, foreign keys and checks.
		/// </summary>
		public static bool IsConstraint(this SQLObject indType)
		{
			// Alias names need no cases of their own, since they share numbers with the listed
			// members. For example, Index (6) and SQLObject_All (1) both fall to default and give
			// false.
			switch (indType)
			{
				case SQLObject.KeyPrimary:
				case SQLObject.KeyUnique:
				case SQLObject.ForeignKey:
				case SQLObject.Check:
				case SQLObject.Constraint:
					return true;
				default:
					return false;
			}
		}
	}
}
