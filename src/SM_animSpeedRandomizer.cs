/*
 * Sets a random playback speed for the default animation clip when the object starts.
 */
using System;

[Serializable]
public class SM_animSpeedRandomizer : UnityEngine.MonoBehaviour
{
    public float minSpeed;
    public float maxSpeed;
    
    public SM_animSpeedRandomizer()
    {
        minSpeed = 0.7f;
        maxSpeed = 1.5f;
    }

    public virtual void Start()
    {
        // The float Range returns a speed between minSpeed and maxSpeed, 0.7 to 1.5 by default.
        animation[animation.clip.name].speed = UnityEngine.Random.Range(minSpeed, maxSpeed);
    }
}
