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
        // Integer Range already excludes Length, giving 0 to Length − 1, so Round changes nothing.
        // animList must hold at least one clip or the lookup throws.
        var index = UnityEngine.Mathf.Round(UnityEngine.Random.Range(0, animList.Length));
        actualAnim = animList[(int)(index)];
        animation.Play(actualAnim.name);
        // Float Range includes both ends, 0.7 to 1.5 by default.
        animation[actualAnim.name].speed = UnityEngine.Random.Range(minSpeed, maxSpeed);
    }
}
