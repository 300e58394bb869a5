/*
 * Base of the tweens. Begin gets or adds the tweener on a GameObject and restarts it; each Update
 * then advances the factor from 0 by Time.deltaTime / duration and samples the subclass through
 * OnUpdate. When the factor reaches 1 it samples 1 as finished and disables itself.
 */
using UnityEngine;

/// <summary>
/// Plays a tween over duration seconds.
/// </summary>
public abstract class AbsTweener : MonoBehaviour
{
    public float duration = 1f;

    float m_factor;

    // ------------------------------------------------------------

    void Update ()
    {
        m_factor += Time.deltaTime / duration;

        if ( m_factor >= 1f )
        {
            Sample( 1f, true );
            enabled = false;
        }
        else
        {
            Sample( m_factor, false );
        }
    }

    /// <summary>
    /// Apply the tween at the given factor.
    /// </summary>
    public void Sample ( float factor, bool isFinished )
    {
        OnUpdate( factor, isFinished );
    }

    protected abstract void OnUpdate ( float factor, bool isFinished );

    /// <summary>
    /// Set the 'from' value to the current one.
    /// </summary>
    public abstract void SetStartToCurrentValue ();

    /// <summary>
    /// Set the 'to' value to the current one.
    /// </summary>
    public abstract void SetEndToCurrentValue ();

    // ------------------------------------------------------------

    /// <summary>
    /// Get or add the tweener on the GameObject and play it from the start.
    /// </summary>
    static public T Begin<T> ( GameObject go, float duration ) where T : AbsTweener
    {
        T comp = go.GetComponent<T>();
        if ( comp == null ) comp = go.AddComponent<T>();

        comp.duration = duration;
        comp.m_factor = 0f;
        comp.enabled = true;
        return comp;
    }
}
