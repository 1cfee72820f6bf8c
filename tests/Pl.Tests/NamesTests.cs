/*
 * Exercises the naming layer through xunit facts: a name mapper that rewrites node paths using
 * exact schema pairs, owner-scoped pairs and table-name regex rules, and the path-shaped NodeId
 * those rules act on. Further facts cover version parsing and ordering, full-name scripting and
 * splitting, object-type ordering, reference pairs and their combined impact, a key-sorted pairing
 * helper, sequence helpers, small empty-collection types and a not-found exception message. Each
 * fact builds its own objects, so no state is shared and the facts can run in any order. NodeId
 * equality is checked through Eq instead of Assert.Equal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Quest.Compare.Schema.Common.Pl;
using Quest.Compare.Schema.Common.Pl.Properties;
using Quest.Compare.Schema.Common.PlInterfaces;
using Xunit;

namespace Pl.Tests
{
	public class NamesTests
	{
		/// <summary>
		/// Concrete mapper whose two abstract members do nothing useful. Text comparison returns
		/// false and text mapping returns its input, so the facts reach only the base class's
		/// mapping logic.
		/// </summary>
		private class Mapper : CNSMapper
		{
			public override bool AreTextsEqual(string sTextSource, string sTextTarget, bool bIgnoreTexstsCASE, bool bIgnoreWhiteSpaces, DBInd indDB) { return false; }
			public override string MapSchemasInText(string sText) { return sText; }
		}

		/// <summary>
		/// Object type whose type code and database come from the constructor. The facts can vary
		/// just these two values and see how the inherited Name and CompareTo respond. Both node
		/// types are null.
		/// </summary>
		private class ObjType : CNSObjType
		{
			private readonly SQLObject m_ind;
			private readonly DBInd m_db;
			public ObjType(SQLObject ind, DBInd db) { m_ind = ind; m_db = db; }
			public override SQLObject TypeCode => m_ind;
			public override Type SingleNodeType => null;
			public override Type PairNodeType => null;
			public override DBInd DBType => m_db;
		}

		private static NodeId Schema(string s) { return NodeId.Create(s, SQLObject.Schema); }
		/// <summary>
		/// The schema becomes the parent and the table the leaf, so the result's Current is the
		/// table part alone.
		/// </summary>
		private static NodeId Table(string s, string t) { return NodeId.Create(Schema(s), NodeId.Create(t, SQLObject.Table)); }

		// NodeId is enumerable over itself, so xunit's collection equality would never end.
		private static void Eq(NodeId expected, NodeId actual) { Assert.True(expected == actual, expected + " <> " + actual); }

		[Fact]
		public void Mapper_Maps_Through_Parent_And_By_Pattern()
		{
			var mapper = new Mapper();
			mapper.Add(Schema("A"), Schema("B"));
			mapper.AddRegular("^OLD_(.*)$", "NEW_$1", SQLObject.Table);

			// The A→B pair is applied through the table's parent: T1 under A becomes T1 under B,
			// and the leaf name is kept.
			Eq(Table("B", "T1"), mapper.GetMapped(Table("A", "T1")));
			// A bare table name matches the rule, and $1 carries the captured suffix, so OLD_X
			// becomes NEW_X.
			Eq(NodeId.Create("NEW_X", SQLObject.Table), mapper.GetMapped(NodeId.Create("OLD_X", SQLObject.Table)));
			// Both rules act on one path: the parent is rewritten by the pair and the leaf by the
			// pattern.
			Eq(Table("B", "NEW_X"), mapper.GetMapped(Table("A", "OLD_X")));
		}

		[Fact]
		public void Mapper_Owner_Scope_Duplicates_Queries_And_Clear()
		{
			var mapper = new Mapper();
			NodeId owner = Schema("O");
			mapper.Add(Schema("A"), Schema("B"));
			// Under an owner, A may get a second target without counting as a duplicate of the
			// unscoped A→B.
			mapper.Add(Schema("A"), Schema("C"), owner);
			mapper.Add(Schema("S"), Schema("S"));

			// With owner O the scoped target C is used; any other owner falls back to the unscoped
			// B.
			Eq(Table("C", "T1"), mapper.GetMapped(Table("A", "T1"), owner));
			Eq(Table("B", "T1"), mapper.GetMapped(Table("A", "T1"), Schema("OTHER")));
			Assert.Throws<ArgumentException>(() => mapper.Add(Schema("A"), Schema("D")));
			// Names compare equal when their schemas are mapped to each other. A null schema is
			// not matched against A.
			Assert.True(mapper.AreNamesEqual(new CNSFullName("A", "T"), new CNSFullName("B", "T")));
			Assert.False(mapper.AreNamesEqual(new CNSFullName("A", "T"), new CNSFullName(null, "T")));

			// The identity pair S→S does not count as a mapping, and Z has none at all.
			Assert.True(mapper.HasMapping(Schema("A")));
			Assert.False(mapper.HasMapping(Schema("S")));
			Assert.False(mapper.HasMapping(Schema("Z")));
			Assert.True(mapper.AreMapped(Schema("A"), Schema("C"), owner));
			Assert.False(mapper.AreMapped(Schema("A"), Schema("C")));
			// GetMapped gives null for an unmapped id, while GetMappedOrEqual gives the id back.
			Assert.Null(mapper.GetMapped(Schema("Z")));
			Eq(Schema("Z"), mapper.GetMappedOrEqual(Schema("Z")));
			// With mapping disabled, even the mapped A comes back unchanged. The flag is reset so
			// the later checks see mapping again.
			mapper.MappingIsDisabled = true;
			Eq(Schema("A"), mapper.GetMappedOrEqual(Schema("A")));
			mapper.MappingIsDisabled = false;

			mapper.AddRegular("^X$", "Y", SQLObject.Table);
			IList<ICNSMapperItem> items = mapper.GetCurrentMapping();
			// The list holds the three pairs plus the regex rule. The first item targets C, the
			// owner-scoped pair, and the fourth is the rule that targets Y.
			Assert.Equal(4, items.Count);
			Eq(Schema("C"), items[0].TargetID);
			Eq(NodeId.Create("Y", SQLObject.Table), items[3].TargetID);

			// Clear also removes owner-scoped pairs, so the scoped lookup afterwards finds
			// nothing.
			mapper.Clear();
			Assert.Empty(mapper.GetCurrentMapping());
			Assert.Null(mapper.GetMapped(Table("A", "T1"), owner));
		}

		[Fact]
		public void NodeId_Equality_Current_Create_Owner_And_Order()
		{
			// Two separately built ids with the same path are equal by value and have equal hash
			// codes, so one can find a dictionary entry keyed by the other.
			NodeId a = Table("S", "T"), b = Table("S", "T");
			Assert.NotSame(a, b);
			Assert.True(a == b);
			Assert.Equal(a.GetHashCode(), b.GetHashCode());
			Assert.Equal(1, new Dictionary<NodeId, int> { { a, 1 } }[b]);
			// Equality needs the whole path. Null, another leaf name, or the same leaf without its
			// schema parent all differ.
			Assert.False(a == null || null == a || a == Table("S", "U") || a == NodeId.Create("T", SQLObject.Table));
			Assert.True((NodeId)null == null);
			// The third Create argument takes part in equality.
			Assert.True(NodeId.Create("T", SQLObject.Table, "1") != NodeId.Create("T", SQLObject.Table));

			Assert.Null(a.Current.Parent);
			Eq(NodeId.Create("T", SQLObject.Table), a.Current);

			// Wrapping the table under a DBSet parent and adding a column gives four levels.
			// ToString prints them root first, joined by dots, while enumeration walks from the
			// leaf to the root.
			NodeId col = NodeId.Create(NodeId.Create("DB", SQLObject.DBSet), NodeId.Create(a, NodeId.Create("C", SQLObject.Column)));
			Assert.Equal("DB.S.T.C", col.ToString());
			Assert.Equal(new[] { "C", "T", "S", "DB" }, col.Select(id => id.Name).ToArray());
			// Owner is the schema name found on the path, so a bare schema id has none.
			Assert.Equal("S", col.Owner);
			Assert.Null(Schema("S").Owner);
			// A null parent returns the same child instance.
			Assert.Same(a, NodeId.Create(null, a));

			// Equal paths compare as 0. The bare schema Z sorts before S.T, S.A sorts before S.T,
			// and any id sorts after null.
			Assert.Equal(0, a.CompareTo(b));
			Assert.True(Schema("Z").CompareTo(a) < 0);
			Assert.True(Table("S", "A").CompareTo(a) < 0);
			Assert.True(a.CompareTo(null) > 0);
		}

		[Fact]
		public void Version_Parses_Compares_And_Operators()
		{
			// The string operand is parsed before comparing, so 10.5.4 is above 9.7.
			Assert.True(new CNSVersion("10.5.4") > "9.7");

			// Parsing drops blanks and everything from the hyphen on, leaving the three numeric
			// parts.
			Assert.Equal("13.2.43", new CNSVersion(" 13 . 2.43-HS3335").Value);
			Assert.Equal("13.1", new CNSVersion("13.1").Value);
			// A blank string gives major 0, while a leading letter throws.
			Assert.Equal(0, new CNSVersion(" ").Major);
			Assert.Throws<ApplicationException>(() => new CNSVersion("v1"));

			Assert.True(new CNSVersion("13.1.4-x") == new CNSVersion(13, 1, 4));
			Assert.True(new CNSVersion("9.7") < CNSVersion.V10_0 && CNSVersion.V9_7 <= "9.7" && CNSVersion.V9_7 != "9.7.1");
			// Every ordering operator against a null version is false.
			Assert.False(CNSVersion.V9_7 < (CNSVersion)null || CNSVersion.V9_7 >= (CNSVersion)null);
			// Null sorts lowest and two nulls are equal. Parts compare as numbers, so 9.10 is
			// above 9.9.
			Assert.True(CNSVersion.V9_7.CompareTo((ICNSVersion)null) > 0);
			Assert.True(CNSVersion.Compare("9.10", "9.9") > 0);
			Assert.Equal(0, CNSVersion.Compare(null, null));
			Assert.True(CNSVersion.Compare(null, "9.7") < 0 && CNSVersion.Compare("9.7", null) > 0);

			// A clone equals the original and hashes the same.
			ICNSVersion copy = CNSVersion.V10_5_4.Clone();
			Assert.True(CNSVersion.V10_5_4.Equals(copy));
			Assert.Equal(CNSVersion.V10_5_4.GetHashCode(), copy.GetHashCode());
		}

		[Fact]
		public void FullName_Scripts_Quoted_Names_Split_And_Schema_Checks()
		{
			Assert.Equal("\"S\".\"T\"", new CNSFullName("S", "T").ScriptFullName(QuotingTypeInd.Normal));
			// A missing schema is filled from the given default. A name that has its own schema
			// keeps it, and the third constructor part goes between schema and name.
			Assert.Equal("\"DEF\".\"T\"", new CNSFullName(null, "T").ScriptFullName("DEF"));
			Assert.Equal("\"S\".\"C\".\"T\"", new CNSFullName("S", "T", "C").ScriptFullName("DEF"));

			// An empty schema is stored as null.
			var name = new CNSFullName { Schema = "", Name = "T" };
			Assert.Null(name.Schema);
			// ToString trims trailing blanks from each part.
			Assert.Equal("S.C.T", new CNSFullName("S ", "T", "C ").ToString());

			// Split cuts only at the first dot; a leading dot leaves no schema.
			CNSFullName split = CNSFullName.Split("a.b.c");
			Assert.Equal("a", split.Schema);
			Assert.Equal("b.c", split.Name);
			Assert.Null(CNSFullName.Split(".x").Schema);

			// CheckSchema clears the schema only when it matches, with trailing blanks ignored. A
			// different schema is kept as it was, blanks included.
			name = new CNSFullName("S  ", "T");
			name.CheckSchema("X");
			Assert.Equal("S  ", name.Schema);
			name.CheckSchema("S");
			Assert.Null(name.Schema);
			Assert.Throws<ArgumentNullException>(() => name.CheckSchema((string)null));
		}

		[Fact]
		public void ObjType_Names_And_Order()
		{
			var table = new ObjType(SQLObject.Table, DBInd.DB2);
			Assert.Equal(Resources.SQLObject_Table, table.Name);

			// Types order by type code, following the sign of the enum comparison. With equal
			// codes, the database still tells them apart.
			Assert.Equal(Math.Sign(SQLObject.Table.CompareTo(SQLObject.Schema)), Math.Sign(table.CompareTo(new ObjType(SQLObject.Schema, DBInd.Oracle))));
			Assert.Equal(0, table.CompareTo(new ObjType(SQLObject.Table, DBInd.DB2)));
			Assert.NotEqual(0, table.CompareTo(new ObjType(SQLObject.Table, DBInd.Oracle)));
			// Against a plain string the type compares as greater.
			Assert.True(table.CompareTo("Table") > 0);
		}

		[Fact]
		public void PairWRef_References_Parents_And_Impact()
		{
			NodeId key = Table("S", "T");
			// After the constructor's V1, three more references are added and the count is three.
			// RefObject and ReferenceKind still report the constructor's V1 and Dependency.
			var pair = new CNSFullIDPairWRef(key, NodeId.Create("V1", SQLObject.View), ReferencesKindInd.Dependency);
			pair.AddReference(NodeId.Create("V1", SQLObject.View), ReferencesKindInd.Child);
			pair.AddReference(NodeId.Create("V2", SQLObject.View), ReferencesKindInd.Parent);
			pair.AddReference(NodeId.Create("V3", SQLObject.View), ReferencesKindInd.NotSpecified);

			Assert.Equal(3, pair.RefObjects.Count);
			Eq(NodeId.Create("V1", SQLObject.View), pair.RefObject);
			Assert.Equal(ReferencesKindInd.Dependency, pair.ReferenceKind);
			Assert.False(pair.SelectedByUser);
			// Parent lookup, Owner and Equals all work from the key's path.
			Eq(Schema("S"), pair.GetParent(SQLObject.Schema));
			Assert.Equal("S", pair.Owner);
			Assert.True(pair.Equals(key));

			pair.RefObjects[0].ImpactAction = ActionImpactInd.BothChanged;
			pair.RefObjects[1].ImpactAction = ActionImpactInd.Ignore;
			pair.RefObjects[1].ImpactActionComment = "ignored";
			pair.RefObjects[2].ImpactAction = ActionImpactInd.NoChange;
			// With BothChanged, Ignore and NoChange among the references, the result is Ignore,
			// and the comment comes from the ignored reference.
			pair.CalculateResultImpact();
			Assert.Equal(ActionImpactInd.Ignore, pair.ImpactAction);
			Assert.Equal("ignored", pair.ImpactComment);

			// Without a reference the pair counts as selected by the user, and its own BothChanged
			// becomes NoChange.
			var alone = new CNSFullIDPairWRef(key, null, ReferencesKindInd.NotSpecified);
			alone.ImpactAction = ActionImpactInd.BothChanged;
			alone.CalculateResultImpact();
			Assert.True(alone.SelectedByUser);
			Assert.Null(alone.RefObject);
			Assert.Equal(ActionImpactInd.NoChange, alone.ImpactAction);
		}

		[Fact]
		public void PairCollector_Pairs_Sorted_Keys_And_Leaves_Unmatched_One_Sided()
		{
			// Both sides are walked in key order. A key present on only one side is paired with
			// null, so a, b and c give a-, -b and cc.
			var pairs = new[] { "c", "a" }.CollectPairs(new[] { "c", "b" }, s => s, (o, i) => (o ?? "-") + (i ?? "-")).ToArray();
			Assert.Equal(new[] { "a-", "-b", "cc" }, pairs);
			// A null outer sequence acts as empty.
			Assert.Equal(new[] { "-x" }, ((string[])null).CollectPairs(new[] { "x" }, s => s, (o, i) => (o ?? "-") + (i ?? "-")));
			// an element equal to default (0) is paired like any other, and a used-up side ends
			Assert.Equal(new[] { "0:0", "2:2", "3:0" }, new[] { 3, 0, 2 }.CollectPairs(new[] { 2 }, k => k, (o, i) => o + ":" + i).Take(5));
		}

		[Fact]
		public void Sequence_Helpers_Join_Count_Wrap_Distinct_Compare_And_Parse()
		{
			// The separator goes between elements. For nested sequences, an empty inner one adds
			// no second separator.
			Assert.Equal(new[] { 1, 0, 2 }, new[] { 1, 2 }.JoinEnum(0));
			Assert.Equal(new[] { 1, 2, 0, 3 }, new[] { new[] { 1, 2 }, new int[0], new[] { 3 } }.JoinEnum(0));
			// The sequences agree on 1 and 2, then 3 meets 4, giving 2.
			Assert.Equal(2, new[] { 1, 2, 3 }.CountEquals(new[] { 1, 2, 4, 5 }));
			// Wrap adds the prefix, and a null suffix adds nothing.
			Assert.Equal(new[] { "(", "x" }, new[] { "x" }.Wrap("(", null));
			Assert.False(new[] { 1, 2 }.SequenceEqual(new[] { 1 }, (x, y) => x == y));
			Assert.True(new[] { 1, 2 }.SequenceEqual(new[] { 1, 2 }, (x, y) => x == y));
			Assert.Equal("1, 2, 3", new[] { 1, 2 }.Concat(3).Join(", "));
			Assert.Equal("x1|x2", new[] { 1, 2 }.Join("|", n => "x" + n));
			// Distinct by key keeps the first element for each key.
			Assert.Equal(new[] { "a1", "b1" }, new[] { "a1", "b1", "a2" }.Distinct(s => s[0]));

			// Lists compare element by element with case taken into account, and a shorter list
			// that equals the other's prefix compares as 0.
			IComparer<IEnumerable<string>> comparer = new ListStringComparer();
			Assert.True(comparer.Compare(new[] { "a", "B" }, new[] { "a", "b" }) < 0);
			Assert.Equal(0, comparer.Compare(new[] { "a" }, new[] { "a", "b" }));

			// Lowercase text parses only when the ignore-case flag is set; otherwise it throws.
			Assert.Equal(SQLObject.Table, "table".ToEnum<SQLObject>(true));
			Assert.Throws<ArgumentException>(() => "table".ToEnum<SQLObject>());
		}

		[Fact]
		public void Small_Collections_Index_Pair_And_Stay_Empty()
		{
			var indexed = new CNSIndexedList();
			object late = new object(), early = new object();
			// Early is first added to another list. Here late is added before early, yet GetKey(0)
			// returns early.
			new CNSIndexedList().Add(early, 0);
			indexed.Add(late, "late");
			indexed.Add(early, "early");
			Assert.Same(early, indexed.GetKey(0));
			Assert.Equal("late", indexed[late]);
			Assert.True(indexed.ContainsKey(early) && indexed.Contains(late));
			Assert.False(indexed.ContainsKey(new object()));
			// A repeated key throws, and DBNull.Value is refused as a key.
			Assert.Throws<ArgumentException>(() => indexed.Add(late, "again"));
			Assert.Throws<ArgumentNullException>(() => indexed.Add(DBNull.Value, 1));
			var byName = new CNSIndexedList();
			// Keys set through the indexer keep the order they were set in, not alphabetical
			// order.
			byName["gamma"] = 3;
			byName["delta"] = 4;
			Assert.Equal(new object[] { "gamma", "delta", 4 }, new[] { byName.GetKey(0), byName.GetKey(1), byName["delta"] });

			ICNSItemsList items = new CNSItemsList { 1 };
			Assert.Single(items);

			var values = new CNSValuesPair<int>(7);
			// The flag on get swaps sides: the source set with false reads back as the target with
			// true, and the target reads back as the source.
			values.SetSourceValue(false, 1);
			values.SetTargetValue(false, 2);
			Assert.Equal(1, values.GetSourceValue(false));
			Assert.Equal(1, values.GetTargetValue(true));
			Assert.Equal(2, values.GetSourceValue(true));

			// The null list is empty, and adding or indexing throws NotSupportedException.
			IList<int> list = NullList<int>.Instance;
			Assert.Empty(list);
			Assert.Equal(-1, list.IndexOf(1));
			Assert.Throws<NotSupportedException>(() => list.Add(1));
			Assert.Throws<NotSupportedException>(() => list[0]);

			IDictionary<string, int> nullDict = NullDictionary<string, int>.Instance;
			Assert.False(nullDict.TryGetValue("k", out int value));
			Assert.Empty(nullDict.Keys);
			Assert.Empty(nullDict);
			Assert.Throws<NotSupportedException>(() => nullDict["k"]);
			Assert.Throws<NotSupportedException>(() => nullDict.Add("k", 1));

			// Writes through the indexer are dropped, so the key stays absent and reading it
			// throws KeyNotFoundException.
			DictionaryNull<string, int> dictNull = DictionaryNull<string, int>.Instance;
			dictNull["k"] = 1;
			Assert.False(dictNull.ContainsKey("k") || dictNull.TryGetValue("k", out value));
			Assert.Empty((IEnumerable<KeyValuePair<string, int>>)dictNull);
			Assert.Throws<KeyNotFoundException>(() => dictNull["k"]);
			Assert.Throws<NotImplementedException>(() => dictNull.Add("k", 1));
		}

		[Fact]
		public void UnableToFindSqlObject_Message_Names_Type_And_Owner()
		{
			NodeId table = NodeId.Create(Schema("S  "), NodeId.Create("T1", SQLObject.Table));
			// The message names the type and the quoted owner trimmed of blanks. The second slot
			// is empty when the path has no database.
			Assert.Equal(string.Format(Resources.Exc_UnableToFindObjInDb, "Table 'S'.T1", ""), new UnableToFindSqlObjectException(table).Message);
			// A database node at the root fills the second slot with its name.
			var exc = new UnableToFindSqlObjectException(NodeId.Create(NodeId.Create("DB1", SQLObject.SQLObject_DATABASE), table));
			Assert.Equal(string.Format(Resources.Exc_UnableToFindObjInDb, "Table 'S'.T1", "DB1"), exc.Message);
			// A null id gives an empty message.
			Assert.Equal(string.Empty, new UnableToFindSqlObjectException(null).Message);
		}
	}
}
