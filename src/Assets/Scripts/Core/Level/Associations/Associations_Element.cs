/*
 * Acts as a level item that carries a string key and reacts to global game events. A player click
 * makes it bob up and down, and a bot click makes it sway side to side. A bomb event pulls it to
 * the bomb point and then to a safe spot. Combine animates it to a fixed point and can then
 * destroy it. Initialize must run first so the item subscribes to the event holder, and Combine
 * and DestroySelf remove those handlers. The running oscillation coroutine is kept in
 * m_oscillation, and MoveTo and both deactivation methods stop it before they act.
 */
using System;
using System.Collections;
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.Core.Level.Associations
{
    public class Associations_Element : LevelItem
    {
        private string m_key;
        /// <summary>
        /// Sign of the vertical step per frame. It is kept between activations, so a new bob
        /// carries on in the last direction.
        /// </summary>
        private int m_direct = 1;
        private int m_directBot = 1;
        private bool m_isMoveUp = true;
        private bool m_isMoveRight = true;
        /// <summary>
        /// Half the swing in local units. A start of y = 2 gives bounds of 1.85 and 2.15.
        /// </summary>
        private float m_offsetOscillation = 0.15f;
        private float m_oscillationSpeed = 1.1f;
        private int m_keyInPair = -1;
        private float m_waitTimeForAssociations = 0.25f; 
        private float m_bombDeativationDuration = 1f;

        private float m_up;
        private float m_down;
        private float m_right;
        private float m_left;

        private Coroutine m_oscillation;

        /// <summary>
        /// When true, Combine only marks the item as matched and runs no animation.
        /// </summary>
        private bool m_isStaying;
        private bool m_isActivForStaying;
        private float m_bombDeativationTime;
        private float m_startZ;
        public string Key => m_key;

        public void Initialize(Sprite sprite, string key)
        {
            // The base setup runs before the subscriptions, so handlers that are attached later
            // act on an already initialised item.
            Initialize(sprite, true, ElementType.HoElement);
            InitEvents();
            m_key = key;
        }

        private void InitEvents()
        {
            ApplicationContainer.Instance.EventHolder.OnAllItemsDeactivateEvent += DeactivateItem;
            ApplicationContainer.Instance.EventHolder.OnBombActiveEvent += BombActiva;
            ApplicationContainer.Instance.EventHolder.OnDestroyItemEvent += DestroySelf;
            ApplicationContainer.Instance.EventHolder.OnBotClickEvent += OnBotClick;
        }
        private void UnInitEvent()
        {
            // The container may already be gone during teardown. Returning early avoids a null
            // dereference when unsubscribing.
            if (ApplicationContainer.Instance == null)
            {
                return;
            }
            ApplicationContainer.Instance.EventHolder.OnAllItemsDeactivateEvent -= DeactivateItem;
            ApplicationContainer.Instance.EventHolder.OnBombActiveEvent -= BombActiva;
            ApplicationContainer.Instance.EventHolder.OnDestroyItemEvent -= DestroySelf;
            ApplicationContainer.Instance.EventHolder.OnBotClickEvent -= OnBotClick;
        }
        public override void OnMouseDown()
        {
            base.OnMouseDown();
        }
        public void Combine(Action onAnimationFinish, bool destroySelf = true)
        {
            // Set before the activity check. This makes BombActiva ignore the item even if no
            // combine animation runs.
            m_isMatchItem = true;

            if (IsActive && !m_isStaying)
            {
                // Unsubscribing first keeps bomb, bot or deactivate events from interfering while
                // the item flies to its slot.
                UnInitEvent();
                
                // Shifting z by -5 and raising the sorting order draws the combining item in front
                // of the others. The target z below reads this already shifted value.
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z - 5);
                SpriteRenderer.sortingOrder = 5;
                RotateTo(Vector3.zero, ApplicationContainer.Instance.GlobalConst.MOVE_AND_ROTATE_DURATION);
                Vector3 end = new Vector3(0, .5f, transform.localPosition.z);

                if (m_oscillation != null)
                {
                    StopCoroutine(m_oscillation);
                    m_oscillation = null;
                }

                MoveTo(end, ApplicationContainer.Instance.GlobalConst.MOVE_AND_ROTATE_DURATION, () =>
                {
                    onAnimationFinish?.Invoke();
                    if (destroySelf)
                    {
                        DestroySelf();
                    }
                });
            }
        }

        public void HighliteByColor(Color32 color, float duration)
        {
            Color32 currentColor = SpriteRenderer.color;
            // The highlight time is split 20/60/20. A duration of 1 gives 0.2 s fading in, a 0.6 s
            // hold, and 0.2 s fading back. The original colour is captured before the fade starts.
            PaintIn(color, duration * .2f, () =>
            {
                StartCoroutine(WaitFor(duration * .6f, () => { PaintIn(currentColor, duration * .2f, null); }));
            });
        }

        public void PaintIn(Color32 color, float duration, Action onFinish)
        {
            StartCoroutine(InterpolateColor(SpriteRenderer, SpriteRenderer.color, color, duration, onFinish));
        }
        
        public override void OnMouseUp()
        {
            if (IsAvailableForClick)
            {
                base.OnMouseUp();
                if (!IsActiveByBot && IsAvailableForPlayer)
                {
                    // Only a press that left the item within 0.1 units of m_startPosition counts
                    // as a click. Leaf items are never activated this way.
                    if (!IsActive && Vector2.Distance(m_startPosition, transform.localPosition) < 0.1f 
                        && m_currentType != ElementType.Leaf)
                    {
                        // The bounds are fixed around the current height, so Oscillation bobs
                        // ±m_offsetOscillation around where the item was clicked.
                        m_up = transform.localPosition.y + m_offsetOscillation;
                        m_down = transform.localPosition.y - m_offsetOscillation;
                        IsActive = true;
                        IsTargetedByBot = false;

                        m_oscillation = StartCoroutine(Oscillation());

                        ApplicationContainer.Instance.EventHolder.OnItemActive(this);
                    }
                    else if (IsActive)
                    {
                        // A second click on an active item stops the bob. IsActive is only cleared
                        // when a coroutine reference exists.
                        if (m_oscillation != null)
                        {
                            StopCoroutine(m_oscillation);
                            IsActive = false;
                        }
                    }
                }
            }
        }

        public void OnBotClick(LevelItem hoElement)
        {
            // Every subscribed element receives each bot click, and only the targeted one reacts.
            // It sways along x instead of y, which makes the bot's choice visible.
            if (hoElement == this)
            {
                m_right = transform.localPosition.x + m_offsetOscillation;
                m_left = transform.localPosition.x - m_offsetOscillation;
                IsActive = true;

                m_oscillation = StartCoroutine(BotOscillation());

                ApplicationContainer.Instance.EventHolder.OnItemActive(this);
            }
        }

        public void MoveTo(Vector3 endPos, float time = 2f, Action onFinish = null)
        {
            // Any bob or sway is stopped first so it does not fight the eased move.
            if (m_oscillation != null)
            {
                StopCoroutine(m_oscillation);
                m_oscillation = null;
            }

            SinusMoveTo(endPos, time, onFinish);
        }

        public void SetStartZ(float startZ)
        {
            m_startZ = startZ;
        }

        public void WaitForSeconds(float seconds, Action onFinish)
        {
            StartCoroutine(WaitFor(seconds, onFinish));
        }

        private IEnumerator WaitFor(float seconds, Action onFinish)
        {
            yield return new WaitForSeconds(seconds);
            onFinish?.Invoke();
        }

        public void SetShader(string shaderName)
        {
            // Reading .material gives this renderer its own material instance, so only this item's
            // shader changes.
            SpriteRenderer.material.shader = Shader.Find(shaderName);
        }

        private IEnumerator Oscillation()
        {
            while (true)
            {
                yield return null;

                // The direction flag stops the flip from repeating every frame while y is still
                // past a bound. Only one flip happens per crossing.
                if (transform.localPosition.y > m_up && m_isMoveUp)
                {
                    m_direct *= -1;
                    m_isMoveUp = false;
                }
                if (transform.localPosition.y < m_down && !m_isMoveUp)
                {
                    m_direct *= -1;
                    m_isMoveUp = true;
                }

                // The speed is in units per second. At 1.1 and a swing of 0.3, one pass takes
                // roughly 0.27 s.
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + m_direct * Time.deltaTime * m_oscillationSpeed, transform.localPosition.z);
            }
        }

        private IEnumerator BotOscillation()
        {
            while (true)
            {
                yield return null;

                // This mirrors Oscillation on the x axis, with its own direction state, so player
                // and bot oscillation do not share a phase.
                if (transform.localPosition.x > m_right && m_isMoveRight)
                {
                    m_directBot *= -1;
                    m_isMoveRight = false;
                }
                if (transform.localPosition.x < m_left && !m_isMoveRight)
                {
                    m_directBot *= -1;
                    m_isMoveRight = true;
                }

                transform.localPosition = new Vector3(transform.localPosition.x + m_directBot * Time.deltaTime * m_oscillationSpeed, transform.localPosition.y, transform.localPosition.z);
            }
        }

        private IEnumerator InterpolateColor(SpriteRenderer sprite, Color32 start, Color32 destination, float duration, Action onFinish)
        {
            float movingTime = 0;
            while (movingTime <= duration)
            {
                // Time advances before sampling, so the first frame is already partway through.
                // The last sample may overshoot the duration, and the assignment after the loop
                // snaps to the exact colour.
                movingTime += Time.deltaTime;
                sprite.color = Color32.Lerp(start, destination, Sinus(movingTime, duration));
                yield return null;
            }
            sprite.color = destination;
            onFinish?.Invoke();
        }

        private IEnumerator SinusMove(Transform objTransform, Vector3 start, Vector3 destination, float duration, Action onFinish)
        {
            float movingTime = 0;
            while (movingTime <= duration)
            {
                movingTime += Time.deltaTime;
                // This uses the same easing and snapping as InterpolateColor, but applies it to a
                // transform's local position.
                objTransform.localPosition = Vector3.Lerp(start, destination, Sinus(movingTime, duration));
                yield return null;
            }
            objTransform.localPosition = destination;
            onFinish?.Invoke();
        }

        public void DeactivateItem()
        {
            // Clears player, bot and bot-card activity together, unlike DeactivateBy, which clears
            // only one side.
            IsActive = false;
            IsActiveByBot = false;
            IsActiveByBotCard = false;
            if (m_oscillation != null)
            {
                StopCoroutine(m_oscillation);
                m_oscillation = null;
            }
        }

        public void DeactivateBy(bool bot)
        {
            if (bot)
            {
                IsActiveByBot = false;
                IsActiveByBotCard = false;
            }
            else
            {
                IsActive = false;
            }
            // The oscillation stops for either side, even when the other side's flag is still set.
            if (m_oscillation != null)
            {
                StopCoroutine(m_oscillation);
                m_oscillation = null;
            }
        }

        private void BombActiva(Vector3 position)
        {
            // Clicking stays disabled for the whole bomb sequence. Matched items return here and
            // never have it re-enabled by this handler.
            IsAvailableForClick = false;
            if (m_isMatchItem)
            {
                return;
            }
            if (IsActive)
            {
                if (m_oscillation != null)
                {
                    StopCoroutine(m_oscillation);
                    // Sets the backing field directly rather than the IsActive property.
                    m_isActive = false;
                    m_oscillation = null;
                }
            }

            // Halting the current move lets the bomb pull start from wherever the item is now.
            if (m_move != null)
            {
                StopCoroutine(m_move);
            }

            // This is a two-stage move. The item first goes to the bomb's x/y at its own depth,
            // then to a position chosen by the event holder. OnBombDone is reported only after the
            // second stage finishes.
            MoveTo(new Vector3(position.x, position.y, transform.localPosition.z), () =>
            {
                Vector2 movePosition = ApplicationContainer.Instance.EventHolder.GetLevelAreaSafePosition(this);
                MoveTo(new Vector3(movePosition.x, movePosition.y, transform.localPosition.z), () =>
                {
                    ApplicationContainer.Instance.EventHolder.OnBombDone();
                    // Bomb-type items stay unclickable after the blast. Every other type becomes
                    // clickable again.
                    if (m_currentType != ElementType.Bomb)
                    {
                        IsAvailableForClick = true;
                    }
                }, 3f, 1.5f);
            }, 3f, 1.5f);
        }

        public void DestroySelf()
        {
            // Handlers must be removed before destruction, or the event holder would keep invoking
            // a destroyed object.
            UnInitEvent();
            Destroy(gameObject);
        }

        private void OnDestroy()
        {
        }

        private float Sinus(float time, float duration)
        {
            // An ease-in-out curve from 0 to 1. At time = 0, cos(-π) gives 0. At half the duration
            // it gives 0.5, and at the full duration cos(0) gives 1.
            return (Mathf.Cos(time / duration * Mathf.PI - Mathf.PI) + 1) / 2f;
        }

       
        public override string ToString()
        {
            // The key is used as the item's text form, for example in logs or comparisons by
            // string.
            return Key.ToString();
        }
    }

}
