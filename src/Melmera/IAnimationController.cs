/*
 * Lets a type receive animator state callbacks on entering, leaving and each update of a state.
 */
using UnityEngine;

namespace Melmera {
	public interface IAnimationController
	{
		void OnStateEnter( AnimatorStateInfo stateInfo, int layerIndex );
		void OnStateExit( AnimatorStateInfo stateInfo, int layerIndex );
		void OnStateUpdate( AnimatorStateInfo stateInfo, int layerIndex );
	}
}
