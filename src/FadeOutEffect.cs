/*
 * Fades the renderer's material to transparent once PlayEffect is called, then destroys the
 * object.
 */
using UnityEngine;

public class FadeOutEffect : MonoBehaviour
{
    private float duration = 30;

    private Color startColor, endColor, currentColor;
    private bool fading;

    void Awake()
    {
        fading = false;

        startColor = new Color(renderer.material.color.r,
            renderer.material.color.g,
            renderer.material.color.b,
            renderer.material.color.a);

        endColor = new Color(startColor.r, startColor.g, startColor.b, 0);
        currentColor = startColor;
    }

    void Update()
    {
        if (fading)
        {
            // Destruction waits until currentColor compares equal to endColor.
            if (currentColor == endColor)
         {
                Destroy(gameObject);
            }
         else
            {
                fade();
            }
        }
    }

    public void PlayEffect()
    {
        fading = true;
    }

    private void fade()
    {
        // Each frame moves the color a deltaTime × 10 share of the remaining way toward the clear
        // color; at 60 fps that is about 17% of what is left.
        renderer.material.color = Color.Lerp(currentColor, endColor, Time.deltaTime * 10);
        currentColor = renderer.material.color;
    }
}
