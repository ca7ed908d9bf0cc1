//the colour under an enemy's feet: which turrets hurt it (red: physical, blue: magic, green: real)
public enum EnemyType
{
	Red = 1,
	Blue = 2,
	Green = 3,
}
