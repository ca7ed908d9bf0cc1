/*
 * Shows a smoothed frame rate in the Text on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

public class FPSDisplay : MonoBehaviour
{
    private Text text;
    private float deltaTime = 0.0f;

    void Awake()
    {
        text = GetComponent<Text>();
    }

    void Update()
    {
        if (text == null)
        {
            return;
        }

        // Moves the average 10% toward each frame's time: from 0.02 s, a 0.03 s frame gives 0.021
        // s, shown as 48 fps.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        float fps = 1.0f / deltaTime;
        string fpsText = string.Format("{0:0.} fps", fps);
        text.text = fpsText;
    }
}
