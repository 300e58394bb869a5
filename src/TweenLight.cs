/*
 * Tweens a Light's intensity between from and to, with the Light looked up on first use of value.
 */
using UnityEngine;

/// <summary>
/// Tween the light's intensity.
/// </summary>

[AddComponentMenu("Melmera/Tween/Tween Light")]
[RequireComponent(typeof(Light))]
public class TweenLight : AbsTweener
{
    /// <summary>
    /// The inspector limits both ends to 0 to 8.
    /// </summary>
    [Range(0f, 8f)]
    public float from = 1f;

    [Range(0f, 8f)]
    public float to = 1f;

    private Light m_light;
    private bool m_chached = false;

    public float value
    {
        get
        {
            // The flag lets value work before Awake, as Begin reads it right after adding the
            // component.
            if (!m_chached)
            {
                Cache();
            }
            return m_light.intensity;
        }
        set
        {
            if (!m_chached)
            {
                Cache();
            }
            m_light.intensity = value;
        }
    }

    private void Cache()
    {
        m_chached = true;
        m_light = GetComponent<Light>();
    }

    /// <summary>
    /// At factor 0.5 with from 1 and to 3, intensity becomes 2.
    /// </summary>
    override protected void OnUpdate(float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }

    static public AbsTweener Begin(GameObject go, float duration, float value)
    {
        TweenLight comp = Begin<TweenLight>(go, duration);
        // Starts from the light's current intensity, so the tween continues from wherever it is.
        comp.from = comp.value;
        comp.to = value;

        // With no positive duration, the end point is sampled at once and the component is
        // disabled.
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }

    override public void SetStartToCurrentValue() { from = value; }
    override public void SetEndToCurrentValue() { to = value; }
}
