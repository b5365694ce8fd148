/*
 * Tests the asset tables behind AssetModel and AssetManager, AppSetting's distributor and version
 * handling, and the JSON reader and writer. The asset manager, settings and current culture are
 * shared, so a test that adds a table or distributor or changes the culture undoes it in a finally
 * block. The expected values spell out the rules: row ids are renumbered in order after a delete,
 * JSON numbers read back as long or double, unparsable cells fall back to a per-type default, and
 * versions keep at most three integer parts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Quarelio.Json;
using Quarelio.Unity;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class AssetsJsonTests
    {
        /// <summary>
        /// The test creates a table under AssetName with one column per field, matching name and
        /// type; RowId is not declared here, so it comes from AssetModel&lt;Hero&gt;.
        /// </summary>
        public class Hero : AssetModel<Hero>
        {
            public const string AssetName = "W3Heroes";
            public int Level;
            public string Name;
            public float Speed;
            public bool Alive;
            public Vector3 Spawn;
            public Color Tint;
            public Sprite Icon;
        }

        public class Shot
        {
            public string Name;
            public Color Tint;
            public RuntimePlatform Kind;
            /// <summary>
            /// Marked QuarelioNonSerialized, so it is left out of the JSON and reads back as 0.
            /// </summary>
            [QuarelioNonSerialized] public int Hidden;
            /// <summary>
            /// A property, written after the fields in the expected JSON.
            /// </summary>
            public Vector3 At { get; set; }
        }

        [Fact]
        public void AssetModelAddsReadsUpdatesDeletesAndExports()
        {
            var app = QuarelioApplication.Instance;
            AssetManager.Instance.CreateTable(Hero.AssetName);
            var table = AssetManager.Instance.GetTable(Hero.AssetName);
            // Each "name:type" pair becomes a column, the type parsed by name into AssetDataType.
            foreach (var col in new[] { "Level:Int32", "Name:String", "Speed:Float", "Alive:Boolean", "Spawn:Vector3", "Tint:Color", "Icon:Sprite" })
                table.CreateColumn(col.Split(':')[0], (AssetDataType)Enum.Parse(typeof(AssetDataType), col.Split(':')[1]));
            var icon = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero);
            icon.name = "icon";
            try
            {
                for (int i = 1; i <= 3; i++)
                    Assert.True(Hero.AddRow(new Hero { Level = i, Name = "h" + i, Speed = i / 2f, Alive = i != 2, Spawn = new Vector3(i, 2, 3), Tint = Color.red, Icon = icon }));
                uint id;
                // The out overload gives the new row id: 4 after three rows.
                Assert.True(Hero.AddRow(new Hero { Level = 4 }, out id));
                Assert.Equal(4u, id);
                Assert.Equal(4, Hero.CountRow);

                var second = Hero.GetRow(2);
                Assert.Equal(2, second.Level);
                Assert.Equal("h2", second.Name);
                Assert.Equal(1f, second.Speed);
                Assert.False(second.Alive);
                Assert.Equal(new Vector3(2, 2, 3), second.Spawn);
                Assert.Equal(Color.red, second.Tint);
                Assert.Same(icon, second.Icon);
                Assert.Equal(2u, second.RowId);
                // Updating through the fetched row changes only row 2, its RowId; row 1 is checked
                // unchanged.
                Assert.True(second.UpdateRow(new Hero { Level = 20, Tint = Color.red, Icon = icon }));
                Assert.Equal(20, Hero.GetRow(2).Level);
                Assert.Equal(1, Hero.GetRow(1).Level);

                Assert.True(Hero.UpdateRow(3, new Hero { Level = 30, Name = "x", Spawn = Vector3.one, Tint = Color.blue, Icon = icon }));
                Assert.Equal(30, Hero.GetRow(3).Level);
                Assert.Equal(Color.blue, Hero.GetRow(3).Tint);

                // Deleting row 2 renumbers the rest: rows 1, 3 and 4 become 1, 2 and 3, so levels
                // read 1, 30, 4.
                Assert.True(Hero.DeleteRow(2));
                var all = Hero.GetAll();
                Assert.Equal(new uint[] { 1, 2, 3 }, all.Select(h => h.RowId));
                Assert.Equal(new[] { 1, 30, 4 }, all.Select(h => h.Level));
                Assert.Equal(3, Hero.CountRow);
                Assert.Equal(3, table.CountRows);

                // The export writes the sprite by name and a Vector3 as an object with x, y, z;
                // row index 1 is the former row 3, whose Spawn is Vector3.one.
                var rows = table.ToJson().JsonToObject<List<Dictionary<string, object>>>();
                Assert.Equal(3, rows.Count);
                Assert.Equal(2L, rows[1]["RowId"]);
                Assert.Equal("icon", rows[1]["Icon"]);
                Assert.Equal(1L, ((Dictionary<string, object>)rows[1]["Spawn"])["z"]);
                var manager = AssetManager.Instance.ToJson().JsonToObject<Dictionary<string, List<Dictionary<string, object>>>>();
                Assert.Equal(30L, manager[Hero.AssetName][1]["Level"]);
            }
            finally
            {
                // The manager is shared, so the table is removed even when an assert fails.
                AssetManager.Instance.DeleteTable(Hero.AssetName);
            }
        }

        [Fact]
        public void AppSettingSwitchesDistributorAndParsesVersions()
        {
            var setting = AppSetting.Instance;
            // Saved so finally can restore the selection after removing the added distributor.
            int index = setting.SelectedDistributeIndex;
            var staging = new AppSetting.Distributor("W3Staging") { urlWeb = "staging.test", portWeb = 8080 };
            staging.extraInfo.Add(new AppSetting.ExtraInfo { key = "level", value = "12" });
            setting.Distributors.Add(staging);
            try
            {
                // Arguments are version, build number and environment name; naming W3Staging
                // selects it, and its url, port and extra info follow.
                AppSetting.SetVersion("2.3.4", "56", "W3Staging");
                Assert.Equal("W3Staging", AppSetting.EnvironmentName);
                Assert.Equal("staging.test", AppSetting.HttpUrl);
                Assert.Equal(8080, AppSetting.HttPort);
                Assert.Equal("2.3.4", AppSetting.Version);
                Assert.Equal(56, AppSetting.BuildNumber);
                // Stored as the text "12" and read as int; a missing key gives null for string.
                Assert.Equal(12, AppSetting.GetExtraInfo<int>("level"));
                Assert.False(AppSetting.ContainsExtraInfo("none"));
                Assert.Null(AppSetting.GetExtraInfo<string>("none"));

                // An unknown environment keeps W3Staging, "3" replaces only the first part of
                // 2.3.4, and the non-numeric build "x" leaves 56.
                AppSetting.SetVersion("3", "x", "nowhere");
                Assert.Equal("W3Staging", AppSetting.EnvironmentName);
                Assert.Equal("3.3.4", AppSetting.Version);
                Assert.Equal(56, AppSetting.BuildNumber);
            }
            finally
            {
                setting.Distributors.Remove(staging);
                setting.SelectedDistributeIndex = index;
            }
        }

        [Fact]
        public void JsonRoundTripsModelWithVector3AndColor()
        {
            var app = QuarelioApplication.Instance;
            var shot = new Shot { Name = "a", At = new Vector3(1.5f, -2, 0), Tint = new Color(1, 0.5f, 0, 1), Kind = RuntimePlatform.Android, Hidden = 7 };
            string json = shot.ToJson();
            // Fields come first in declaration order, then the At property; the enum is written as
            // its number and Hidden is absent.
            Assert.Equal("{\"Name\":\"a\",\"Tint\":{\"r\":1,\"g\":0.5,\"b\":0,\"a\":1},\"Kind\":11,\"At\":{\"x\":1.5,\"y\":-2,\"z\":0}}", json);

            // Wrapped in an array so the reader returns a list of one.
            var back = ("[" + json + "]").JsonToObject<List<Shot>>().Single();
            Assert.Equal("a", back.Name);
            Assert.Equal(shot.At, back.At);
            Assert.Equal(shot.Tint, back.Tint);
            Assert.Equal(RuntimePlatform.Android, back.Kind);
            Assert.Equal(0, back.Hidden);
            // Enums also read from their name.
            Assert.Equal(RuntimePlatform.IPhonePlayer, "{\"Kind\":\"IPhonePlayer\"}".JsonToObject<Shot>().Kind);
            Assert.Equal(new Color(0, 0, 1, 1), "{\"r\":0,\"g\":0,\"b\":1,\"a\":1}".JsonToObject<Color>());
        }

        [Fact]
        public void ErrorBodyParsesToDictionaryWithList()
        {
            // Whitespace around tokens is allowed; integers read as long, 1.5e1 as double 15.0,
            // and nested objects and arrays become Dictionary and List<object>.
            var body = " { \"error\" : [ \"bad \\\"x\\\"\", 2, 1.5e1, true, null, {\"k\":[]} ], \"n\": -3 } ".JsonToObject<Dictionary<string, object>>();
            var errors = Assert.IsType<List<object>>(body["error"]);
            Assert.Equal(new object[] { "bad \"x\"", 2L, 15.0, true, null }, errors.Take(5));
            Assert.Empty((List<object>)((Dictionary<string, object>)errors[5])["k"]);
            Assert.Equal(-3L, body["n"]);
        }

        [Theory]
        [InlineData("{\"a\":1,}")]
        [InlineData("[1,]")]
        [InlineData("{\"a\" 1}")]
        [InlineData("\"open")]
        [InlineData("tru")]
        [InlineData("1 2")]
        [InlineData("")]
        public void MalformedJsonThrowsFormatException(string json)
        {
            // Each case breaks one rule: trailing comma in an object or array, missing colon,
            // unclosed string, cut-short literal, a second top-level value, or empty input.
            Assert.Throws<FormatException>(() => json.JsonToObject<object>());
        }

        [Fact]
        public void WriterEscapesIndentsAndJsonUnicodeToUTF8UndoesOnlyUnicodeEscapes()
        {
            string text = "é\"\\\n\t\u0001/ \\u0041";
            string json = JsonUtil.Serialize(text);
            Assert.Equal("\"\\u00e9\\\"\\\\\\n\\t\\u0001/ \\\\u0041\"", json);
            Assert.Equal(text, json.JsonToObject<string>());
            string utf8 = JsonUtil.JsonUnicodeToUTF8(JsonUtil.Serialize(new Dictionary<string, object> { { "name", "Hà Nội ✓" }, { "path", "\\u00e9" } }));
            Assert.Equal("{\"name\":\"Hà Nội ✓\",\"path\":\"\\\\u00e9\"}", utf8);
            // The formatted writer indents by four spaces, puts ": " after keys, still escapes é,
            // and writes a plain object as {}.
            Assert.Equal("{\n    \"a\": [\n        1,\n        \"\\u00e9\"\n    ],\n    \"b\": {}\n}",
                new Dictionary<string, object> { { "a", new object[] { 1, "é" } }, { "b", new object() } }.ToJsonFormat());
        }

        [Theory]
        [InlineData("1.2.3", "4", "1.2.3.4")]
        [InlineData("2.x.5.9", "", "2.5.9.1")]
        [InlineData("1.2.3.4.5", "x", "1.2.3.1")]
        [InlineData("7", "3", "7.1.0.3")]
        [InlineData("", "", "0.1.0.1")]
        public void PlatformSetVersionParsesIntegerPartsUpToThree(string version, string sub, string full)
        {
            // The cases show the parsing: integer parts are taken in order, up to three, skipping
            // non-numbers; parts not given stay 0.1.0, and an empty or non-numeric build becomes
            // 1.
            var platform = new AppSetting.DistributorPlatform(RuntimePlatform.Android);
            platform.SetVersion(version, sub);
            Assert.Equal(full, platform.FullVersion);
        }

        /// <summary>
        /// Each row is a data type, stored text, stored object and expected value: unparsable text
        /// gives the type's default, 300 overflows a byte to 0, -1 does not fit UInt64, and a
        /// texture alone makes no Sprite.
        /// </summary>
        public static IEnumerable<object[]> Fallbacks()
        {
            var texture = new Texture2D(1, 1);
            yield return new object[] { AssetDataType.Vector3, "", null, Vector3.zero };
            yield return new object[] { AssetDataType.Vector2, "{\"x\":", null, Vector2.zero };
            yield return new object[] { AssetDataType.Color, "[1,", null, Color.white };
            yield return new object[] { AssetDataType.Int32, "abc", null, 0 };
            yield return new object[] { AssetDataType.Byte, "300", null, (byte)0 };
            yield return new object[] { AssetDataType.Boolean, "yes", null, false };
            yield return new object[] { AssetDataType.Float, "1.2.3", null, 0f };
            // Read as 1.5 although the test sets de-DE, so number parsing does not follow the
            // current culture.
            yield return new object[] { AssetDataType.Double, "1.5", null, 1.5 };
            yield return new object[] { AssetDataType.UInt64, "-1", null, 0UL };
            yield return new object[] { AssetDataType.Sprite, "", texture, null };
            yield return new object[] { AssetDataType.Texture, "", texture, texture };
            yield return new object[] { AssetDataType.String, "raw", null, "raw" };
        }

        [Theory]
        [MemberData(nameof(Fallbacks))]
        public void GetDataFallsBackPerType(AssetDataType type, string data, UnityEngine.Object obj, object expected)
        {
            var app = QuarelioApplication.Instance;
            var cell = new AssetDataSerializable { data = data, dataObject = obj };
            // Saved so finally restores the culture for later tests even if GetData throws.
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            // Read on a device whose locale writes 1.5 as "1,5".
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            object value;
            try { value = cell.GetData(type); }
            finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
            Assert.Equal(expected, value);
            if (expected != null)
                Assert.IsType(expected.GetType(), value);
        }

        [Fact]
        public void ResortIdRenumbersRowsInOrderAfterDelete()
        {
            // Built directly with empty lists, outside AssetManager.
            var table = new AssetTable { column = new List<AssetColumn>(), realDatas = new List<AssetDataSerializable>() };
            table.CreateColumn("A", AssetDataType.Int32);
            table.CreateColumn("B", AssetDataType.String);
            // A second column named A is refused.
            Assert.False(table.CreateColumn("A", AssetDataType.String));
            for (int i = 1; i <= 4; i++)
                table.InsertRow(new Dictionary<string, object> { { "A", i * 10 } });
            // Only row 3 gets a B value; the other rows have no B key at all.
            Assert.True(table.UpdateRowWithColumn("B", 3, "three"));

            // Deleting row 2 renumbers ids to 1, 2, 3 and createdId follows, so B moves with its
            // row to id 2 and id 3, formerly 4, has none; a missing id gives false.
            Assert.True(table.DeleteRow(2));
            Assert.False(table.DeleteRow(9));
            Assert.Equal(3u, table.createdId);
            Assert.Equal(new object[] { 10, 30, 40 }, table.Rows.Select(r => r["A"]));
            Assert.Equal("three", table.GetRow(2)["B"]);
            Assert.False(table.GetRow(3).ContainsKey("B"));

            // The next insert takes id 4.
            table.InsertRow(new Dictionary<string, object> { { "A", 50 } });
            Assert.Equal(new uint[] { 1, 2, 3, 4 }, table.Rows.Select(r => (uint)r[AssetTable.PRIMARY_KEY_NAME]));
            // Renaming B to C and deleting A leaves C as the only non-key column, on the one row
            // that had a value.
            Assert.True(table.EditColumn("B", new AssetColumn { name = "C", type = AssetDataType.String }));
            Assert.True(table.DeleteColumn("A"));
            Assert.Equal(new[] { "C" }, table.Rows.SelectMany(r => r.Keys).Where(k => k != AssetTable.PRIMARY_KEY_NAME));
        }
    }
}
