//turret ids 0..13 (TurretManager.TurretTransforms holds id * 3 + level - 1); the colour says which damage it deals
public enum TurretType
{
	MachineGun = 0,		//red, Machinegun
	Gatling = 1,		//red, Gatling
	Hammer = 2,			//red, Hammer
	Mortar = 3,			//red, Mortar
	Rocket = 4,			//red, Rocket1
	Crystal = 5,		//blue, Machinegun
	FrostGatling = 6,	//blue, Gatling
	ThunderHammer = 7,	//blue, Hammer
	Tesla = 8,			//blue, Tesla
	BlueRockets = 9,	//blue, Rocket2
	Flamer = 10,		//green, FireTurret
	Gauss = 11,			//green, Gauss
	Plasma = 12,		//green, Plasma
	Laser = 13,			//green, Laser
}
