/*
 * Drives a NavMeshAgent toward the target, leaving pathing and motion to the agent. Init caches
 * the agent, and Dispose releases it.
 */
using UnityEngine;
using Melmera;

/// <summary>
/// WayFollow type: Simple NavMesh feature;
/// Companion class: WayFollow.cs
/// </summary>
public class WayFollowSimpleNavMesh : AbsWayFollowType
{
    NavMeshAgent navAgent;

    public override void Init ( GameObject goRef )
    {
        navAgent = goRef.GetComponent<NavMeshAgent>();
        if ( navAgent == null )
        {
            if ( DebugU.logLevel > DebugU.LogLevel.NONE )
                Debug.LogWarning( "This WayFollow type requires a NavMeshAgent component." );
            // The agent is nulled, so UpdateFunction does nothing after a failed Init.
            Dispose();
        }
    }

    public override void UpdateFunction( Vector3 target, float speed )
    {
        if ( navAgent == null )
            return;

        // Speed is reapplied and a new destination is requested on every call, so changes take
        // effect at once.
        navAgent.speed = speed;
        navAgent.SetDestination( target );
    }

    public override void Dispose()
    {
        navAgent = null;
    }
}
