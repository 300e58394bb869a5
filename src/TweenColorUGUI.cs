/*
 * Tweens the colour of a UGUI Image, or of a Text if there is no Image, between from and to. The
 * tween base calls OnUpdate with a factor, which is lerped into the cached component. Begin adds
 * or reuses the tweener on a GameObject, starts it from the current colour, and applies the end
 * colour at once when duration is zero or less.
 */
using UnityEngine;
using UnityEngine.UI;
using Melmera;

/// <summary>
/// UGUI tween: color, like an alpha fade.
/// </summary>
[RequireComponent(typeof(Graphic))]
[AddComponentMenu("Melmera/Tween/Tween Color (UGUI)")]
public class TweenColorUGUI : AbsTweener
{
    /// <summary>
    /// Set on the first access to value, so the component lookup runs only once.
    /// </summary>
    bool m_chached;
    bool m_isImage;

    Image m_image;
    Text  m_text;

    public Color from = Color.white;
    public Color to   = Color.white;

    // ------------------------------------------------------------

    public Color value
    {
        get
        {
            if ( !m_chached ) Cache();
            // Image takes precedence; the Text is only looked up when no Image exists.
            return m_isImage ? m_image.color : m_text.color;
        }
        set
        {
            if ( !m_chached ) Cache();
            if ( m_isImage ) m_image.color = value;
            else             m_text.color  = value;
        }
    }

    // ------------------------------------------------------------

    void Cache ()
    {
        m_chached = true;

        m_image = GetComponent<Image>();
        if ( m_image != null ) m_isImage = true;
        else                   m_text    = GetComponent<Text>();

        // With neither component, the tweener turns itself off; a later read of value would still
        // reach a null Text.
        if ( m_text == null && m_image == null )
        {
            enabled = false;
            if ( DebugU.logLevel > DebugU.LogLevel.NONE )
                Debug.LogWarning( "Tween Color target is missing;" );
        }
    }

    protected override void OnUpdate ( float factor, bool isFinished )
    {
        // Color.Lerp clamps factor to 0..1, so a factor of 0.5 from white to clear gives
        // (1,1,1,0.5).
        value = Color.Lerp(from, to, factor);
    }

    /// <summary>
    /// Start the tweening operation.
    /// </summary>
    static public TweenColorUGUI Begin ( GameObject go, float duration, Color value )
    {
        TweenColorUGUI comp = AbsTweener.Begin<TweenColorUGUI>( go, duration );
        // Starts from whatever colour the graphic shows now, so a new tween continues smoothly
        // from a running one.
        comp.from = comp.value;
        comp.to = value;

        // A zero or negative duration jumps straight to the end colour and disables the tweener.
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
