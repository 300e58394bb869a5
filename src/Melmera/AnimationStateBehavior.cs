/*
 * Animator state behaviour that relays state enter, update and exit to every MonoBehaviour on the
 * Animator's GameObject that implements IAnimationController. Whichever callback comes first
 * triggers the search for the controllers. The result is then cached for the life of this
 * behaviour instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Melmera {
    public class AnimationStateBehavior : StateMachineBehaviour {

        #region  Atributtes
        private List<IAnimationController> m_controllers;
        /// <summary>
        /// Set after the first search even when nothing is found, so the lookup runs at most once.
        /// Controllers added later are never picked up.
        /// </summary>
        private bool m_cached;
        private int m_controllersCount;
        #endregion // Atributtes

        public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            if(!m_cached) {
                FindAnimationControllers(animator);
            }

            for(int i = 0; i < m_controllersCount; ++i) {
                m_controllers[i].OnStateEnter(stateInfo, layerIndex);
            }
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            if(!m_cached) {
                FindAnimationControllers(animator);
            }

            for(int i = 0; i < m_controllersCount; ++i) {
                m_controllers[i].OnStateUpdate(stateInfo, layerIndex);
            }
        }

        public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
            if(!m_cached) {
                FindAnimationControllers(animator);
            }

            for(int i = 0; i < m_controllersCount; ++i) {
                m_controllers[i].OnStateExit(stateInfo, layerIndex);
            }
        }

        private void FindAnimationControllers(Animator obj) {
            MonoBehaviour[] scripts = obj.GetComponents<MonoBehaviour>();

            for(int i = 0, imax = scripts.Length; i < imax; ++i) {
                if(scripts[i] is IAnimationController) {
                    // The list is created only on the first match. With no match it stays null,
                    // the count below becomes 0, and the relay loops do nothing.
                    if(m_controllers == null) {
                        m_controllers = new List<IAnimationController>();
                    }
                    m_controllers.Add(scripts[i] as IAnimationController);
                }
            }

            m_controllersCount = m_controllers != null ? m_controllers.Count : 0;
            m_cached = true;
        }
    }
}
