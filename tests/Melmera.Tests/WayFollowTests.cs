/*
 * Checks that a way-point follower snaps to the first point of a three-point L-shaped path and
 * then reaches each later point in every follow mode, that it can switch modes on the way, and
 * that the definer draws its gizmos. Each follower starts away from the path at (9, 9, 9) and
 * carries a Rigidbody and a NavMeshAgent, so the rigid and nav-mesh modes find their components.
 * Its serialized fields are set before it wakes.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Melmera.Tests
{
    public class WayFollowTests : World
    {
        static readonly Vector3[] Points = { new Vector3(0, 0, 0), new Vector3(5, 0, 0), new Vector3(5, 0, 5) };

        static YWayPointDefiner Definer()
        {
            var definer = new GameObject("way").AddComponent<YWayPointDefiner>();
            definer.wayPoints = Points.Select(p => Point(p.x, p.y, p.z)).ToArray();
            return definer;
        }

        static YWayPointFollow Follower(YWayPointFollow.FollowType type, bool fixedUpdate = false)
        {
            var go = new GameObject("follower");
            go.transform.position = new Vector3(9, 9, 9);
            go.AddComponent<Rigidbody>();
            go.AddComponent<NavMeshAgent>();
            return Add<YWayPointFollow>(go, "m_type", type, "m_fixedUpdate", fixedUpdate, "m_speed", 5f,
                "m_minGoalDistance", 0.2f, "m_wayPointDefiner", Definer());
        }

        /// <summary>
        /// Uses 0.25 as tolerance, just above the follower's 0.2 goal distance; 1000 frames is 20 s
        /// simulated, ample for a 10-unit path at speed 5.
        /// </summary>
        static void Reach(YWayPointFollow follower, Vector3 point)
        {
            RunUntil(() => Vector3.Distance(follower.transform.position, point) <= 0.25f, 1000);
        }

        [Theory]
        [InlineData(YWayPointFollow.FollowType.MoveTowards, false)]
        [InlineData(YWayPointFollow.FollowType.MoveTowards, true)]
        [InlineData(YWayPointFollow.FollowType.Lerp, false)]
        [InlineData(YWayPointFollow.FollowType.SimpleRigid, false)]
        [InlineData(YWayPointFollow.FollowType.SimpleNavMesh, false)]
        public void FollowerStartsOnTheFirstPointAndTravelsThePath(YWayPointFollow.FollowType type, bool fixedUpdate)
        {
            var follower = Follower(type, fixedUpdate);
            // Position is checked right after adding, before any frame, so the follower is placed
            // on the first point as it is added.
            Assert.Equal(Points[0], follower.transform.position);
            Reach(follower, Points[1]);
            Reach(follower, Points[2]);
        }

        [Fact]
        public void ChangeFollowTypeSwitchesTheModeOnTheWay()
        {
            var follower = Follower(YWayPointFollow.FollowType.MoveTowards);
            Run(10);
            // 0.9 is nine steps of speed 5 × 0.02 s = 0.1 each.
            Assert.Equal(new Vector3(0.9f, 0, 0), follower.transform.position);
            follower.ChangeFollowType(YWayPointFollow.FollowType.Lerp);
            Player.Frame(0.02f);
            // 1.31 matches one Lerp step from 0.9 towards 5 with t = 0.1: 0.9 + 4.1 × 0.1.
            Assert.Equal(new Vector3(1.31f, 0, 0), follower.transform.position);
            Reach(follower, Points[1]);
        }

        [Fact]
        public void DefinerGizmosDrawThePointsAndTheLines()
        {
            Application.isEditor = true;
            var definer = Definer();
            Run(1);
            var spheres = Player.drawn.Where(d => d.kind == "Sphere").Select(d => d.color).ToArray();
            // The end points are drawn yellow and the middle point blue, and an open path gets one
            // green line per consecutive pair.
            Assert.Equal(new[] { Color.yellow, Color.blue, Color.yellow }, spheres);
            Assert.Equal(new[] { Color.green, Color.green }, Player.drawn.Where(d => d.kind == "Line").Select(d => d.color));

            definer.type = YWayPointDefiner.Type.ClosedWay;
            Run(1);
            var closing = Player.drawn.Where(d => d.kind == "Line").Last();
            Assert.Equal(3, Player.drawn.Count(d => d.kind == "Line"));
            // A closed way adds a third line, from the last point back to the first.
            Assert.Equal(new[] { Points[2], Points[0] }, closing.points);
        }
    }
}
