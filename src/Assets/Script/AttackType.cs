//how an enemy prefab attacks: in the attack zones, or from the far zones with projectiles
public enum AttackType
{
	Melee,
	Range,
}
