/*
 * Makes the renderer blink between its starting color and a fully transparent copy at random, then
 * destroys the object.
 */
using UnityEngine;

public class FlickerEffect : MonoBehaviour
{

    private float timeSinceFlicker = 0.0f;
    private float timeBetweenFlicks;

    private float totalFlickerTime;
    private int totalNumberOfFlickers;

    private int numberOfFlickers;

    private bool flicker;

    private Color beginColor;
		
    void Awake()
    {
        flicker = false;

        totalFlickerTime = 0.5f;
        totalNumberOfFlickers = 10;
        // 0.5 s spread over 10 flickers gives 0.05 s between changes.
        timeBetweenFlicks = totalFlickerTime / totalNumberOfFlickers;


        timeSinceFlicker = 0f;
        numberOfFlickers = 0;

        beginColor = renderer.material.color;
    }

    void Update()
    {
        if (flicker)
        {
            Flicker();
        }
    }

    public void PlayEffect()
    {
        flicker = true;
    }

    private void Flicker()
    {
        timeSinceFlicker += Time.deltaTime;
        if (timeSinceFlicker > timeBetweenFlicks)
        {
            timeSinceFlicker = 0;
            numberOfFlickers++;
            // Each step picks visible or transparent with even odds, so the same state can repeat.
            bool currentState = Random.Range(0f, 1f) > 0.5f;
            if (currentState)
         {
                renderer.material.color = beginColor;
            }
         else
         {
                renderer.material.color =  new Color(beginColor.r, beginColor.g, beginColor.b, 0);
            }
			
        }

        // The object is destroyed on the 11th step, about 0.55 s after PlayEffect, or later at low
        // frame rates.
        if (numberOfFlickers > totalNumberOfFlickers)
        {
            Destroy(gameObject);
        }
    }
}
