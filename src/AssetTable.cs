/*
 * Stores one table as column definitions plus a flat list of cells, each holding a row id, a
 * column name and a value. Rows are rebuilt on demand by grouping cells by row id and adding the
 * id under RowId, so a row with no cells does not exist. Inserting and deleting call ResortId,
 * which renumbers rows from 1 so ids stay contiguous and createdId equals the row count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Quarelio.Json;

namespace Quarelio.Unity
{
	[Serializable]
	public class AssetTable
	{
		public const string PRIMARY_KEY_NAME = "RowId";

		public string tableName;

		public uint createdId;

		public List<AssetColumn> column;

		public List<AssetDataSerializable> realDatas;

		public ICollection<Dictionary<string, object>> Rows
		{
			get
			{
				Dictionary<uint, Dictionary<string, object>> rowsDict = new Dictionary<uint, Dictionary<string, object>>();
				foreach (var data in realDatas)
				{
					if (!rowsDict.ContainsKey(data.rowId))
						rowsDict[data.rowId] = new Dictionary<string, object> {{PRIMARY_KEY_NAME, data.rowId}};

					Dictionary<string, object> currentDict = rowsDict[data.rowId];
					// Each cell's column must be defined, since its type is needed to read the
					// value.
					AssetColumn assetColumn = column.Find(p=>p.name == data.columnName);
					currentDict[data.columnName] = data.GetData(assetColumn.type);
				}
				return rowsDict.Values;
			}
		}

		public Dictionary<string, object> GetRow(uint rowId)
		{
			Dictionary<string, object> dict = new Dictionary<string, object> {{PRIMARY_KEY_NAME, rowId}};
			
			List<AssetDataSerializable> sameIdElements = realDatas.FindAll(p=>p.rowId == rowId);
			foreach (var data in sameIdElements)
			{
				AssetColumn assetColumn = column.Find(p=>p.name == data.columnName);
				dict[data.columnName] = data.GetData(assetColumn.type);
			}

			return dict;
		}

		/// <summary>
		/// Export data to json
		/// </summary>
		/// <returns>The json.</returns>
		public string ToJson()
		{
			return JsonUtil.Serialize(this.Rows);
		}

		/// <summary>
		/// Count the row: bigger id
		/// </summary>
		public int CountRows
		{
			get
			{
				// Grouping by row id makes this the number of distinct rows with at least one
				// cell.
				return realDatas
					.GroupBy(d=>d.rowId)
						.Select(group=> new { group.Key, Count = group.Select(asset => asset.rowId).Distinct().Count() })
							.Count();
			}
		}



		#region Column
		public bool CreateColumn(string columnName, AssetDataType dataType)
		{
			if(column.Find(p => p.name == columnName) == null)
			{
				column.Add(new AssetColumn
				{
					name = columnName,
					type = dataType
				});
				return true;
			}
			return false;
		}

		public bool DeleteColumn(string columnName)
		{
			AssetColumn columnData = column.Find(p => p.name == columnName);
			if(columnData != null)
			{
				var result = column.Remove(columnData);
				// The cells of the removed column go too, so no cell is left without a defined
				// column.
				if (result)
					realDatas.RemoveAll(p=>p.columnName == columnName);
				return result;
			}
			return false;
		}

		public bool EditColumn(string columnName, AssetColumn columnData)
		{
			// The new name is written to the cells and to the column; stored values stay as they
			// are and are read with the new type afterwards.
			AssetColumn current = column.Find(p => p.name == columnName);
			if(current != null)
			{
				// Edit all datas
				realDatas.FindAll(a=>a.columnName == columnName).ForEach(data=>data.columnName = columnData.name);

				// Edit current column data
				current.name = columnData.name;
				current.type = columnData.type;
				return true;
			}
			return false;
		}
		#endregion

		#region Data
		public bool InsertRow(Dictionary<string, object> data)
		{
			try
			{
				// The id is taken before any cell is written; the catch below drops the cells
				// already written and gives the id back if writing fails.
				createdId++;
				// Only keys naming a defined column are stored; other keys are ignored.
				foreach (var colData in this.column)
				{
					if(data.ContainsKey(colData.name))
					{
						AssetDataSerializable serializableData = new AssetDataSerializable
						{
							rowId = createdId,
							columnName = colData.name
						};
						serializableData.SetData(data[colData.name]);
						realDatas.Add(serializableData);
					}
				}
				// If no key matched, the new id has no cells and ResortId drops it: with rows 1
				// and 2, createdId goes to 3 and back to 2, yet true is returned.
				ResortId();
				return true;
			}
			catch (Exception e)
			{
				realDatas.RemoveAll(p => p.rowId == createdId);
				createdId--;
				Debug.LogException(e);
			}
			return false;
		}

		public bool UpdateRowWithColumn (string columnName, uint id, object data)
		{
			AssetDataSerializable cell = realDatas.Find(p => p.rowId == id && p.columnName == columnName);
			if (cell != null)
			{
				cell.SetData(data);
				return true;
			}
			else
			{
				// A new cell needs an existing row and goes right after that row's last cell.
				int rowIndex = realDatas.FindLastIndex(p=>p.rowId == id);
				if (rowIndex == -1)
					return false;

				cell = new AssetDataSerializable
				{
					rowId = id,
					columnName = columnName
				};
				cell.SetData(data);
				realDatas.Insert(rowIndex + 1, cell);
				return true;
			}
		}

		public bool DeleteRow(uint id)
		{
			bool ok = realDatas.RemoveAll(p => p.rowId == id) > 0;
			if (ok)
			{
				// Later rows shift down: deleting row 2 of 3 turns row 3 into row 2 and sets
				// createdId to 2, so ids held by callers can change.
				ResortId();
			}
			return ok;
		}

		public void ResortId()
		{
			uint index = 0;
			foreach (var row in this.Rows)
			{
				++index;
				// Rows was built before renumbering, so this is the old id, used to find each cell
				// before it gets the new one.
				uint id = (uint)row[PRIMARY_KEY_NAME];
				foreach (var key in row.Keys)
				{
					if (key == PRIMARY_KEY_NAME)
						continue;
					AssetDataSerializable data = realDatas.Find(p => p.rowId == id && p.columnName == key);
					data.rowId = index;
				}
			}
			createdId = index;
		}
#endregion
	}

	[Serializable]
	public class AssetColumn
	{
		public string name;
		public AssetDataType type;
	}
}
