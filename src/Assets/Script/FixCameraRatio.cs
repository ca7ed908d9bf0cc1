/*
 * Letterboxes the camera when the screen is narrower than 1136:640, so the view keeps that ratio.
 */
using UnityEngine;

public class FixCameraRatio : MonoBehaviour
{

    public const int WIDTH = 1136;
    public const int HEIGHT = 640;

    void OnEnable()
    {
        float target = WIDTH * 1.0f / HEIGHT;
        float now = Screen.width * 1.0f / Screen.height;

        // A 4:3 screen has 0.751 of the target ratio, so the viewport is 0.751 high with bands of
        // about 0.124 above and below; wider screens are left unchanged.
        if (now < target)
        {
            float rateNow = now / target;
            float rate = (1.0f - rateNow) / 2f;
            camera.rect = new Rect(0, rate, 1, rateNow);
        }
    }
}
