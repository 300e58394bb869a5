/*
 * Tweens an Image's fillAmount between from and to, with both ends limited to 0..1 in the
 * inspector. The Image is cached on first access to value, and OnUpdate lerps into it. Begin works
 * like the colour tween: it starts from the current fill and, for a non-positive duration, applies
 * the end value at once.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UGUI tween: Sprite Image's fillAmount.
/// </summary>
[RequireComponent(typeof(Image))]
[AddComponentMenu("Melmera/Tween/Tween Fill (UGUI)")]
public class TweenFillUGUI : AbsTweener
{
    /// <summary>
    /// Set on first access; RequireComponent makes the Image lookup expected to succeed.
    /// </summary>
    bool m_chached;

    Image m_sprite;

    [Range(0f, 1f)]
    public float from = 1f;

    [Range(0f, 1f)]
    public float to = 1f;

    // ------------------------------------------------------------

    public float value
    {
        get
        {
            if ( !m_chached ) Cache();
            return m_sprite.fillAmount;
        }
        set
        {
            if ( !m_chached ) Cache();
            m_sprite.fillAmount = value;
        }
    }

    // ------------------------------------------------------------

    void Cache ()
    {
        m_chached = true;
        m_sprite = GetComponent<Image>();
    }

    protected override void OnUpdate ( float factor, bool isFinished )
    {
        // Mathf.Lerp clamps the factor, so from 1 to 0 at factor 0.25 gives a fill of 0.75.
        value = Mathf.Lerp ( from, to, factor );
    }

    /// <summary>
    /// Start the tweening operation.
    /// </summary>
    static public TweenFillUGUI Begin ( GameObject go, float duration, float value )
    {
        TweenFillUGUI comp = AbsTweener.Begin<TweenFillUGUI>( go, duration );
        // Reads the live fill so that chained tweens start where the last one stopped.
        comp.from = comp.value;
        comp.to = value;

        // A non-positive duration samples the end value once and disables the tweener.
        if ( duration <= 0f )
        {
            comp.Sample( 1f, true );
            comp.enabled = false;
        }
        return comp;
    }

    // ------------------------------------------------------------

    /// <summary>
    /// Set the 'from' value to the current one.
    /// </summary>
    public override void SetStartToCurrentValue () { from = value; }

    /// <summary>
    /// Set the 'to' value to the current one.
    /// </summary>
    public override void SetEndToCurrentValue () { to = value; }
}
