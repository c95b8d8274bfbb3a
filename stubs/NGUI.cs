// Stand-in for NGUI's UILabel, UI2DSprite and TweenPosition: called members only. A label's text,
// a sprite set and a tween begun are printed.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    string shown;

    public string text
    {
        get => shown;
        set
        {
            shown = value;
            Engine.Print($"{gameObject.name}: {value}");
        }
    }
}

public class UI2DSprite : MonoBehaviour
{
    Sprite shown;

    public Sprite sprite2D
    {
        get => shown;
        set
        {
            shown = value;
            Engine.Print($"{gameObject.name} shows {value?.name}");
        }
    }
}

/// <summary>Moves its object to the target over the duration.</summary>
public class TweenPosition : MonoBehaviour
{
    Vector3 from, to;
    float duration, elapsed;

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        var tween = go.GetComponent<TweenPosition>() ?? (TweenPosition)go.AddComponent(typeof(TweenPosition));
        tween.from = go.transform.position;
        tween.to = pos;
        tween.duration = duration;
        tween.elapsed = 0;
        Engine.Print($"{go.name} tweens to {pos} in {duration} s");
        return tween;
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        transform.position = Vector3.Lerp(from, to, elapsed / duration);
    }
}
