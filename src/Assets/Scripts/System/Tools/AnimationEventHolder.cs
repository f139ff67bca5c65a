/*
 * Wraps the Animator on the same object so other code can play states, set or reset triggers, set
 * integers, rebind it and switch it on or off. Three handler methods pass calls on to the public
 * callbacks when they are assigned. Finishing destroys the object, and a shared flag lets OnFinish
 * fire at most once across that handler and OnDestroy.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.System.Tools
{
	[RequireComponent(typeof(Animator))]
	public class AnimationEventHolder : MonoBehaviour
	{
		[SerializeField] private Animator m_animator;

		public Action OnFinish;
		public Action OnTimeTrigger;

		public Action OnChangeImage;

		private bool m_isFinished;

		void Start()
		{
			// The inspector reference wins, and RequireComponent ensures that this lookup finds an
			// Animator.
			if (m_animator == null)
			{
				m_animator = GetComponent<Animator>();
			}
		}

		public void Play(string name)
		{
			m_animator.Play(name);
		}

		public void SetTrigger(string name)
		{
			m_animator.SetTrigger(name);
		}

        public void SetTriggerHash(int stringToHashID)
        {
            m_animator.SetTrigger(stringToHashID);
        }

        public void SetIntHash(int id, int value)
        {
            m_animator.SetInteger(id, value);
        }

        public void SetInt(string id, int value)
        {
            m_animator.SetInteger(id, value);
        }

		public void OnFinishAnim()
		{
			if (OnFinish != null && !m_isFinished)
			{
				// Setting the flag before the call stops the later OnDestroy from invoking
				// OnFinish again.
				m_isFinished = true;
				OnFinish();
			}

			// Runs even with no callback assigned, so finishing always removes the object.
			Destroy(gameObject);
		}

		public void Restart()
		{
			m_animator.Rebind();
		}

        public void ResetTrigger(int stringToHashID)
        {
            m_animator.ResetTrigger(stringToHashID);
        }

		public void OnTimeTriggerAnim()
		{
			if (OnTimeTrigger != null)
			{
				OnTimeTrigger();
			}
		}

		public void OnChangeImageInCard()
		{
			if (OnChangeImage != null)
			{
				OnChangeImage();
			}
		}

		public void SetActiveAnimator (bool value) {
			m_animator.enabled = value;
		}

		public bool IsAnimatorActive () {
           return m_animator.enabled;
        }

		public void DisableAnimator ()
		{
			m_animator.enabled = false;
		}

		private void OnDestroy()
		{
			// Covers destruction without the finish handler, so OnFinish still fires once.
			if (OnFinish != null && !m_isFinished)
			{
				m_isFinished = true;
				OnFinish();
			}
		}
	}
}
