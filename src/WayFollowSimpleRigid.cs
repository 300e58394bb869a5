/*
 * Moves a Rigidbody toward the target by turning it smoothly around the vertical axis and pushing
 * it forward with MovePosition. Init needs both the Transform and the Rigidbody, and Dispose drops
 * both.
 */
using UnityEngine;
using Melmera;

/// <summary>
/// WayFollow type: Simple Rigid feature;
/// Companion class: WayFollow.cs
/// </summary>
public class WayFollowSimpleRigid : AbsWayFollowType
{
    private Transform transform;
    private Rigidbody rigid;

    public override void Init ( GameObject goRef )
    {
        transform = goRef.GetComponent<Transform>();
        rigid = goRef.GetComponent<Rigidbody>();
        if ( transform == null || rigid == null )
        {
            if ( DebugU.logLevel > DebugU.LogLevel.NONE )
                Debug.LogWarning( "This WayFollow type requires a Transform and a Rigidbody components." );
            Dispose();
        }
    }

    public override void UpdateFunction( Vector3 target, float speed )
    {
        // Does nothing after a failed Init.
        if ( rigid == null )
            return;

        var lookPos = target - transform.position;
        // Slerps a share of Time.deltaTime × 5 toward facing the target each call; at 60 fps that
        // is about 8% of the remaining turn.
        transform.rotation = Quaternion.Slerp( transform.rotation, Quaternion.LookRotation( lookPos ), Time.deltaTime * 5 );
        // Zeroes pitch and roll so the body stays upright, even when the target sits higher or
        // lower.
        transform.eulerAngles = new Vector3( 0, transform.eulerAngles.y, 0 );

        // Moves along the current facing rather than straight at the target, so the path curves
        // while the turn catches up.
        rigid.MovePosition( transform.position + transform.forward * speed * Time.deltaTime );
    }

    public override void Dispose()
    {
        transform = null;
        rigid = null;
    }
}
