/*
 * Loads five JSON tables from Resources in Awake and serves typed cell lookups by table, record id
 * and field name. Each table's "Fields" array is turned into a field-to-position map, so a cell is
 * the record's value list indexed at that position. A table, id or field that was not loaded
 * throws a KeyNotFoundException in Get; nothing is defaulted.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class DatabaseManager : MonoBehaviour
{
	private static DatabaseManager instance;
	public static DatabaseManager Instance { get { return instance; } }

	//Resources/<table>.json: {"Fields": [field names], "<id>": [values in that order], ...}
	Dictionary<string, Dictionary<string, object>> tables = new Dictionary<string, Dictionary<string, object>>();
	//table -> field -> its place in a record
	Dictionary<string, Dictionary<string, int>> columns = new Dictionary<string, Dictionary<string, int>>();
	bool inited = false;

	void Awake()
	{
		instance = this;

		string[] names = { Level.LEVELS, SkillData.SKILLS, TurretData.TURRETS, EnemyData.ENEMIES, TutorialBuyData.TUTORIAL_BUY };
		for (int i = 0; i < names.Length; ++i)
		{
			Dictionary<string, object> table = (Dictionary<string, object>)Json.Deserialize(Resources.Load<TextAsset>(names[i]).text);
			List<object> fields = (List<object>)table["Fields"];
			columns[names[i]] = new Dictionary<string, int>();
			for (int j = 0; j < fields.Count; ++j)
			{
				columns[names[i]][(string)fields[j]] = j;
			}
			tables[names[i]] = table;
		}

		inited = true;
	}

	public bool IsInited()
	{
		return inited;
	}

	object Get(string table, string id, string field)
	{
		return ((List<object>)tables[table][id])[columns[table][field]];
	}

	public int GetInt(string table, string id, string field)
	{
		// MiniJSON gives numbers as long or double, so Convert is used rather than a cast; a
		// double such as 2.7 rounds to 3.
		return System.Convert.ToInt32(Get(table, id, field));
	}

	public float GetFloat(string table, string id, string field)
	{
		return System.Convert.ToSingle(Get(table, id, field));
	}

	public string GetString(string table, string id, string field)
	{
		// A direct cast, so a numeric cell read here throws InvalidCastException.
		return (string)Get(table, id, field);
	}

	public List<object> GetList(string table, string id, string field)
	{
		return (List<object>)Get(table, id, field);
	}
}
