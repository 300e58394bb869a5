/*
 * Moves the referenced object toward a target by easing its Transform position each call. Init
 * caches the Transform, and Dispose releases it.
 */
using UnityEngine;
using Melmera;

/// <summary>
/// WayFollow type: Lerp feature;
/// Companion class: WayFollow.cs
/// </summary>
public class WayFollowLerp : AbsWayFollowType
{
    private Transform transform;

    public override void Init ( GameObject goRef )
    {
        transform = goRef.GetComponent<Transform>();
        if ( transform == null )
        {
            if ( DebugU.logLevel > DebugU.LogLevel.NONE )
                Debug.LogWarning( "This WayFollow type requires a Transform component." );
            // Clearing the field means a later UpdateFunction call would fail on the null
            // Transform.
            Dispose();
        }
    }

    public override void UpdateFunction( Vector3 target, float speed )
    {
        // Covers a share of the remaining distance each frame, so it slows down near the target;
        // speed 5 at 60 fps moves about 8% of the gap (5 / 60).
        transform.position = Vector3.Lerp( transform.position, target, speed * Time.deltaTime );
    }

    public override void Dispose ()
    {
        transform = null;
    }
}
