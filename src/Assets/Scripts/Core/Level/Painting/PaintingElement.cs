/*
 * A tappable painting item that plays a random activation sound on press and reports itself to the
 * event holder on release. It also reacts to the global bomb and destroy events it subscribes to
 * in Initialize. Its colour is the sprite renderer's tint, which PaintIn animates with coroutines.
 */
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.Core.Level.Painting
{
	internal class PaintingElement : LevelItem
	{
		/// <summary>
		/// Hash of the current sprite object, so elements showing the same sprite give equal
		/// values.
		/// </summary>
		public int Hash => SpriteRenderer.sprite.GetHashCode();

		public Color Color
		{
			get => SpriteRenderer.color;
			set => SpriteRenderer.color = value;
		}


		public void Initialize(Sprite sprite)
		{
			Initialize(sprite, true, ElementType.HoElement);
			InitEvents();
		}

		public override void OnMouseDown()
		{
			ApplicationContainer instance;
			instance = Singleton<ApplicationContainer>.Instance;
			// Range(1, 4) picks clip 1, 2 or 3.
			instance.AudioController.PlaySound("ho/activate_" + Random.Range(1, 4));
			base.OnMouseDown();
		}

		public override void OnMouseUp()
		{
			base.OnMouseUp();
			(Singleton<ApplicationContainer>.Instance).EventHolder.OnItemActive(this);
		}
		
		/// <summary>
		/// Bomb event handler: the element moves first to the given point, then to a safe position
		/// supplied by the event holder, and only then reports completion; clicks stay off
		/// throughout and come back only if the element is not a bomb.
		/// </summary>
		private void BombActiva(Vector3 position) {
			IsAvailableForClick = false;
			if (this==null) {
				Debug.Log("This Null" );
			}
			// Stops any running move so it does not compete with the new one.
			if (m_move != null) {
				StopCoroutine(m_move);
			}
			
			MoveTo(new Vector3(position.x, position.y, transform.localPosition.z), () => {
				var safePosition = 
					Singleton<ApplicationContainer>.Instance.EventHolder.GetLevelAreaSafePosition(this);
				MoveTo(new Vector3(safePosition.x, safePosition.y, transform.localPosition.z), () => {
					Singleton<ApplicationContainer>.Instance.EventHolder.OnBombDone();
					if (m_currentType!=ElementType.Bomb)
					{
						IsAvailableForClick = true;
					}
				});
			});
		}

		private void InitEvents() {
			Singleton<ApplicationContainer>.Instance.EventHolder.OnBombActiveEvent += BombActiva;
			Singleton<ApplicationContainer>.Instance.EventHolder.OnDestroyItemEvent += DestroySelf;
		}

		/// <summary>
		/// Runs from both DestroySelf and OnDestroy; removing a handler that is no longer attached
		/// does nothing for standard delegates, so the second call has no effect.
		/// </summary>
		private void UnInitEvent() {
			if (Singleton<ApplicationContainer>.Instance == null) {
				return;
			}

			Singleton<ApplicationContainer>.Instance.EventHolder.OnBombActiveEvent -= BombActiva;
			Singleton<ApplicationContainer>.Instance.EventHolder.OnDestroyItemEvent -= DestroySelf;
		}

		public void DestroySelf() {
			UnInitEvent();
			Destroy(gameObject);
		}

		private void OnDestroy() {
			UnInitEvent();
		}

		

		/// <summary>
		/// Flashes to the given colour and back twice, each fade taking a quarter of duration, e.g.
		/// 2 s gives four 0.5 s fades; IsBlocked stays true until the last fade returns to the
		/// original colour.
		/// </summary>
		public void HighliteByColor(Color32 color, float duration)
		{
			var currentColor = (Color32) SpriteRenderer.color;
			IsBlocked = true;
			PaintIn(color, duration * 0.25f, () =>
			{
				PaintIn(currentColor, duration * 0.25f, () =>
				{
					PaintIn(color, duration * 0.25f, () =>
					{
						PaintIn(currentColor, duration * 0.25f
							, () =>
							{
								IsBlocked = false;
							});
					});
				});
			});
		}


		/// <summary>
		/// Fades from the current tint to color over duration and calls onFinish at the end through
		/// the shared interpolation coroutine.
		/// </summary>
		public void PaintIn(Color color, float duration, global::System.Action onFinish)
		{
			StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.ColorInterpolate(
				SpriteRenderer, SpriteRenderer.color, color, duration, onFinish));
		}
	}
}
