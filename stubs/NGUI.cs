// Stand-in for NGUI: widgets keep their values, buttons execute their onClick delegates when clicked, and tweens
// run over game time, set their target at the end and then execute onFinished. No rendering.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();

    private readonly Callback callback;

    public EventDelegate(Callback callback) { this.callback = callback; }

    public void Execute() { callback(); }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (var d in list.ToArray()) d.Execute();
    }
}

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public int width = 100;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIToggle : MonoBehaviour
{
    public bool value;
}

public class UISlider : MonoBehaviour
{
    public float value;
}

public class UIInput : MonoBehaviour
{
    public string value = "";
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public Color defaultColor = Color.white;
    public Color disabledColor = Color.grey;
    public bool isEnabled = true;

    // A click (NGUI's OnClick): a disabled button does nothing.
    public void OnClick()
    {
        // Runs the delegates without setting UIButton.current, unlike NGUI, which sets it for the
        // duration of the click.
        if (isEnabled && gameObject.activeInHierarchy)
        {
            EventDelegate.Execute(onClick);
        }
    }
}

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, PingPong }

    public enum Method { Linear, EaseIn, EaseOut, EaseInOut }

    public Style style;
    /// <summary>
    /// Never read here, so every tween moves linearly, unlike NGUI, which shapes the factor by this
    /// method.
    /// </summary>
    public Method method;
    /// <summary>
    /// Never read here: Update always uses scaled Time.deltaTime, while NGUI uses unscaled time
    /// when this is set.
    /// </summary>
    public bool ignoreTimeScale = true;
    public float duration = 1;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    private float factor;
    private float direction = 1;
    private Transform cached;

    public Transform cachedTransform { get { return cached ?? (cached = transform); } }

    protected abstract void OnUpdate(float factor);

    public void Reset()
    {
        factor = direction > 0 ? 0 : 1;
        OnUpdate(factor);
    }

    public void Play(bool forward)
    {
        direction = forward ? 1 : -1;
        enabled = true;
    }

    protected void Update()
    {
        factor += direction * Time.deltaTime / duration;
        if (style == Style.Once && (factor >= 1 || factor <= 0))
        {
            factor = Mathf.Clamp01(factor);
            OnUpdate(factor);
            enabled = false;
            EventDelegate.Execute(onFinished);
            return;
        }
        if (style == Style.PingPong && (factor > 1 || factor < 0))
        {
            direction = -direction;
            factor = Mathf.Clamp01(factor);
        }
        OnUpdate(factor);
    }

    protected static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        var tween = go.GetComponent<T>() ?? go.AddComponent<T>();
        tween.style = Style.Once;
        tween.duration = duration;
        tween.factor = 0;
        tween.direction = 1;
        tween.enabled = duration > 0;
        return tween;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from, to = Vector3.one;

    protected override void OnUpdate(float f) { cachedTransform.localScale = Vector3.Lerp(from, to, f); }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        var from = go.transform.localScale;
        var tween = Begin<TweenScale>(go, duration);
        tween.from = from;
        tween.to = scale;
        if (duration <= 0) tween.OnUpdate(1);
        return tween;
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;

    protected override void OnUpdate(float f) { cachedTransform.localPosition = Vector3.Lerp(from, to, f); }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        var from = go.transform.localPosition;
        var tween = Begin<TweenPosition>(go, duration);
        tween.from = from;
        tween.to = pos;
        if (duration <= 0) tween.OnUpdate(1);
        return tween;
    }
}

public class TweenColor : UITweener
{
    public Color from, to;

    protected override void OnUpdate(float f)
    {
        var widget = GetComponent<UIWidget>();
        if (widget != null) widget.color = Color.Lerp(from, to, f);
    }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        var widget = go.GetComponent<UIWidget>();
        var from = widget != null ? widget.color : color;
        var tween = Begin<TweenColor>(go, duration);
        tween.from = from;
        tween.to = color;
        if (duration <= 0) tween.OnUpdate(1);
        return tween;
    }
}
