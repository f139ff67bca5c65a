/*
 * A rotatable pipe tile in a pipeline level, which drives its list of Peplet segments together for
 * colouring, rotation, colliders and resets. Initialize sets the start, finish or mix role from
 * the segment type and subscribes the tile to the destroy event. A click turns the tile a quarter
 * turn clockwise, with a short lift that is undone when the turn ends. m_currentRotation counts
 * quarter turns from 0 to 3, and SetRotate can set it directly from a fraction of a full turn.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.Core.Level.Pepline
{
	public class PeplineItem : LevelItem
	{
		[SerializeField]
		private List<Peplet> m_pepletElement;
		[SerializeField]
		private bool m_isStart;
		[SerializeField]
		private bool m_isFinish;
		[SerializeField]
		private bool m_isMix;
		[SerializeField]
		private PepletsType m_curentPepletType;
		[SerializeField]
		private int m_currentRotation;
		[SerializeField]
		private SpriteRenderer m_becgraund;
		public Func<PeplineItem, bool> CheckedElement;
		private int m_colorCount;
		public bool IsStart
		{
			get
			{
				return m_isStart;
			}
			set
			{
				m_isStart = value;
			}
		}
		public bool IsFinish
		{
			get
			{
				return m_isFinish;
			}
			set
			{
				m_isFinish = value;
			}
		}
		public bool IsMix { get { return m_isMix; } set { m_isMix = value; } }
		public List<Peplet> Elements { get { return m_pepletElement; } }
		private bool m_isCheck;
		public bool IsCheck { get { return m_isCheck; } set { m_isCheck = value; } }
		public int ColorCount { get { return m_colorCount; } set { m_colorCount = value; } }

		public void Initialize(Sprite sprite, PepletsType elementType, Color32 color)
		{
			// The background moves to the tile's parent so it stays still while the tile rotates;
			// Destroy moves it back so both are destroyed together.
			m_becgraund.transform.parent = transform.parent;
			m_curentPepletType = elementType;
			// These flags are only ever set to true here, never cleared.
			if (m_curentPepletType == PepletsType.Peplet1)
				m_isStart = true;
			if (m_curentPepletType == PepletsType.Peplet5)
				m_isFinish = true;
			if (m_curentPepletType == PepletsType.Peplet4)
				m_isMix = true;
			foreach (var peplet in m_pepletElement)
				peplet.Initialize(color);
			ApplicationContainer.Instance.EventHolder.OnDestroyItemEvent += Destroy;
		}

		public override void OnMouseDown()
		{
			ApplicationContainer.Instance.EventHolder.OnPepletClick();
			ApplicationContainer.Instance.AudioController.PlaySound("pipeline/turn_handle");
			if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 51.ToString()))
			{
				ApplicationContainer.Instance.EventHolder.OnCloseStepTutorial();
				ApplicationContainer.Instance.EventHolder.OnResumePipelineTimer();
			}
			ApplicationContainer.Instance.EventHolder.OnRotatePepletStart();
			TempColor();
			// The collider stays off for the 0.3-second turn, so clicks cannot stack. The scale
			// and the one-unit z shift are reversed in the completion callback.
			var boxCollider = GetComponent<BoxCollider>();
			boxCollider.enabled = false;
			transform.localScale = new Vector3(1.1f, 1.1f, 1f);
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z - 1f);
			RotateBy(new Vector3(0, 0, -90), 0.3f, () =>
			{
				// Wraps after four turns, e.g. 3 becomes 0, so the value always stays from 0 to 3.
				m_currentRotation++;

				if (m_currentRotation == 4)
					m_currentRotation = 0;
				transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y,
					transform.localPosition.z + 1f);
				transform.localScale = Vector3.one;
				ApplicationContainer.Instance.EventHolder.OnRotatePeplet();
				boxCollider.enabled = true;
			});
		}

		/// <summary>
		/// Maps a fraction of a full turn to a quarter index, e.g. 0.75 gives 3. It uses exact
		/// equality, so any other value leaves the rotation unchanged.
		/// </summary>
		public void SetRotate(float angleFloat)
		{
			if (angleFloat == 0f)
			{
				m_currentRotation = 0;
			}
			if (angleFloat == 0.25f)
			{
				m_currentRotation = 1;
			}
			if (angleFloat == 0.5)
			{
				m_currentRotation = 2;
			}
			if (angleFloat == 0.75f)
			{
				m_currentRotation = 3;
			}
		}

		public void ScipRotate()
		{
			foreach (var peplet in m_pepletElement)
			{
				peplet.SetRotate(false);
			}
		}

		private void TempColor()
		{
			foreach (var peplet in m_pepletElement)
			{
				peplet.StartRotate();
			}
		}

		/// <summary>
		/// The IsCheck guard makes each tile run its segment triggers once per pass; IsCheck must
		/// be cleared before the next pass.
		/// </summary>
		public void ChekElements(PeplineItem prewItem)
		{
			if (m_isCheck)
				return;
			m_isCheck = true;
			foreach (var peplet in m_pepletElement)
			{
				peplet.ChetTriger(peplet);
			}
		}

		public void InitDefaults()
		{
			foreach (var peplet in m_pepletElement)
			{
				peplet.InitDefaults();
				peplet.ActiveColider(false);
			}
		}

		public void TurnOnColliders()
		{
			foreach (var peplet in m_pepletElement)
			{
				peplet.ActiveColider(true);
			}
		}

		/// <summary>
		/// Only inactive segments are reset to the default Color32.
		/// </summary>
		public void ResetColor()
		{
			foreach (var peplet in m_pepletElement)
			{
				if (!peplet.isActive)
				peplet.CurrentColor = new Color32();
			}
		}

		/// <summary>
		/// Copies each inactive segment's current colour to its fluid renderer.
		/// </summary>
		public void SetFluidColor()
		{
			foreach (var peplet in m_pepletElement)
			{
				if (!peplet.isActive)
				{
					peplet.Fluid.color = peplet.CurrentColor;
				}
			}
		}

		private void Destroy()
		{
			m_becgraund.transform.parent = transform;
			ApplicationContainer.Instance.EventHolder.OnDestroyItemEvent -= Destroy;
			DestroyObject(gameObject);
		}
	}
}
