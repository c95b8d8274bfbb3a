/*
 * Spins its game object about the z axis at a steady rate given in turns per minute.
 */
using System;

[Serializable]
public class RotateObject : UnityEngine.MonoBehaviour
{
    public float rotationsPerMinute;
    
    public RotateObject()
    {
        rotationsPerMinute = 10f;
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        // Each rpm is 6 degrees a second, so the default 10 turns 60 degrees a second.
        gameObject.transform.Rotate(0, 0, 6f*rotationsPerMinute*UnityEngine.Time.deltaTime);
    }
}
