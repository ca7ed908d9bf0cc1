/// <summary>
/// Reads one row of the "enemies" table by id through DatabaseManager into a plain record: stats,
/// the EnemyType number, a scale and the index of its model prefab. IsBoss and IsSpeed are true
/// only when the stored number is exactly 1, so 0 and 2 alike give false.
/// </summary>
public class EnemyData
{
	public const string ENEMIES = "enemies";

	public float MaxHp;
	public float Atk;
	public float Speed;
	public float AttackInterval;
	//EnemyType
	public int Type;
	public float PhysicDef;
	public float MagicDef;
	public float Scale;
	//index in EnemyManager.Enemies
	public int Model;
	public bool IsBoss;
	public bool IsSpeed;

	public static EnemyData GetDataById(string id)
	{
		DatabaseManager db = DatabaseManager.Instance;
		return new EnemyData()
		{
			MaxHp = db.GetFloat(ENEMIES, id, "MaxHp"),
			Atk = db.GetFloat(ENEMIES, id, "Atk"),
			Speed = db.GetFloat(ENEMIES, id, "Speed"),
			AttackInterval = db.GetFloat(ENEMIES, id, "AttackInterval"),
			Type = db.GetInt(ENEMIES, id, "Type"),
			PhysicDef = db.GetFloat(ENEMIES, id, "PhysicDef"),
			MagicDef = db.GetFloat(ENEMIES, id, "MagicDef"),
			Scale = db.GetFloat(ENEMIES, id, "Scale"),
			Model = db.GetInt(ENEMIES, id, "Model"),
			IsBoss = db.GetInt(ENEMIES, id, "IsBoss") == 1,
			IsSpeed = db.GetInt(ENEMIES, id, "IsSpeed") == 1,
		};
	}
}
