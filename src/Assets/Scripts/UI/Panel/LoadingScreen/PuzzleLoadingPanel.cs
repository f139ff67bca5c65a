/*
 * Plays a door-and-lock transition over the puzzle map, in either an opening or a closing mode.
 * Opening: the panel slides in from the side given by the sign of step, runs onMiddle and triggers
 * the lock's "unlock" animation. The lock's animation event then opens the door, and the door's
 * event finishes the transition. Closing: the panel starts centred and plays the door's "Close"
 * animation. The door's event then runs onMiddle, waits 0.4 s and slides the panel out before
 * finishing. A raycast blocker enabled in Show is released in Final, and Close destroys the
 * object, so each instance is used once.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using System;
using UnityEngine;

namespace Assets.Scripts.UI.Panel.LoadingScreen
{
	class PuzzleLoadingPanel : ObjectPanel
	{
		/// <summary>
		/// Extra distance beyond the window width that moves the panel fully off-screen; a window
		/// 1000 wide gives a travel of 1341.
		/// </summary>
		private const float CANVAS_WIDTH_OFFSET = 341;

        [SerializeField]
		private AnimationEventHolder m_lockAnimation;

		[SerializeField]
		private AnimationEventHolder m_doorAnimation;

		[SerializeField]
		private RectTransform m_mainWindowRect;

		private Action m_onMiddle;
		private Action m_onFinish;
		private bool m_isOpen;
		private int m_step;

		/// <summary>
		/// Handlers are subscribed once here. The lock event always leads to the door opening,
		/// while the door event is shared by both modes and branches on m_isOpen.
		/// </summary>
		public override void Initialize()
		{
			base.Initialize();
			m_lockAnimation.OnTimeTrigger += DoorOpenAnimation;
			m_doorAnimation.OnTimeTrigger += OnDoorAnimationFinish;
		}

		public void Show(Action onMiddle, Action onFinish, bool isOpen, int step)
		{
			// The fields are assigned before InitForOpen or InitForClose runs, because those
			// methods and their later callbacks read m_step and m_isOpen.
			Show();
			m_onMiddle = onMiddle;
			m_onFinish = onFinish;
			m_isOpen = isOpen;
			m_step = step;

			// Blocks input for the whole transition; Final turns the blocker off again.
			ApplicationContainer.Instance.EventHolder.OnSetRaycastBlockerActivity(true);

			if (isOpen)
			{
				InitForOpen();
			}
			else
			{
				InitForClose();
			}
		}

		private void InitForOpen()
		{
			ApplicationContainer.Instance.EventHolder.PuzzleMapOpenClose(m_step, true);

			m_lockAnimation.gameObject.SetActive(true);
			m_lockAnimation.SetActiveAnimator(true);
			m_doorAnimation.SetActiveAnimator(true);

			// Mathf.Sign returns 1 for zero and for positive steps, so those slide in from the
			// right and negative steps slide in from the left.
			float targetPos = m_mainWindowRect.sizeDelta.x + CANVAS_WIDTH_OFFSET;
			StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.SinusMove(transform, Vector3.right * targetPos * Mathf.Sign(m_step), Vector3.zero, 1f, BeginOpen));
		}

		private void InitForClose()
		{
			// Closing mode starts with the panel centred and the lock hidden; only the door
			// animates.
			transform.localPosition = Vector3.zero;
			m_lockAnimation.gameObject.SetActive(false);
			m_lockAnimation.SetActiveAnimator(false);
			m_doorAnimation.SetActiveAnimator(true);
			m_doorAnimation.SetTrigger("Close");
		}

		private void BeginOpen()
		{
			m_doorAnimation.SetActiveAnimator(false);
			m_onMiddle?.Invoke();
			LockOpenAnimation();
		}

		private void LockOpenAnimation()
		{
			m_lockAnimation.SetTrigger("unlock");
		}

		private void DoorOpenAnimation()
		{
			m_lockAnimation.gameObject.SetActive(false);
			m_doorAnimation.SetActiveAnimator(true);
			m_doorAnimation.SetTrigger("Open");
		}

		private void OnDoorAnimationFinish()
		{
			if (m_isOpen)
			{
				m_doorAnimation.SetActiveAnimator(false);
				Final();
			}
			else
			{
				m_onMiddle?.Invoke();
				// Pauses 0.4 s after onMiddle, then slides from the centre out to the same side
				// that opening comes in from, and notifies the map that it has closed.
				StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.WaitFor(0.4f, () =>
				{
					float targetPos = m_mainWindowRect.sizeDelta.x + CANVAS_WIDTH_OFFSET;
					StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.SinusMove(transform, Vector3.zero, Vector3.right * targetPos * Mathf.Sign(m_step), 1f, Final));
					ApplicationContainer.Instance.EventHolder.PuzzleMapOpenClose(m_step, false);
				}));
			}
		}

		/// <summary>
		/// Runs at the end of either mode: the close request and callback come first, then the
		/// finish events, and input is unblocked last.
		/// </summary>
		private void Final()
		{
			ApplicationContainer.Instance.EventHolder.OnClosePanel(this);
			m_onFinish?.Invoke();
			ApplicationContainer.Instance.EventHolder.OnLoadingScreenFinish(true);
			ApplicationContainer.Instance.EventHolder.OnChapterSwitchAnimationFinish();
			ApplicationContainer.Instance.EventHolder.OnSetRaycastBlockerActivity(false);
		}

		public override void Close()
		{
			base.Close();
			Destroy(gameObject);
		}
	}
}
