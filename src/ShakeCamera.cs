using UnityEngine;

/// <summary>
/// Sits on the main camera. ShakeOnce shakes the view for a moment; the camera then comes back to
/// rest where it was.
/// </summary>
public class ShakeCamera : MonoBehaviour
{
    static ShakeCamera instance;
    Vector3 restPosition;
    float magnitude;
    float duration;
    float timeLeft;

    void Start()
    {
        instance = this;
        restPosition = transform.position;
    }

    /// <summary>
    /// magnitude is the largest offset in tenths of a unit, fading to rest over duration seconds.
    /// </summary>
    public static void ShakeOnce(float magnitude, float duration)
    {
        instance.magnitude = magnitude;
        instance.duration = duration;
        instance.timeLeft = duration;
    }

    void LateUpdate()
    {
        if (timeLeft <= 0)
            return;
        timeLeft -= Time.deltaTime;
        // At or past the end the offset is zero, so the camera is back at rest.
        float offset = timeLeft > 0 ? magnitude * 0.1f * timeLeft / duration : 0;
        transform.position = restPosition + new Vector3(Random.Range(-offset, offset), Random.Range(-offset, offset), 0);
    }
}
