/*
 * Saves one PNG per listed object from renderCamera's target texture, and it also runs in edit
 * mode. Every 0.1 s it captures the current image under the next object's name, then deactivates
 * that object.
 */
using UnityEngine;
using System.Collections;
using System.IO;
[ExecuteInEditMode]
public class ExportTexture : MonoBehaviour
{

	public Camera renderCamera;

	public Transform[] objects;

	void Start ()
	{
		StartCoroutine(Export());
	}


	IEnumerator Export()
	{
		int cnt = 0;
		foreach (Transform tr in objects)
		{
			
			yield return new WaitForSeconds(0.1f);

			cnt++;
			Debug.Log("deal export with " + cnt + ":" + tr.name);

			DumpRenderTexture(renderCamera.targetTexture, tr.name+".png");

			tr.gameObject.SetActive(false);
		}

		Debug.Log("finished export");
	}

	public void DumpRenderTexture(RenderTexture rt, string pngOutPath)
	{

		var oldRT=RenderTexture.active;
		var tex=new Texture2D(rt.width,rt.height);
		// ReadPixels reads from the active render texture, so rt is made active first and the
		// previous one is restored afterwards.
		RenderTexture.active = rt;
		tex.ReadPixels(new Rect(0,0,rt.width,rt.height),0,0);
		tex.Apply();
		File.WriteAllBytes(pngOutPath, tex.EncodeToPNG());
		RenderTexture.active = oldRT;
		rt.Release ();

		Resources.UnloadUnusedAssets ();
		System.GC.Collect ();
	}
}
