/*
 * Base for scene-loader transitions that play as coroutines in either direction. PlayForward and
 * PlayBackward both go through Play, which starts UpdateRoutine; that routine waits for the
 * subclass's ForwardUpdate or BackwardUpdate to end, then fires onFinish.
 */
using UnityEngine;
using Melmera;
using System;
using System.Collections;

public abstract class SceneLoaderTransition : MonoBehaviour
{
    [SerializeField] protected float m_duration; /// The duration of transition.
    public virtual float duration { get { return m_duration; } }

    /// Plays transition
    private IEnumerator UpdateRoutine(bool forward, Action onFinish)
    {        
        if (forward)
            yield return ForwardUpdate();
        else
            yield return BackwardUpdate();

        onFinish.Fire();
    }

    /// Plays the transition.
    public virtual void PlayForward(Action onFinish = null)
    {
        Play(true, onFinish);
    }

    /// Plays the transition (backwards).
    public virtual void PlayBackward(Action onFinish = null)
    {
        Play(false, onFinish);
    }

    protected virtual void Play(bool forward, Action onFinish)
    {
        // Stopping first lets a new call cancel a half-played transition, whose onFinish then
        // never fires.
        StopAllCoroutines();
        StartCoroutine(UpdateRoutine(forward, onFinish));
    }

    protected abstract IEnumerator ForwardUpdate();
    protected abstract IEnumerator BackwardUpdate();
}
