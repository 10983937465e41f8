/*
 * Rotates the object in steps of 360/sectionCount degrees, spaced to average rotationSpeed degrees
 * per second; with 12 sections and -180 it turns -30 degrees every 1/6 s.
 */
using UnityEngine;

public class Spinner : MonoBehaviour {

    [SerializeField] int sectionCount = 12;
    [SerializeField] float rotationSpeed = -180;

    private float deltaTime;
    private float deltaRotation;

    private float lastRotationTime;

    void Awake()
    {
        deltaRotation = 360f / sectionCount * Mathf.Sign(rotationSpeed);
        deltaTime = Mathf.Abs(deltaRotation / rotationSpeed);
    }

    void Update()
    {
        if (lastRotationTime + deltaTime <= Time.time)
        {
            lastRotationTime = Time.time;
            transform.Rotate(Vector3.forward * deltaRotation);
        }
    }
}
