/*
 * Holds an ordered array of waypoint Transforms and a traversal mode. It hands out an endless
 * enumerator that walks the points and draws the route in the editor. PingPong runs back and forth
 * between the two ends, while ClosedWay loops from the last point back to the first.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Melmera/Tools/Way Point Definer")]
public class YWayPointDefiner : MonoBehaviour
{
	public enum Type
	{
		PingPong,
		ClosedWay,
	}
	
	[SerializeField]
	private Type m_type;
	
	public Type type
	{
		get { return m_type; }
		set { m_type = value; }
	}
	
	[SerializeField]
	private Transform[] m_wayPoints = new Transform[0];
	
	public Transform[] wayPoints
	{
		get { return m_wayPoints; }
		set { m_wayPoints = value; }
	}
	
	/// <summary>
	/// The length check runs lazily on the first MoveNext, which returns false for fewer than two
	/// points; otherwise the sequence never ends. With three points from index 0, PingPong yields
	/// 0,1,2,1,0 and ClosedWay yields 0,1,2,0,1.
	/// </summary>
	public IEnumerator<Transform> GetPathEnumerator(int index = 0)
	{
		int len = m_wayPoints == null ? 0 : m_wayPoints.Length;
		if(m_wayPoints == null || len < 2) {
			yield break;
		}
		
		int dir = 1;
		while(true) {
			yield return m_wayPoints[index];
			
			// m_type is read at every step, so changing it mid-walk changes the pattern from the
			// next point on.
			switch(m_type) {
				case Type.PingPong:
					if(index <= 0) {
						dir = 1;
					}
					else if(index >= len-1) {
						dir = -1;
					}
					index += dir;
					break;
					
				case Type.ClosedWay:
					if(index >= len-1) {
						index = 0;
					}
					else {
						index += dir;
					}
					break;
			}
		}
	}
	
	private void OnDrawGizmos()
	{
		int len = m_wayPoints == null ? 0 : m_wayPoints.Length;
		if(m_wayPoints == null || len < 2) {
			return;
		}
		
		// PingPong colours the two ends yellow and inner points blue, while ClosedWay colours
		// every point blue and adds a closing line from last to first.
		switch(m_type) {
			case Type.PingPong:
				for(int i = 0; i < len; i++) {
					if(i == 0 || i == len-1) {
						Gizmos.color = Color.yellow;
					}
					else {
						Gizmos.color = Color.blue;
					}
					
					Gizmos.DrawSphere(m_wayPoints[i].position, 1.0f);
					if(i > 0) {
						Gizmos.color = Color.green;
						Gizmos.DrawLine(m_wayPoints[i - 1].position, m_wayPoints[i].position);
					}
				}
			break;
			
			case Type.ClosedWay:
				for(int i = 0; i < len; i++) {
					Gizmos.color = Color.blue;
					Gizmos.DrawSphere(m_wayPoints[i].position, 1.0f);
					if(i > 0) {
						Gizmos.color = Color.green;
						Gizmos.DrawLine(m_wayPoints[i - 1].position, m_wayPoints[i].position);
					}
					if(i == len-1) {
						Gizmos.DrawLine(m_wayPoints[i].position, m_wayPoints[0].position);
					}
				}
			break;
		}
	}
}
