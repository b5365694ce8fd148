/*
 * Tests the static SQLiteManager API against a database file created in a temporary folder, with
 * Application.persistentDataPath redirected there. The culture is set to one that writes decimals
 * with a comma, so reals must still be stored and read correctly. Every test class instance uses
 * its own Guid-based database name, so the manager's cached databases are never shared between
 * tests. Dispose closes the database, removes it from the cache, deletes the folder and restores
 * the path and culture. Row builds ContentValues from name–value pairs, and All reads the hero
 * rows back in id order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Quarelio.Unity.SQLite;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so the constructor and Dispose wrap every test.
    /// </summary>
    public class SqliteTests : IDisposable
    {
        public enum Rank { Low, Gold }

        public class Hero
        {
            public int id;
            public string name;
            public float hp;
            /// <summary>
            /// rank is a property rather than a field, so the typed selects must fill properties as
            /// well as fields.
            /// </summary>
            public Rank rank { get; set; }
        }

        private readonly string oldPath = Application.persistentDataPath;
        private readonly CultureInfo oldCulture = CultureInfo.CurrentCulture;
        private readonly string dir = Directory.CreateTempSubdirectory("sqlite-test").FullName;
        private readonly string db = "t" + Guid.NewGuid().ToString("N") + ".db";

        public SqliteTests()
        {
            Application.persistentDataPath = dir;
            // A device whose locale writes 2.5 as "2,5".
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        }

        public void Dispose()
        {
            try
            {
                SQLiteManager.CloseDB(db);
                // Removing the cache entry stops the closed instance from being handed back by a
                // later LoadDB.
                SQLiteManager.Instance._dbDic.Remove(db);
                Directory.Delete(dir, true);
            }
            finally
            {
                Application.persistentDataPath = oldPath;
                CultureInfo.CurrentCulture = oldCulture;
            }
        }

        private void CreateHeroes()
        {
            SQLiteManager.LoadDB(db).ExecuteNonQuery(
                "create table hero(id integer primary key, name text, hp real, rank integer)");
        }

        /// <summary>
        /// Pairs alternate column name and value; for example, Row("id", 1, "name", "a") gives {id:
        /// 1, name: "a"}. An odd count throws IndexOutOfRangeException at pairs[i + 1].
        /// </summary>
        private static ContentValues Row(params object[] pairs)
        {
            var values = new ContentValues(new Dictionary<string, object>(), false);
            for (int i = 0; i < pairs.Length; i += 2)
                values.Values[(string)pairs[i]] = pairs[i + 1];
            return values;
        }

        private List<ContentValues> All()
        {
            // The where text is followed by an order clause, so rows come back sorted by id.
            return SQLiteManager.SelectTable(db, "hero", "id > 0 order by id");
        }

        [Fact]
        public void LoadDB_KeepsOneDatabasePerNameUnderPersistentFolder()
        {
            SqliteDatabase first = SQLiteManager.LoadDB(db);
            Assert.Same(first, SQLiteManager.LoadDB(db));
            CreateHeroes();
            // The file is created under persistentDataPath, named exactly as passed.
            Assert.True(File.Exists(Path.Combine(dir, db)));
        }

        [Fact]
        public void TableCheck_TrueForTableFalseForMissing()
        {
            CreateHeroes();
            Assert.True(SQLiteManager.TableCheck(db, "hero"));
            Assert.False(SQLiteManager.TableCheck(db, "villain"));
        }

        [Fact]
        public void Insert_WritesContentValuesWithQuotesAndNulls()
        {
            CreateHeroes();
            // The single quote must be escaped, 2.5 must survive the comma-decimal culture, and
            // null stays NULL.
            SQLiteManager.Insert(db, "hero", Row("id", 1, "name", "o'k", "hp", 2.5, "rank", null));
            ContentValues row = Assert.Single(All());
            // Integer columns come back as long (1L), and real columns as double.
            Assert.Equal(new object[] { 1L, "o'k", 2.5, null }, row.Values.Values);
        }

        [Fact]
        public void Insert_WithUniqueKey_SkipsExistingKeyValue()
        {
            SQLiteManager.LoadDB(db).ExecuteNonQuery("create table hero(id integer, name text)");
            // The last argument names a key column, and a row is skipped when that value already
            // exists: id 2 repeats "a'", and id 3 with "c" repeats id 3. The ids left are 1 and 3.
            SQLiteManager.Insert(db, "hero", Row("id", 1, "name", "a'"), "name");
            SQLiteManager.Insert(db, "hero", Row("id", 2, "name", "a'"), "name");
            SQLiteManager.Insert(db, "hero", Row("id", 3, "name", "b"), "name");
            SQLiteManager.Insert(db, "hero", Row("id", 3, "name", "c"), "id");
            Assert.Equal(new object[] { 1L, 3L }, All().ConvertAll(r => r.Values["id"]));
        }

        [Fact]
        public void Insert_ValueListFillsColumnsInOrder()
        {
            CreateHeroes();
            // The values fill the columns in table order; null for the integer primary key gives
            // id 1, and 1 maps to Rank.Gold.
            SQLiteManager.Insert(db, "hero", new List<object> { null, "x'y", 1.5, 1 });
            Hero hero = Assert.Single(SQLiteManager.SelectTableAll<Hero>(db, "hero"));
            Assert.Equal((1, "x'y", 1.5f, Rank.Gold), (hero.id, hero.name, hero.hp, hero.rank));
        }

        [Fact]
        public void MultiInsert_QuotesStringsAndNullsOnlyTheKeyColumn()
        {
            CreateHeroes();
            // The null list entry is skipped; a null in the key column "id" is written as NULL, so
            // it gets automatic ids 1 and then 8 after 7. Other nulls are written as empty
            // strings.
            SQLiteManager.MultiInsert(db, "hero", new List<ContentValues>
            {
                Row("id", null, "name", "say \"hi\"", "hp", 1.5, "rank", null),
                null,
                Row("id", 7, "name", "b", "hp", 2, "rank", 1),
                Row("id", null, "name", null, "hp", 3, "rank", 0),
            }, "id");
            List<ContentValues> rows = All();
            Assert.Equal(new object[] { 1L, 7L, 8L }, rows.ConvertAll(r => r.Values["id"]));
            Assert.Equal(new object[] { "say \"hi\"", "b", "" }, rows.ConvertAll(r => r.Values["name"]));
            Assert.Equal("", rows[0].Values["rank"]);

            var many = new List<ContentValues>();
            // 1200 rows (ids 10 to 1209) plus the 3 above give 1203 rows in total.
            for (int i = 10; i < 1210; i++)
                many.Add(Row("id", i, "name", "n", "hp", 0.5, "rank", 0));
            SQLiteManager.MultiInsert(db, "hero", many);
            Assert.Equal(1203, All().Count);
        }

        [Fact]
        public void Select_GivesRowsAndNullOnFailureThenWorksAgain()
        {
            CreateHeroes();
            SQLiteManager.Insert(db, "hero", Row("id", 1, "name", "a"));
            DataTable table = SQLiteManager.Select(db, "hero", new[] { "id", "name" }, "name = 'a'");
            Assert.Equal("a", Assert.Single(table.Rows)["name"]);
            // An unknown column makes Select return null instead of throwing, and the manager
            // keeps working for the selects that follow.
            Assert.Null(SQLiteManager.Select(db, "hero", new[] { "nope" }));
            Assert.Empty(SQLiteManager.SelectTableAll(db, "villain"));
            Assert.Single(SQLiteManager.SelectTableAll(db, "hero"));
        }

        [Fact]
        public void SelectTable_MapsRowsToModelAndContentValues()
        {
            CreateHeroes();
            SQLiteManager.Insert(db, "hero", Row("id", 1, "name", "a", "hp", 9.5, "rank", 1));
            SQLiteManager.Insert(db, "hero", Row("id", 2, "name", "b", "hp", 1, "rank", 0));
            Hero hero = Assert.Single(SQLiteManager.SelectTable<Hero>(db, "hero", "id = 1"));
            Assert.Equal((1, "a", 9.5f, Rank.Gold), (hero.id, hero.name, hero.hp, hero.rank));
            Assert.Equal(2, SQLiteManager.SelectTable<Hero>(db, "hero").Count);
            Assert.Equal("b", Assert.Single(SQLiteManager.SelectTable(db, "hero", "id = 2")).Values["name"]);
        }

        [Fact]
        public void Update_ByWhereAndUpdateTransactionById()
        {
            CreateHeroes();
            SQLiteManager.Insert(db, "hero", Row("id", 1, "name", "a", "hp", 1));
            SQLiteManager.Insert(db, "hero", Row("id", 2, "name", "b", "hp", 1));
            // In Update, a null sets the column to NULL, unlike in MultiInsert, where it becomes
            // "".
            Assert.True(SQLiteManager.Update(db, "hero", Row("name", "z'", "hp", null), "id = 1"));
            // The dictionary key is the row id, so only row 2 has its hp set to 5.
            Assert.True(SQLiteManager.UpdateTransaction(db, "hero", new Dictionary<int, ContentValues>
            {
                { 2, Row("hp", 5) },
            }));
            List<ContentValues> rows = All();
            Assert.Equal(("z'", null), (rows[0].Values["name"], rows[0].Values["hp"]));
            Assert.Equal(5.0, rows[1].Values["hp"]);
        }

        [Fact]
        public void Delete_ByWhereThenAllRows()
        {
            CreateHeroes();
            SQLiteManager.Insert(db, "hero", Row("id", 1));
            SQLiteManager.Insert(db, "hero", Row("id", 2));
            SQLiteManager.Delete(db, "hero", "id = 1");
            Assert.Equal(2L, Assert.Single(All()).Values["id"]);
            // With no where clause, Delete removes every row.
            SQLiteManager.Delete(db, "hero");
            Assert.Empty(All());
        }

        [Fact]
        public void Insert_ThrowsOnBadSqlWhileOthersReturnFailure()
        {
            CreateHeroes();
            // Only Insert throws; Update and UpdateTransaction return false, Delete reports
            // nothing, and Select returns null.
            Assert.Throws<SqliteException>(() => SQLiteManager.Insert(db, "hero", Row("nope", 1)));
            Assert.False(SQLiteManager.Update(db, "hero", Row("nope", 1), "id = 1"));
            Assert.False(SQLiteManager.UpdateTransaction(db, "hero", new Dictionary<int, ContentValues> { { 1, Row("nope", 1) } }));
            SQLiteManager.Delete(db, "hero", "nope = 1");
            SQLiteManager.Delete(db, "villain");
            Assert.Null(SQLiteManager.Select(db, "villain", new[] { "*" }));
        }

        [Fact]
        public void CloseDB_ClosedDatabaseOpensAgainOnUse()
        {
            CreateHeroes();
            // A closed database is opened again by the next call that uses it.
            SQLiteManager.CloseDB(db);
            SQLiteManager.Insert(db, "hero", Row("id", 1));
            Assert.Single(All());
        }

        [Fact]
        public void Clear_DropsCachedDatabases()
        {
            SqliteDatabase first = SQLiteManager.LoadDB(db);
            first.Close();
            // Clear empties the cache, so the next LoadDB builds a new instance.
            SQLiteManager.Clear();
            Assert.NotSame(first, SQLiteManager.LoadDB(db));
        }

        [Fact]
        public void IsFileExists_AndDeleteDB_RemoveTheFile()
        {
            Assert.False(SQLiteManager.IsFileExists(db));
            CreateHeroes();
            Assert.True(SQLiteManager.IsFileExists(db));
            // DeleteDB returns true when it removes the file and false when no file exists.
            Assert.True(SQLiteManager.DeleteDB(db));
            Assert.False(SQLiteManager.IsFileExists(db));
            Assert.False(SQLiteManager.DeleteDB(db));
        }
    }
}
