/*
 * Schedules this GameObject's destruction after a delay, automatically on Awake or when Destroy is
 * called.
 */
using UnityEngine;

public class ObjectDestroyer : MonoBehaviour
{
    [SerializeField] bool autoDestroy = true;
    public float countdown = 1;

    void Awake()
    {
        if (autoDestroy)
        {
            Destroy(countdown);
        }
    }

    public void Destroy(float countdown)
    {
        // The delay is in seconds; zero destroys the object after the current frame.
        Object.Destroy(gameObject, countdown);
    }
}
