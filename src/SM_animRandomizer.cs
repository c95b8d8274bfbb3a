using System;

[Serializable]
public class SM_animRandomizer : UnityEngine.MonoBehaviour
{
    public UnityEngine.AnimationClip[] animList;
    public UnityEngine.AnimationClip actualAnim;
    public float minSpeed;
    public float maxSpeed;
    
    public SM_animRandomizer()
    {
        minSpeed = 0.7f;
        maxSpeed = 1.5f;
    }

    public virtual void Start()
    {
        // Integer Range excludes Length, giving 0 to Length − 1. animList must hold at least one
        // clip or the lookup throws.
        var index = UnityEngine.Random.Range(0, animList.Length);
        actualAnim = animList[index];
        animation.Play(actualAnim.name);
        // Float Range includes both ends, 0.7 to 1.5 by default.
        animation[actualAnim.name].speed = UnityEngine.Random.Range(minSpeed, maxSpeed);
    }
}
