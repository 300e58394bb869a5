/*
 * Walks a definer's path enumerator and checks the order of indices it yields for ping-pong and
 * closed ways, and that fewer than two points yield nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Melmera.Tests
{
    public class WayPointTests : World
    {
        /// <summary>
        /// Maps each yielded transform back to its index in wayPoints and stops after count items,
        /// since the enumerator may not end.
        /// </summary>
        static List<int> Path(YWayPointDefiner definer, int count)
        {
            var points = new List<Transform>(definer.wayPoints);
            var e = definer.GetPathEnumerator();
            var result = new List<int>();
            while (result.Count < count && e.MoveNext()) result.Add(points.IndexOf(e.Current));
            return result;
        }

        [Fact]
        public void DefinerWalksPingPongAndClosedWayAndNothingBelowTwoPoints()
        {
            var definer = new GameObject().AddComponent<YWayPointDefiner>();
            definer.wayPoints = new[] { Point(0, 0, 0), Point(1, 0, 0), Point(2, 0, 0) };

            // Ping-pong turns at each end without repeating the end point: 0, 1, 2, 1, 0, 1.
            Assert.Equal(new[] { 0, 1, 2, 1, 0, 1 }, Path(definer, 6));
            definer.type = YWayPointDefiner.Type.ClosedWay;
            // A closed way goes from the last point straight back to the first: 0, 1, 2, 0, 1.
            Assert.Equal(new[] { 0, 1, 2, 0, 1 }, Path(definer, 5));
            definer.wayPoints = new[] { Point(0, 0, 0) };
            Assert.Empty(Path(definer, 3));
        }
    }
}
