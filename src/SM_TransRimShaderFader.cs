/*
 * Fades the _AllPower value of its renderer's material downward from startStr, beginning at the
 * first update.
 */
using System;

[Serializable]
public class SM_TransRimShaderFader : UnityEngine.MonoBehaviour
{
    public float startStr;
    public float speed;
    private float timeGoes;
    private float currStr;
    
    public SM_TransRimShaderFader()
    {
        startStr = 2f;
        speed = 3f;
    }

    public virtual void Update()
    {
        // Strength falls by speed × startStr per second. The defaults 3 and 2 reach 0 after one
        // third of a second, and the value then keeps going below zero.
        timeGoes += UnityEngine.Time.deltaTime*speed*startStr;
        currStr = startStr - timeGoes;
        renderer.material.SetFloat("_AllPower", currStr);
    }
}
