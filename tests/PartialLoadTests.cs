/*
 * Covers partial load, where only the objects from Program.PartialLoadObjects are read, and the
 * pieces it rests on: splitting long scripts, merging an added WHERE into a script's own, granular
 * name expressions rendered as SQL and run in memory, typed expressions and the optimization of
 * combined expressions. Each test registers the example platform with 0 on the way in and on the
 * way out.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Example;
using Quest.Schema.Common.Interfaces.Options;
using Quest.Schema.Common.Interfaces.Snapshot;
using Quest.Schema.Common.Interfaces.Tree.Search;
using Quest.Schema.Common.Scripts.ScriptFormatter;
using Quest.Schema.Common.Scripts.ScriptFormatter.Parts;
using Quest.Schema.Common.Snapshot.Descriptions;
using Quest.Schema.Common.Snapshot.ScriptProcessing;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Partial load and the expressions it rests on.
    /// </summary>
    public class PartialLoadTests : IDisposable
    {
        private static readonly ServerVersion New = new ServerVersion(13);

        public PartialLoadTests()
        {
            ExamplePlatform.Register(0);
        }

        /// <summary>
        /// xUnit calls Dispose after each test, so the 400 registered by the splitting test does
        /// not carry into later tests.
        /// </summary>
        public void Dispose()
        {
            ExamplePlatform.Register(0);
        }

        internal static OptionsStorage PartlyMetadata()
        {
            // Both the header and load groups are needed: the load type goes in the first, the
            // objects to load in the second.
            var metadata = new OptionsStorage(ExamplePlatform.Platform, OptionGroups.Snapshot.Header, OptionGroups.Snapshot.Load);
            metadata.Set(CommonOptions.Snapshot.Header.LoadType, SnapshotLoadTypes.Partly);
            metadata.Set(CommonOptions.Snapshot.Load.GranularLoadObjects, Program.PartialLoadObjects());
            return metadata;
        }

        private static Dictionary<string, DataTable> LoadPartly(string database)
        {
            // Each call makes a fresh catalogue under the given name and returns its tables keyed
            // by table name.
            SchemaSnapshot snapshot = new ExampleSnapshotManager().Create(null, Catalogue.Create(database, New.Major), PartlyMetadata());
            return snapshot.Data.Tables.Cast<DataTable>().ToDictionary(t => t.TableName);
        }

        private static long[] Ids(DataTable table)
        {
            // Distinct because Columns has several rows per object.
            return table.Rows.Cast<DataRow>().Select(r => (long)r["object_id"]).Distinct().OrderBy(id => id).ToArray();
        }

        [Fact]
        public void PartialLoadReadsOnlyTheObjectsAskedFor()
        {
            Dictionary<string, DataTable> tables = LoadPartly("tests-partly");

            // Tables and views are narrowed to the objects asked for, Columns holds the columns of
            // all five, and Schemas keeps both rows.
            Assert.Equal(new long[] { 1, 2, 3, 4 }, Ids(tables["Tables"]));
            Assert.Equal(new long[] { 5 }, Ids(tables["Views"]));
            Assert.Equal(new long[] { 1, 2, 3, 4, 5 }, Ids(tables["Columns"]));
            Assert.Equal(2, tables["Schemas"].Rows.Count);
        }

        [Fact]
        public void ScriptLongerThanTheMaximumIsSplit()
        {
            // With 400 registered, the Columns script for these objects comes out as two scripts.
            ExamplePlatform.Register(400);
            var generator = (PartlyLoadScriptGenerator)new ExampleLoaderContext().GetPartlyLoadScriptGenerator(New);
            generator.Initialize(Program.PartialLoadObjects());
            List<string> columns = generator.GetScripts().Single(s => s.Key == ExampleScripts.Columns).Value;

            Assert.Equal(2, columns.Count);
            // Both parts repeat the join line and begin their own WHERE.
            Assert.All(columns, script => Assert.Contains("LEFT JOIN sys_types t ON t.name = c.type_name\nWHERE", script));
            // A partial load through the manager still gathers the columns of all five objects
            // from the split script.
            Assert.Equal(new long[] { 1, 2, 3, 4, 5 }, Ids(LoadPartly("tests-split")["Columns"]));
            // The data-set path of ScriptProcessor throws ApplicationException on this generator.
            Assert.Throws<ApplicationException>(() => new ScriptProcessor(Catalogue.Create("tests-split", New.Major)).GetDataSets(generator).ToList());
        }

        [Fact]
        public void FormatterKeepsTheScriptsOwnWhere()
        {
            var formatter = new ScriptPartsFormatter<IWhereScriptPart>();
            // The WHERE inside the subquery and the quoted 'from' are not taken as clauses of the
            // outer query, and the trailing semicolon is dropped.
            formatter.ReadFromString("SELECT a, (SELECT max(b) FROM u WHERE u.a = t.a) AS m, 'from' FROM t WHERE x = 1 OR y = 2 ORDER BY a;");
            formatter.SelectPart.AddSubPart("c");
            formatter.FromPart.AddSubPart("JOIN v ON v.a = t.a");
            formatter.Where.AddSubPart(new WhereScriptPart<string> { MainPart = "z = 3" });

            // The original condition is put in parentheses before the added one is joined with
            // AND, so the OR keeps its meaning; each clause starts a new line.
            Assert.Equal("SELECT a, (SELECT max(b) FROM u WHERE u.a = t.a) AS m, 'from', c\nFROM t\nJOIN v ON v.a = t.a\nWHERE (x = 1 OR y = 2) AND z = 3\nORDER BY a",
                formatter.GetScript());

            formatter.ReadFromString("SELECT a FROM t UNION SELECT b FROM u WHERE x = 1");
            formatter.Where.AddSubPart(new WhereScriptPart<string> { MainPart = "z = 3" });
            // With a UNION the added WHERE goes to the first SELECT, and everything from UNION on
            // is kept as written.
            Assert.Equal("SELECT a\nFROM t\nWHERE z = 3\nUNION SELECT b FROM u WHERE x = 1", formatter.GetScript());
        }

        [Fact]
        public void NameExpressionsMatchAsTheirSqlDoes()
        {
            Expression<SearchLevels> equal = ExampleGranularExpressions.SchemaObject(Program.Named(NameTypes.Equal, "dbo", ObjectTypes.Table, "O'Brien").Levels, new[] { NameTypes.Equal, NameTypes.Equal });
            Expression<SearchLevels> like = ExampleGranularExpressions.SchemaObject(Program.Named(NameTypes.Like, "sales", ObjectTypes.Table, "Cust%").Levels, new[] { NameTypes.None, NameTypes.Like });

            // The apostrophe is doubled as in SQL string literals, and a level with NameTypes.None
            // adds no condition, so the like expression tests only the object name.
            Assert.Equal("(s.name='dbo'  AND o.name='O''Brien')", equal.AsString());
            Assert.Equal("(o.name LIKE 'Cust%')", like.AsString());
            Assert.True(like.Execute(Program.Named(NameTypes.Equal, "any", ObjectTypes.Table, "Customers").Levels));
            Assert.False(like.Execute(Program.Named(NameTypes.Equal, "any", ObjectTypes.Table, "Orders").Levels));
            // The pattern is anchored at the start, as LIKE is: Customers matches Cust%,
            // MyCustomers does not.
            Assert.False(like.Execute(Program.Named(NameTypes.Equal, "any", ObjectTypes.Table, "MyCustomers").Levels));
            // OutputStringLength counts the condition without the outer parentheses, 19 characters
            // here.
            Assert.Equal("o.name LIKE 'Cust%'".Length, like.OutputStringLength());
            Expression<SearchLevels> bracket = ExampleGranularExpressions.SchemaObject(Program.Named(NameTypes.Like, "sales", ObjectTypes.Table, "Cust(%").Levels, new[] { NameTypes.Equal, NameTypes.Like });
            // A parenthesis in the pattern matches itself, so Cust(% matches Cust(1).
            Assert.True(bracket.Execute(Program.Named(NameTypes.Equal, "sales", ObjectTypes.Table, "Cust(1)").Levels));
        }

        [Fact]
        public void TypedExpressionNeedsItsType()
        {
            var expression = new GranularTypedExpression(ExampleGranularExpressions.SchemaObject, ObjectTypes.Table);

            // NeedLoad holds when the requested types include Table, and not for Column alone.
            Assert.True(expression.NeedLoad(ObjectTypes.Table | ObjectTypes.View));
            Assert.False(expression.NeedLoad(ObjectTypes.Column));
            // GenerateExpression gives null for an object of another type, here a view.
            Assert.Null(expression.GenerateExpression(Program.Named(NameTypes.Equal, "dbo", ObjectTypes.View, "V")));
        }

        [Fact]
        public void MultiExpressionOptimizesAndExecutes()
        {
            var a = new CommonGranularExpressions.TypeExpression(ObjectTypes.Table, "a");
            var b = new CommonGranularExpressions.TypeExpression(ObjectTypes.View, "b");
            var c = new CommonGranularExpressions.TypeExpression(ObjectTypes.Column, "c");
            var or = new MultiExpression<SearchLevels>(MultiExpressionType.Or,
                new MultiExpression<SearchLevels>(MultiExpressionType.And, a, b), new MultiExpression<SearchLevels>(MultiExpressionType.And, a, c));
            var and = new MultiExpression<SearchLevels>(MultiExpressionType.And, a, b);
            SearchLevels table = new SearchLevels<int>(new SearchLevel<int>(1, ObjectTypes.Table));

            // Optimize factors the shared a out of the two ANDs, giving a AND (b OR c).
            or.Optimize();

            Assert.Equal("(a  AND (b OR c))", or.AsString());
            // For a single table level a holds but neither b nor c does, so the optimized OR and a
            // AND b are false, while b OR a is true.
            Assert.False(or.Execute(table));
            Assert.False(and.Execute(table));
            Assert.True(new MultiExpression<SearchLevels>(MultiExpressionType.Or, b, a).Execute(table));

            var onlyShared = new MultiExpression<SearchLevels>(MultiExpressionType.And,
                new MultiExpression<SearchLevels>(MultiExpressionType.Or, a, b), new MultiExpression<SearchLevels>(MultiExpressionType.Or, a));
            onlyShared.Optimize();
            // (a OR b) AND a reduces to a alone, which is false for a view level.
            Assert.Equal("a", onlyShared.AsString());
            Assert.False(onlyShared.Execute(new SearchLevels<int>(new SearchLevel<int>(1, ObjectTypes.View))));
        }
    }
}
