/*
 * Tests the PL settings object: its defaults, typed option reads and writes, clone independence,
 * separator validation, the linked missing-trigger flags, which options each database and manage
 * mode uses, name-to-index conversion, and logging of either all options or only those that differ
 * from a baseline. Each test builds a fresh settings instance, so no state carries between tests.
 * ListLogger records the logged messages so their text can be checked.
 */
using System;
using System.Collections.Generic;

using Quest.Compare.General.SysInterfaces;
using Quest.Compare.Schema.Common.Pl;
using Quest.Compare.Schema.Common.PlInterfaces;
using Xunit;

namespace Pl.Tests
{
	public class SettingsTests
	{
		/// <summary>
		/// Keeps every message in Lines and ignores the level and unit, so tests can assert on the
		/// exact logged text.
		/// </summary>
		class ListLogger : ILogger
		{
			public readonly List<string> Lines = new List<string>();
			public void Write(string sMessage, LogInfoLevel indLevel) { Lines.Add(sMessage); }
			public void Write(string sMessage, LogInfoLevel indLevel, string sUnit) { Lines.Add(sMessage); }
		}

		[Fact]
		public void PLSettings_Defaults_Options_And_Clone()
		{
			var settings = new CNSPLSettings();
			Assert.True(settings.ContainsOption(PlOptionIdx.MsSqlCpFK));
			Assert.False(settings.GetBoolean(PlOptionIdx.MsSqlCpFK));

			settings.SetOption(PlOptionIdx.IndPK, true);
			Assert.True(settings.GetBoolean(PlOptionIdx.IndPK));
			Assert.Equal(typeof(bool), settings.TypeOfOption(PlOptionIdx.IndPK));

			// The original still reads true after the clone is set to false, so Clone must not
			// share option storage with its source.
			var clone = (CNSPLSettings)settings.Clone();
			clone.SetOption(PlOptionIdx.IndPK, false);
			Assert.True(settings.GetBoolean(PlOptionIdx.IndPK));
			Assert.False(clone.GetBoolean(PlOptionIdx.IndPK));
		}

		[Fact]
		public void PLSettings_Separator_And_MissingTrigger_Rules()
		{
			var settings = new CNSPLSettings();
			// A char separator reads back as a one-character string, while an int value for the
			// same option is rejected with ArgumentException.
			settings.SetOption(PlOptionIdx.ScriptSeparator, ';');
			Assert.Equal(";", settings.GetOption(PlOptionIdx.ScriptSeparator));
			Assert.Throws<ArgumentException>(() => settings.SetOption(PlOptionIdx.ScriptSeparator, 5));

			// Setting the skip flag sets the strict flag to the opposite value, and this holds in
			// both directions.
			settings.SetOption(PlOptionIdx.SkipMisingTriggers, true);
			Assert.False(settings.GetBoolean(PlOptionIdx.StrictMisingTriggers));
			settings.SetOption(PlOptionIdx.SkipMisingTriggers, false);
			Assert.True(settings.GetBoolean(PlOptionIdx.StrictMisingTriggers));

			// A non-bool value stored under a bool option reads back as false rather than
			// throwing, and the Invalid index yields null.
			settings.SetOption(PlOptionIdx.IndPK, "not a bool");
			Assert.False(settings.GetBoolean(PlOptionIdx.IndPK));
			Assert.Null(settings.GetOption(PlOptionIdx.Invalid));
		}

		[Fact]
		public void PLSettings_Usage_Indexes_And_Names()
		{
			var settings = new CNSPLSettings();
			// No option is used in the Unknown mode, while schema synchronization does include
			// IndPK.
			Assert.False(settings.IsOptionUsedIn(PlOptionIdx.IndPK, ManageModeInd.Unknown));
			Assert.True(settings.IsOptionUsedIn(PlOptionIdx.IndPK, ManageModeInd.SchemaSynchronization));
			Assert.False(settings.IsOptionUsedIn(PlOptionIdx.SpCreationMethod, ManageModeInd.NetAction));

			Assert.True(settings.GetOptionsIndexes(DBInd.Oracle).ContainsKey(PlOptionIdx.OraDisRI));
			Assert.False(settings.GetOptionsIndexes(DBInd.DB2).ContainsKey(PlOptionIdx.OraDisRI));
			Assert.True(settings.GetOptionsIndexes(DBInd.SQLServer).ContainsKey(PlOptionIdx.MsSqlDisRI));

			// Every key exposed for any database must map back to itself from its own name;
			// unknown and empty names map to Invalid.
			foreach (DBInd db in Enum.GetValues(typeof(DBInd)))
				foreach (PlOptionIdx key in settings.GetOptionsIndexes(db).Keys)
					Assert.Equal(key, settings.ConvertToPlOptionIdx(key.ToString()));
			Assert.Equal(PlOptionIdx.Invalid, settings.ConvertToPlOptionIdx("NoSuchOption"));
			Assert.Equal(PlOptionIdx.Invalid, settings.ConvertToPlOptionIdx(""));
		}

		[Fact]
		public void PLSettings_LogOptions_All_Or_Only_Changed()
		{
			var settings = new CNSPLSettings();
			var logger = new ListLogger();
			// Without a baseline, a header line comes first and then all options are logged.
			settings.LogOptions(logger, DBInd.DB2);
			Assert.Equal("______________ PL Settings ______________", logger.Lines[0]);
			Assert.Contains(logger.Lines, l => l.StartsWith(PlOptionIdx.IndPK.ToString()));

			logger.Lines.Clear();
			// When the baseline holds the same values nothing is logged, whereas a single changed
			// option produces output.
			settings.LogOptions(logger, DBInd.DB2, (ICNSPLSettings)settings.Clone());
			new CNSPLSettings().LogOptions(logger, DBInd.DB2, new CNSPLSettings());
			Assert.Empty(logger.Lines);

			var changed = (CNSPLSettings)settings.Clone();
			changed.SetOption(PlOptionIdx.IndPK, true);
			changed.LogOptions(logger, DBInd.DB2, settings);
			Assert.NotEmpty(logger.Lines);
		}
	}
}
