/*
 * Starts particle emission, keeps the object on the given transform each frame, and destroys it
 * after the given seconds.
 */
using UnityEngine;

public class Fire : MonoBehaviour
{
    private bool started;
    private Transform target;

    public void PlayEffect(Transform transformToFollow, float time)
    {
        started = true;
        target = transformToFollow;
        particleEmitter.emit = true;

        Destroy(gameObject, time);
    }

    void Update()
    {
        if (started && target != null)
        {
            transform.position = target.position;			
        }
    }
}
