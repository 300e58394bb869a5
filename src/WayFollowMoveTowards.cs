/*
 * Moves a Transform straight toward a target at a fixed speed each frame.
 */
using UnityEngine;

public class WayFollowMoveTowards : AbsWayFollowType
{
    Transform transform;

    public override void Init(GameObject goRef)
    {
        // If goRef has no Transform, a warning is logged when the log level is above NONE, then
        // Dispose clears the field.
        transform = goRef.GetComponent<Transform>();

        if (transform == null)
        {
            if (Melmera.DebugU.logLevel > Melmera.DebugU.LogLevel.NONE)
                Debug.LogWarning("This WayFollow type requires a Transform component.");

            Dispose();
        }
    }

    public override void UpdateFunction(Vector3 target, float speed)
    {
        // speed times deltaTime caps the step, and MoveTowards stops at the target without
        // overshooting.
        transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
    }

    public override void Dispose()
    {
        transform = null;
    }
}
