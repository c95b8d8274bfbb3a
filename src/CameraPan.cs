/*
 * Moves the camera steadily to the right while panning is on, faster while wind is on, and can
 * shake it briefly; the Start and Stop methods only flip the two flags that Update reads each
 * frame.
 */
using System;

[Serializable]
public class CameraPan : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// Starts true, so the camera pans from the first frame.
    /// </summary>
    public bool pan;

    public bool windy;
    
    public CameraPan()
    {
        pan = true;
    }
    
    public virtual void Start()
    {
    }
    
    public virtual void Update()
    {
        // The target is always 3 or 4 units ahead of the current position, so a Lerp by deltaTime
        // moves a steady 3 or 4 units per second, about 0.05 units per frame at 60 fps. The else
        // belongs to the windy check, so with pan false nothing moves.
        if (pan)
            if (windy)
                transform.position = UnityEngine.Vector3.Lerp(
                    transform.position,
                    new UnityEngine.Vector3(transform.position.x + 4,
                        transform.position.y,
                        transform.position.z),
                    UnityEngine.Time.deltaTime * 1f);
            else
                transform.position = UnityEngine.Vector3.Lerp(
                    transform.position,
                    new UnityEngine.Vector3(transform.position.x + 3,
                        transform.position.y,
                        transform.position.z),
                    UnityEngine.Time.deltaTime * 1f);
    }
    
    public virtual void StopPanning()
    {
        pan = false;
    }
    
    public virtual System.Collections.IEnumerator Shake()
    {
        // A few frames of small random offsets, then back where the camera was.
        UnityEngine.Vector3 origin = transform.position;
        // Each offset is taken from the saved origin, not from the last frame, so the shake never
        // drifts.
        for (int i = 0; i < 10; i++)
        {
            transform.position = origin + new UnityEngine.Vector3(
                UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.1f, 0.1f), 0);
            yield return null;
        }

        transform.position = origin;
    }
    
    public virtual void StartPanning()
    {
        pan = true;
    }
    
    public virtual void StartWind()
    {
        windy = true;
    }
    
    public virtual void StopWind()
    {
        windy = false;
    }
    
    public virtual void Main()
    {
    }
}
