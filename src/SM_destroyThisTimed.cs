/*
 * Destroys its own game object destroyTime seconds after Start runs, 5 by default.
 */
using System;

[Serializable]
public class SM_destroyThisTimed : UnityEngine.MonoBehaviour
{
    public float destroyTime;
    
    public SM_destroyThisTimed()
    {
        destroyTime = 5f;
    }

    public virtual void Start()
    {
        UnityEngine.Object.Destroy(gameObject, destroyTime);
    }

    public virtual void Update()
    {
    }
}
