// Stand-in for the Unity build settings and project settings: the scenes Init, Cg, Main and src/Test's Export built in code, and the layer names.
using UnityEngine;

public static class Scenes
{
	public const int EnemyLayer = 8, GroundLayer = 9;

	public static void RegisterAll()
	{
		LayerMask.SetLayerName(EnemyLayer, "Enemy");
		LayerMask.SetLayerName(GroundLayer, "Ground");
		Engine.RegisterScene("Init", InitSceneBuilder.Build);
		Engine.RegisterScene("Cg", CgSceneBuilder.Build);
		Engine.RegisterScene("Main", BuildMain);
		Engine.RegisterScene("Export", ExportSceneBuilder.Build);
	}

	public static void BuildMain()
	{
		MainWorld.Build();
		MainUi.Build();
	}
}
