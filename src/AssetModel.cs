using System;
using System.Collections.Generic;
using UnityEngine;

namespace Quarelio.Unity
{
	/// <summary>
	/// Maps a model type to the table named by its AssetName member and converts rows to and from
	/// fields and properties.
	/// </summary>
	public abstract class AssetModel<T> : AbstractData where T : AssetModel<T>, new() {
		public uint RowId { get; set; }

		/// <summary>
		/// Reads createdId, which ResortId sets to the number of rows after every insert or delete.
		/// </summary>
		public static int CountRow { get => (int)GetAssetTable().createdId; }

		public static bool AddRow(T data)
		{
			uint rowId;
			return AddRow(data, out rowId);
		}

		public static bool AddRow(T data, out uint rowId)
		{
			rowId = 0;
			AssetTable table = GetAssetTable();
			Dictionary<string, object> dict = ConvertModelToDict(data);
			bool result = table.InsertRow(dict);
			if (result)
				rowId = table.createdId;
			return result;
		}

		public static bool DeleteRow(uint rowId)
		{
			return GetAssetTable().DeleteRow(rowId);
		}

		/// <summary>
		/// Update row
		/// Auto ignore member in AbstractData
		/// </summary>
		/// <param name="newData"> New values data </param>
		public bool UpdateRow(T newData)
		{
			bool result = true;
			try{
				AssetTable table = GetAssetTable();
				Dictionary<string, object> dict = ConvertModelToDict(newData);
				// Each key is written as its own cell, so a failure partway leaves earlier columns
				// already updated before false is returned; a row without cells gives false.
				foreach (var key in dict.Keys)
				{
					result &= table.UpdateRowWithColumn(key, RowId, dict[key]);
				}				
			}catch{
				return false;
			}
			return result;
		}

		/// <summary>
		/// Update row
		/// Auto ignore member in AbstractData
		/// </summary>
		/// <param name="newData"> New values data </param>
		public static bool UpdateRow(uint rowId, T newData)
		{
			AssetTable table = GetAssetTable();
			// If rowId does not exist, GetRow gives only the row id and the model keeps its
			// defaults; the per-column updates then find no row and false is returned.
			T oldModel = ConvertDictToModel(table, table.GetRow(rowId));
			return oldModel.UpdateRow(newData);
		}

		public static List<T> GetAll()
		{
			List<T> models = new List<T>();
			AssetTable table = GetAssetTable();
			foreach (var rowDict in table.Rows)
				models.Add(ConvertDictToModel(table, rowDict));
			return models;
		}

		public static T GetRow(uint rowId)
		{
			AssetTable table = GetAssetTable();
			var dict = table.GetRow(rowId);
			return ConvertDictToModel(table, dict);
		}

		private static T ConvertDictToModel(AssetTable table, Dictionary<string,object> dict)
		{
			T assetModel = new T();
			foreach (var key in dict.Keys)
			{
				var columnType = table.column.Find(p => p.name == key);
				if (columnType == null)
					assetModel.SetMemberValue(key, dict[key]);
				else if (dict[key] != null)
					assetModel.SetMemberValue(key, dict[key]);
			}
			return assetModel;
		}
			

		/// <summary>
		/// Convert model to dict
		/// Remove member in AbstractData assembly
		/// </summary>
		/// <returns>The model to dict.</returns>
		/// <param name="data">Data.</param>
		static Dictionary<string, object> ConvertModelToDict(T data)
		{
			Dictionary<string, object> dict = new Dictionary<string, object>();
			foreach (var field in data.GetFields())
				dict[field.Name] = field.GetValue(data);
			foreach (var prop in data.GetProperties())
				dict[prop.Name] = prop.GetValue(data);
			return dict;
		}

		static AssetTable GetAssetTable()
		{
			// A throwaway instance is built only to read AssetName, so T needs a parameterless
			// constructor.
			string tableName = new T().GetMemberValue("AssetName").ToString();
			AssetTable table = AssetManager.Instance.GetTable(tableName);
			if (table == null)
				throw new Exception("Asset table does not exist! Please re-check your AssetManager at: \nUnityEditor -> Menu -> Quarelio SDK -> Asset Manager");
			return table;
		}
	}
}
