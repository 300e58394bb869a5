/*
 * Moves its GameObject along the route of a YWayPointDefiner. Awake takes the path enumerator,
 * snaps to the first point and builds a movement strategy. Each Update or FixedUpdate, chosen by
 * m_fixedUpdate, asks that strategy to move toward the current point at m_speed. The path advances
 * to the next point once the object is within m_minGoalDistance of it.
 */
using System.Collections.Generic;
using UnityEngine;

[AddComponentMenu("Melmera/Tools/Way Point Follower")]
public class YWayPointFollow : MonoBehaviour
{
	public enum FollowType
	{
		MoveTowards,
		Lerp,
		SimpleRigid,
		SimpleNavMesh,
	}

	[SerializeField]
	private FollowType m_type;
	
	[SerializeField]
	private bool m_fixedUpdate;
	
	[SerializeField]
	private float m_speed = 1.0f;
	
	[SerializeField]
	private float m_minGoalDistance = 0.1f;
	
	[SerializeField]
	private YWayPointDefiner m_wayPointDefiner;
	
	private IEnumerator<Transform> m_currentPosition;
	private AbsWayFollowType m_followType;
	
	public void Awake()
	{
		// Returning here leaves m_followType null, so UpdateFunction returns without moving; the
		// same happens when the enumerator yields no point.
		if(m_wayPointDefiner == null) {
			return;
		}
		
		m_currentPosition = m_wayPointDefiner.GetPathEnumerator();
		if(!m_currentPosition.MoveNext()) {
			return;
		}
		
		transform.position = m_currentPosition.Current.position;
		ChangeFollowType(m_type);
	}
	
	private void FixedUpdate()
	{
		if(m_fixedUpdate) {
			UpdateFunction();
		}
	}
	
	private void Update()
	{
		if(!m_fixedUpdate) {
			UpdateFunction();
		}
	}
	
	private void UpdateFunction()
	{
		if(m_currentPosition == null || m_currentPosition.Current == null || m_followType == null) {
			return;
		}
		
		m_followType.UpdateFunction(m_currentPosition.Current.position, m_speed);
		
		// With the default 0.1, a distance of 0.05 advances to the next point; the test runs after
		// this frame's move.
		if(Vector3.Magnitude(transform.position - m_currentPosition.Current.position) < m_minGoalDistance) {
			m_currentPosition.MoveNext();
		}
	}
	
	public void ChangeFollowType(FollowType type)
	{
		// The old strategy is disposed before its replacement is built and given this GameObject
		// through Init.
		if(m_followType != null) {
			m_followType.Dispose();
		}
		
		switch(type) {
			case FollowType.MoveTowards:
				m_followType = new WayFollowMoveTowards();
			break;
			
			case FollowType.Lerp:
				m_followType = new WayFollowLerp();
			break;
			
			case FollowType.SimpleRigid:
				m_followType = new WayFollowSimpleRigid();
			break;
			
			case FollowType.SimpleNavMesh:
				m_followType = new WayFollowSimpleNavMesh();
			break;
		}
		
		m_followType.Init(gameObject);
	}
}
