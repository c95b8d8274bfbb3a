/*
 * Scrolls the main texture of one material on its renderer by adding up separate X and Y offsets
 * each frame.
 */
using System;

[Serializable]
public class SM_UVScroller : UnityEngine.MonoBehaviour
{
    public int targetMaterialSlot;
    public float speedY;
    public float speedX;
    private float timeWentX;
    private float timeWentY;
    
    public SM_UVScroller()
    {
        speedY = 0.5f;
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
        // With the defaults only Y moves, at 0.5 texture units per second. Speeds are read every
        // frame, so changing them, as PauseScroll does, takes effect at once.
        timeWentY += UnityEngine.Time.deltaTime*speedY;
        timeWentX += UnityEngine.Time.deltaTime*speedX;
        // targetMaterialSlot must index an existing material of the renderer.
        renderer.materials[targetMaterialSlot].SetTextureOffset("_MainTex", new UnityEngine.Vector2(timeWentX, timeWentY));
    }

    public virtual void PauseScroll()
    {
        // Stops the offsets where they are.
        speedX = 0;
        speedY = 0;
    }
}
