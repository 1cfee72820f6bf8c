/*
 * Tests that the localized texts load from the resource file and that the switcher rejects lookups
 * before Init. After Init, the switcher maps SQL object kinds to progress steps, progress steps to
 * icon indexes, and object kinds to display names.
 */
using System;
using System.Reflection;

using Quest.Compare.General.Sys;
using Quest.Compare.Schema.Common.Pl;
using Quest.Compare.Schema.Common.Pl.Properties;
using Quest.Compare.Schema.Common.PlInterfaces;
using Xunit;

namespace Pl.Tests
{
	public class SwitcherTests
	{
		[Fact]
		public void Resources_Texts_Come_From_The_Resx()
		{
			// Only checks that these resource entries exist with the expected placeholder and
			// quoted word, not what the texts say.
			Assert.Equal("Ссылка на:", Resources.collection_ReferencedBy);
			Assert.Contains("{0}", Resources.Exc__CannotCreateSnap_FileNotFound);
			Assert.Contains("\"Нет\"", Resources.Exc__InitCNSSwitcher);
		}

		[Fact]
		public void Switcher_Before_Init_Throws_Then_Maps_Steps_Names_And_Icons()
		{
			var switcher = new CNSSwitcher();
			Assert.False(switcher.Initialized);
			// Before Init, step and icon lookups throw ApplicationException, while GetTypeName
			// still works and falls back to the enum name.
			Assert.Throws<ApplicationException>(() => switcher.GetProgressStep((SQLObject)2));
			Assert.Throws<ApplicationException>(() => switcher.GetIconIndex((ProgressSteps)18));
			Assert.Equal(SQLObject.Table.ToString(), switcher.GetTypeName(SQLObject.Table));

			// Init with a null resource helper still enables the step and icon maps; an unmapped
			// kind gives NONE and an unknown step gives -1.
			switcher.Init(DBInd.DB2, null);
			Assert.Equal((ProgressSteps)14, switcher.GetProgressStep((SQLObject)2));
			Assert.Equal((ProgressSteps)14, switcher.GetProgressStep((SQLObject)5));
			Assert.Equal(ProgressSteps.NONE, switcher.GetProgressStep((SQLObject)94));
			Assert.Equal(81, switcher.GetIconIndex((ProgressSteps)18));
			Assert.Equal(-1, switcher.GetIconIndex((ProgressSteps)999));

			// Initialising again with a resource helper switches the type names to resource texts,
			// and None maps to the unknown-object text.
			switcher.Init(DBInd.DB2, new ResourceHelper(typeof(CNSSwitcher).Assembly, CommonPLHelper.c_sResourcesPath));
			Assert.Equal(Resources.SQLObject_Table, switcher.GetTypeName(SQLObject.Table));
			Assert.Equal(Resources.SQLObject_KeyForeign, switcher.GetTypeName(SQLObject.ForeignKey));
			Assert.Equal(Resources.SQLObject_DatabaseSet, switcher.GetTypeName(SQLObject.DBSet));
			Assert.Equal(Resources.SQLObject_Unknown, switcher.GetTypeName(SQLObject.None));
		}
	}
}
