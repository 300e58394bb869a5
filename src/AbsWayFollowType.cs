/*
 * Abstract contract for moving a GameObject toward a target at a speed.
 */
using UnityEngine;

public abstract class AbsWayFollowType
{
    public abstract void Init( GameObject goRef );

    public abstract void UpdateFunction( Vector3 target, float speed );

    public abstract void Dispose();
}
