/*
 * Keeps the project's named data tables in one ScriptableObject, reached through a lazily created
 * singleton. Tables are created, found and removed by exact name, and CreateTable refuses a name
 * already in use, so tables added that way each have one match in GetTable. ToJson puts each
 * table's rows under its name.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Quarelio.Json;

namespace Quarelio.Unity
{
	public class AssetManager : ScriptableObject
	{
		public const string settingsAssetName = "AssetManager";
		public const string settingsAssetFolder = "Resources";
		public const string settingsAssetExtension = ".asset";

		private static AssetManager _instance;
		public static AssetManager Instance
		{
			get
			{
				if (_instance == null)
				{
					// Resources.Load returns null when no asset has this name, and the as cast
					// gives null for an asset of another type; in either case a new instance with
					// no backing asset is created and kept for later calls.
					_instance = Resources.Load(settingsAssetName) as AssetManager;
					if (_instance == null)
					{
						_instance = CreateInstance<AssetManager>();
					}
				}
				return _instance;
			}
		}

		[SerializeField]
		private List<AssetTable> mTables = new List<AssetTable>();

		[SerializeField]
		private string _generatePath = "Scripts/Models";
		public string GeneratePath { get => _generatePath; set => _generatePath = value; }

		[SerializeField]
		private string _namespaceModel = "Quarelio.Model";
		public string NamespaceModel { get => _namespaceModel; set => _namespaceModel = value; }

		public bool CreateTable(string name)
		{
			if (IsExistTable(name))
			{
				return false;
			}
			else
			{
				mTables.Add(new AssetTable()
				{
					tableName = name,
					column = new List<AssetColumn>(),
					realDatas = new List<AssetDataSerializable>(),
				});
				return true;
			}
		}

		public bool IsExistTable(string name)
		{
			return GetTable(name) != null;
		}

		public AssetTable GetTable(string name)
		{
			// The match is exact and case-sensitive; null comes back when no table has the name.
			return mTables.Find(p=>p.tableName == name);
		}

		public string[] TablesName()
		{
			return mTables.Select(p => p.tableName).ToArray();
		}

		public int CountTable
		{
			get
			{
				return mTables.Count;
			}
		}

		public bool DeleteTable(string tableName)
		{
			AssetTable table = this.GetTable(tableName);
			if (table != null)
				return mTables.Remove(table);
			return false;
		}

		/// <summary>
		/// Export data to json
		/// </summary>
		/// <returns>The json.</returns>
		public string ToJson()
		{
			Dictionary<string, object> dict = new Dictionary<string, object>();
			foreach (string key in this.TablesName())
				dict.Add(key, GetTable(key).Rows);
			return JsonUtil.Serialize(dict);
		}
	}
}
