/*
 * Turns a screen point into a world point at the main camera's |z| depth. For each entry in
 * EffectOrigins, it writes the start and clicked points into the TargetEffect on Effect, then
 * instantiates Effect at the clicked point.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClickedEffect : MonoBehaviour

{

    public GameObject Effect;

    public List<Vector3> EffectOrigins = new List<Vector3>();


    public void PlayEffect(Vector2 screenPoint, Vector3 startPosition)
    {
        Vector3 positionWorld = Camera.main.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, Mathf.Abs(Camera.main.transform.position.z)));

        foreach (var origin in EffectOrigins)
     {
            // With no Effect set, nothing is spawned.
            if (Effect != null)
         {
                TargetEffect targetEffect = Effect.GetComponent<TargetEffect>();              
                targetEffect.start = startPosition;
                targetEffect.end = positionWorld;
               
                Instantiate(Effect, positionWorld, Quaternion.identity);
            }
        }

    }
}
