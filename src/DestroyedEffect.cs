/*
 * Spawns Effect once per local offset in EffectOrigins. Each offset is rotated by the object's
 * rotation and added to its position, and the copy takes that rotation.
 */
using UnityEngine;
using System.Collections.Generic;

public class DestroyedEffect : MonoBehaviour
{

    public GameObject Effect;

    public List<Vector3> EffectOrigins = new List<Vector3>();

    private Transform t;

    public DestroyedEffect()
    {
        // One zero offset by default, so one effect spawns at the object's own position.
        EffectOrigins.Add(new Vector3());
    }

    void Awake()
    {
        t = transform;
    }

    public void PlayEffect()

    {

        foreach (var o in EffectOrigins)
        {
            Vector3 offset = t.rotation * o;
            Vector3 position = t.position + offset;

            if (Effect != null)
             {
                Instantiate(Effect, position, t.rotation);
             }
        }
    }
}
