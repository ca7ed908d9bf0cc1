// Stand-in for the Unity scene of src/Test (art only in Unity): a render camera with its texture and one object per turret type for ExportTexture.
using UnityEngine;

public static class ExportSceneBuilder
{
	public static void Build()
	{
		GameObject cam = new GameObject("RenderCamera");
		Camera camera = cam.AddComponent<Camera>();
		camera.targetTexture = new RenderTexture(128, 128, 24);

		GameObject go = new GameObject("ExportTexture");
		ExportTexture export = go.AddComponent<ExportTexture>();
		export.renderCamera = camera;
		export.objects = new Transform[14];
		for (int i = 0; i < export.objects.Length; i++)
			export.objects[i] = new GameObject(((TurretType)i).ToString()).transform;
	}
}
