using UnityEngine;

/// <summary>
/// Shakes the camera for shakeTime seconds when the player is hit, then puts it back where it stood.
/// </summary>
public class CameraShake : MonoBehaviour {

    public float shakeTime;
    public float shakeAmount;

    private float shakeTimeLeft;
    private Vector3 originalPosition;

    public void Shake()
    {
        // A hit during a shake lengthens it but keeps the position it started from.
        if (shakeTimeLeft <= 0f)
        {
            originalPosition = transform.position;
        }
        shakeTimeLeft = shakeTime;
    }

    void Update()
    {
        if (shakeTimeLeft > 0f)
        {
            shakeTimeLeft -= Time.deltaTime;
            if (shakeTimeLeft > 0f)
            {
                transform.position = originalPosition + new Vector3(Random.Range(-shakeAmount, shakeAmount), Random.Range(-shakeAmount, shakeAmount), 0f);
            }
            else
            {
                transform.position = originalPosition;
            }
        }
    }
}
