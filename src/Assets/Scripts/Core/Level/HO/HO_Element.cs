/*
 * Drives one hidden-object element on the level. It turns player and bot clicks into an active
 * state, shown by a small vertical or horizontal wobble coroutine. It also flies matched items to
 * a target and reacts to crystal and bomb pickups. Elements coordinate only through broadcast
 * events on the shared EventHolder: InitEvents subscribes the handlers and UnInitEvent removes
 * them. The handlers for activation, bot clicks and bombs first check that the element is still
 * active in the hierarchy. The running wobble is kept in m_oscillation so that moves, matches and
 * deactivation can stop it before changing localPosition. Matched non-staying items are hidden
 * with DisableSelf and reused through ReinitItem, while crystals, exploded bombs and the shared
 * destroy event remove them for good.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core.Level;
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.System.Application;
using UnityEngine;


namespace Assets.Scripts.Core.Level.HO
{
    public class HO_Element : LevelItem
    {
        [SerializeField]
        private GameObject m_magicAnimationObject;
        [SerializeField]
        protected BoxType m_boxType = BoxType.none;

        /// <summary>
        /// Sign (+1 or -1) of the vertical wobble step. It is not reset between activations, so a
        /// new wobble continues in whichever direction the last one ended.
        /// </summary>
        private int m_direct = 1;
        /// <summary>
        /// Sign of the horizontal bot wobble step, likewise kept between activations.
        /// </summary>
        private int m_directBot = 1;

        /// <summary>
        /// These flags record which bound the wobble is heading for. The direction flips once when
        /// a bound is crossed, rather than every frame while the element stays beyond it.
        /// </summary>
        private bool m_isMoveUp = true;
        private bool m_isMoveRight = true;

        /// <summary>
        /// Half-amplitude of both wobbles in local units, and their speed in units per second. At
        /// these values a full swing of 0.3 units takes about 0.27 s.
        /// </summary>
        private float m_offsetOscillation = 0.15f;
        private float m_oscillationSpeed = 1.1f;

        /// <summary>
        /// Vertical bounds of the player wobble, set around the local y at activation.
        /// </summary>
        private float m_up;
        private float m_down;

        /// <summary>
        /// Horizontal bounds of the bot wobble, set around the local x when the bot click arrives.
        /// </summary>
        private float m_right;
        private float m_left;

        private Coroutine m_oscillation;

        /// <summary>
        /// -1 marks an element with no pair. CheckActiveItem compares this key between elements,
        /// and a staying element resets it to -1 once matched.
        /// </summary>
        private int m_keyInPair = -1;

        /// <summary>
        /// The match methods do not fly staying elements away; these stay in place and become
        /// draggable instead.
        /// </summary>
        protected bool m_isStaying;

        private bool m_isActivForStaying;

        private float m_waitTimeForAssociations = 0.25f;

        /// <summary>
        /// Time.time at which this bomb was last pushed by another blast. Together with the
        /// one-second duration, it blocks detonation by click during that window.
        /// </summary>
        private float m_bombDeativationTime;
        private float m_bombDeativationDuration = 1f;
        /// <summary>
        /// Set on the first crystal click so that further clicks are ignored while the crystal
        /// flies to the hint button.
        /// </summary>
        private bool m_isCristalFlying;
        public int KeyPair
        {
            get { return m_keyInPair; }
            set { m_keyInPair = value; }
        }

        public BoxType BoxType
        {
            get { return m_boxType; }
        }

        public bool IsStaying
        {
            get { return m_isStaying; }
        }

        /// <summary>
        /// Depth restored to a staying element when it is matched; set from outside through
        /// SetStartZ.
        /// </summary>
        private float m_startZ;

        #region Initialize
        
        /// <summary>
        /// Full setup for a playable element: base setup with the given drag flag and areas, then
        /// the staying flag and box type, then event subscription. Each call subscribes the
        /// handlers again, so calling it twice on one element makes every broadcast run them twice.
        /// </summary>
        internal void Initialize(Sprite sprite, ElementType elementType, BoxType boxType, bool isDrugble, bool isStaying, List<LevelController.AreaRect> areas)
        {
            Initialize(sprite, true, elementType, isDrugble, areas);
            m_isStaying = isStaying;
            m_boxType = boxType;
            InitEvents();
        }

        /// <summary>
        /// Minimal setup with dragging off and no areas, still subscribing to the shared events.
        /// </summary>
        internal void Initialize(Sprite sprite, ElementType elementType)
        {
            Initialize(sprite, false, elementType, false, null);
            InitEvents();
        }

        #endregion

        #region Nat Events

        /// <summary>
        /// Each element type has its own click path. Crystals fly to the hint button and bombs
        /// explode. Everything else plays one of three random activation sounds (the int
        /// Random.Range excludes its upper bound of 4) and defers to the base handler.
        /// </summary>
        public override void OnMouseDown()
        {
            if (m_currentType == ElementType.Cristal)
            {
                if (m_isCristalFlying)
                {
                    return;
                }
                m_isCristalFlying = true;
                ApplicationContainer.Instance.AudioController.PlaySound("ho/crystal_find_1");
                ApplicationContainer.Instance.EventHolder.OnCristalFaund();

                // The tutorial key is the step prefix with "12" appended. The first crystal found
                // closes that tutorial step, refreshes the in-game panel and resumes the timer. It
                // then stores the key, so this block runs only while the key is absent from the
                // game state.
                if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(
                    ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 12.ToString()))
                {
                    ApplicationContainer.Instance.EventHolder.OnCloseStepTutorial();
                    ApplicationContainer.Instance.EventHolder.OnReloadIngamePanel();
                    ApplicationContainer.Instance.EventHolder.OnResumTimer();
                    ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 12.ToString(), 1);
                }

                // The crystal is moved to the hint button depth minus 10 and raised to layer 10 so
                // it is drawn in front. It then shrinks to zero while travelling to the hint
                // button over 0.5 s, and destroys itself on arrival.
                transform.position = new Vector3(transform.position.x, transform.position.y, ApplicationContainer.Instance.UIController.HintButtonPosition.z - 10);
                SetLayerIndex(10);
                ScaleTo(Vector3.zero, 0.5f);
                MoveTo(new Vector3(ApplicationContainer.Instance.UIController.HintButtonPosition.x, ApplicationContainer.Instance.UIController.HintButtonPosition.y, transform.localPosition.z),
                    () =>
                    {
                        DestroySelf();
                    }, 0.5f);

                return;
            }

            if (m_currentType == ElementType.Bomb)
            {
                if (ApplicationContainer.Instance.TutorialController.IsActive)
                {
                    ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_DYNAMITE, 0);
                }

                // A bomb detonates only after more than m_bombDeativationDuration seconds have
                // passed since a blast last moved it. Pushed at Time.time 10, it ignores clicks
                // until just after 11; until then the click does nothing.
                if (Time.time > m_bombDeativationTime + m_bombDeativationDuration)
                {
                    ApplicationContainer.Instance.AudioController.PlaySound("ho/bomb_explode");
                    // DestroySelf unsubscribes this bomb before the blast event goes out, so its
                    // own BombActiva does not react. Unity defers Destroy to the end of the frame,
                    // so transform.localPosition is still readable for the event argument.
                    DestroySelf();
                    ApplicationContainer.Instance.EventHolder.OnBombActive(transform.localPosition);
                    return;

                }
            }

            else
            {
                ApplicationContainer.Instance.AudioController.PlaySound("ho/activate_" + UnityEngine.Random.Range(1, 4));
                base.OnMouseDown();
            }

        }
        
        private void OnBecameVisible()
        {
        }

        private void OnBecameInvisible()
        {
        }

        public override void OnMouseUp()
        {
            if (IsAvailableForClick)
            {
                // Crystals and bombs are fully handled on mouse down, so they skip the base
                // release logic.
                if (m_currentType == ElementType.Cristal || m_currentType == ElementType.Bomb)
                {
                    return;
                }
                base.OnMouseUp();
                if (!IsActiveByBot && IsAvailableForPlayer)
                {
                    // An inactive element activates only when the release counts as a click: it is
                    // not draggable, or it moved less than 0.1 units from where the drag started.
                    // Any release of an active element with a running wobble deactivates it. Leaf
                    // elements never activate.
                    if (!IsActive && ((IsDruggable && Vector3.Distance(m_startPosition, transform.localPosition) < 0.1f) || !IsDruggable))
                    {
                        if (m_currentType != ElementType.Leaf)
                        {
                            // The wobble spans 0.15 above and below the current y, so from y 2 it
                            // moves between 1.85 and 2.15. m_realPos keeps the resting position so
                            // deactivation can put the element back.
                            m_up = transform.localPosition.y + m_offsetOscillation;
                            m_down = transform.localPosition.y - m_offsetOscillation;
                            IsActive = true;
                            IsTargetedByBot = false;
                            m_realPos = transform.localPosition;
                            m_oscillation = StartCoroutine(Oscillation());
                            // Broadcasting the activation lets every other element run
                            // CheckActiveItem and drop its own active state unless it pairs with
                            // this one.
                            ApplicationContainer.Instance.EventHolder.OnItemActive(this);
                        }
                    }
                    else if (IsActive && m_oscillation != null)
                    {
                        StopCoroutine(m_oscillation);
                        transform.localPosition = m_realPos;
                        IsActive = false;
                        ApplicationContainer.Instance.EventHolder.OnItemDeactivate(this);
                    }
                }
                // Raised with -1 on each release of a clickable element that is not a crystal or
                // bomb, whether or not it changed state.
                ApplicationContainer.Instance.EventHolder.OnBoxClick(-1);
            }
        }
        
        #endregion

        /// <summary>
        /// Reacts to the broadcast bot click only on the targeted element while it is active in the
        /// hierarchy; crystals ignore it. Any running wobble is replaced by a horizontal one of
        /// ±0.15 around the current x.
        /// </summary>
        public void OnBotClick(LevelItem hoElement)
        {
            if (gameObject.activeInHierarchy && hoElement == this)
            {
                if (m_currentType != ElementType.Cristal)
                {
                    if (m_oscillation != null)
                    {
                        StopCoroutine(m_oscillation);
                    }
                    m_right = transform.localPosition.x + m_offsetOscillation;
                    m_left = transform.localPosition.x - m_offsetOscillation;
                    IsActive = true;
                    m_oscillation = StartCoroutine(BotOscillation());
                    ApplicationContainer.Instance.EventHolder.OnItemActive(this);
                }
            }
        }

        /// <summary>
        /// Stops any wobble before handing off to SinusMoveTo so the two do not both write
        /// localPosition. The time defaults to 2 s.
        /// </summary>
        public void MoveTo(Vector3 endPos, Action onFinish = null, float time = 2f)
        {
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

        /// <summary>
        /// Chooses between the two-leg match flight through a middle point and the direct one,
        /// using the global MOVE_AND_ROTATE_DURATION.
        /// </summary>
        public void MatchItem(Vector2 endPosition, Vector2? scaleVector = null, Action onFinish = null, bool haveMiddlePoint = true)
        {
            if (haveMiddlePoint)
            {
                MatchItem(endPosition, scaleVector, onFinish, ApplicationContainer.Instance.GlobalConst.MOVE_AND_ROTATE_DURATION);
            }
            else MatchItemWithoutMiddle(endPosition, scaleVector, onFinish, ApplicationContainer.Instance.GlobalConst.MOVE_AND_ROTATE_DURATION);
        }

        /// <summary>
        /// Same choice with an explicit duration. The non-nullable scale converts implicitly to the
        /// nullable one the private methods take.
        /// </summary>
        public void MatchItem(Vector2 endPosition, Vector2 scaleVector, Action onFinish, bool haveMiddlePoint, float duration)
        {
            if (haveMiddlePoint)
            {
                MatchItem(endPosition,scaleVector,onFinish,duration);
            }
            else MatchItemWithoutMiddle(endPosition, scaleVector, onFinish, duration);
        }

        /// <summary>
        /// Announces the match with the transform's hash code and OnItemsMatchFinish(false), then
        /// either flies the element or, for a staying element, leaves it in place. The flight goes
        /// first to local (0, 0.5) and then to endPosition, each leg taking duration, so with
        /// duration 0.5 it lasts 1 s. OnItemsMatchFinish(true) is raised only after the second leg
        /// ends.
        /// </summary>
        private void MatchItem(Vector2 endPosition,Vector2? scaleVector, Action onFinish, float duration,bool selfdestruct = false)
        {
            ApplicationContainer.Instance.EventHolder.OnItemMatch(transform.GetHashCode());
            ApplicationContainer.Instance.EventHolder.OnItemsMatchFinish(false);
            m_isMatchItem = true;
            IsActive = false;
            if (m_oscillation != null)
            {
                StopCoroutine(m_oscillation);
                m_oscillation = null;
            }
            if (!m_isStaying)
            {
                // Lowering z by 5 and setting sorting order 5 change the element's depth and draw
                // order for the first leg.
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z - 5);
                SpriteRenderer.sortingOrder = 5;
                RotateTo(Vector3.zero, duration);

                // Big and small variants are scaled back to 1, since ReinitItem gives them a
                // coefficient-based scale.
                if (m_currentType == ElementType.HoElementBig || m_currentType == ElementType.HoElementSmol)
                {
                    ScaleTo(Vector3.one, duration);
                }

                var middlePos = new Vector3(0, 0.5f, transform.localPosition.z);

                MoveTo(middlePos, () =>
                {
                    SpriteRenderer.sortingOrder = ApplicationContainer.Instance.GlobalConst.ONMATCH_ITEM_LAYER;

                    // A null scaleVector leaves the scale unchanged for the second leg.
                    if (scaleVector != null)
                    {
                        ScaleTo(scaleVector.Value, duration);
                    }

                    MoveTo(new Vector3
                    (
                        endPosition.x,
                        endPosition.y,
                        this.transform.localPosition.z
                    ),
                    () =>
                    {
                        m_isMatchItem = false;

                        if (onFinish != null)
                        {
                            onFinish();
                        }

                        ApplicationContainer.Instance.EventHolder.OnItemsMatchFinish(true);

                        // Without selfdestruct the element is only disabled, so ReinitItem can
                        // show it again.
                        if (selfdestruct)
                        {
                            DestroySelf();
                        }
                        else
                        {
                            DisableSelf();
                        }
                    }, duration);

                }, duration);
            }

            else
            {
                // A staying element is not moved. It drops its pair key and staying flag, returns
                // to layer 0 and becomes draggable. It regains its start depth unless a tutorial
                // is running.
                m_isMatchItem = false;
                KeyPair = -1;
                m_isStaying = false;
                SetLayerIndex(0);
                if (!ApplicationContainer.Instance.TutorialController.IsActive)
                {
                    transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, m_startZ);
                }
                m_isActivForStaying = true;
                m_isDruggable = true;
            }
        }

        /// <summary>
        /// Single-leg version that scales, rotates and moves straight to endPosition. scaleVector
        /// must have a value, because .Value is read unconditionally. Here OnItemsMatchFinish(true)
        /// is raised right after the move starts rather than when it ends, and the staying branch
        /// restores the start depth even during a tutorial.
        /// </summary>
        private void MatchItemWithoutMiddle(Vector2 endPosition, Vector2? scaleVector, Action onFinish, float duration, bool selfdestruct = false)
        {
            ApplicationContainer.Instance.EventHolder.OnItemMatch(transform.GetHashCode());
            ApplicationContainer.Instance.EventHolder.OnItemsMatchFinish(false);
            m_isMatchItem = true;
            IsActive = false;
            if (m_oscillation != null)
            {
                StopCoroutine(m_oscillation);
                m_oscillation = null;
            }
            if (!m_isStaying)
            {
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z - 5);
                SpriteRenderer.sortingOrder = ApplicationContainer.Instance.GlobalConst.ONMATCH_ITEM_LAYER;
                RotateTo(Vector3.zero, duration);
                ScaleTo(scaleVector.Value, duration);

                MoveTo(endPosition, () =>
                {
                    m_isMatchItem = false;

                    if (onFinish != null)
                    {
                        onFinish();
                    }

                    if (selfdestruct)
                    {
                        DestroySelf();
                    }
                    else
                    {
                        DisableSelf();
                    }
                }, duration);
            }

            else
            {
                m_isMatchItem = false;
                KeyPair = -1;
                m_isStaying = false;
                SetLayerIndex(0);
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, m_startZ);
                m_isActivForStaying = true;
                m_isDruggable = true;
            }

            ApplicationContainer.Instance.EventHolder.OnItemsMatchFinish(true);
        }

        /// <summary>
        /// Card variant with no staying branch. It rotates to the given angle instead of zero and
        /// needs a non-null scaleVector. Like the direct match, it raises OnItemsMatchFinish(true)
        /// as soon as the move starts.
        /// </summary>
        public void MatchCardItem(Vector2 endPosition, Vector2? scaleVector, Vector3 angle, Action onFinish = null)
        {
            ApplicationContainer.Instance.EventHolder.OnItemMatch(transform.GetHashCode());
            ApplicationContainer.Instance.EventHolder.OnItemsMatchFinish(false);
            m_isMatchItem = true;
            IsActive = false;
            if (m_oscillation != null)
            {
                StopCoroutine(m_oscillation);
                m_oscillation = null;
            }
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z - 5);
            SpriteRenderer.sortingOrder = ApplicationContainer.Instance.GlobalConst.ONMATCH_ITEM_LAYER;
            RotateTo(angle, ApplicationContainer.Instance.GlobalConst.MOVE_AND_ROTATE_DURATION);
            ScaleTo(scaleVector.Value, ApplicationContainer.Instance.GlobalConst.MOVE_AND_ROTATE_DURATION);

            MoveTo(endPosition, () =>
            {
                m_isMatchItem = false;

                if (onFinish != null)
                {
                    onFinish();
                }
                DisableSelf();
            }, ApplicationContainer.Instance.GlobalConst.MOVE_AND_ROTATE_DURATION);

            ApplicationContainer.Instance.EventHolder.OnItemsMatchFinish(true);
        }

        /// <summary>
        /// Looks up the shader by name with Shader.Find. Reading the renderer's material gives this
        /// renderer its own material instance, so other sprites sharing the material are
        /// unaffected.
        /// </summary>
        public void SetShader(string shaderName)
        {
            SpriteRenderer.material.shader = Shader.Find(shaderName);
        }

        public void SetShader(Material material)
        {
            SpriteRenderer.material = material;
        }

        #region Interval functions

        /// <summary>
        /// Runs every frame until stopped, with a step of m_direct × deltaTime × speed. The
        /// direction flips once y passes m_up on the way up or m_down on the way down. At 60 fps a
        /// step is about 0.018 units, so the wobble overshoots a bound by at most one step.
        /// </summary>
        private IEnumerator Oscillation()
        {
            while (true)
            {
                yield return null;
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
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + m_direct * Time.deltaTime * m_oscillationSpeed, transform.localPosition.z);
            }
        }

        /// <summary>
        /// Horizontal twin of Oscillation for bot clicks, using m_directBot and the m_left and
        /// m_right bounds.
        /// </summary>
        private IEnumerator BotOscillation()
        {
            while (true)
            {
                yield return null;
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

        /// <summary>
        /// Handler for the all-items-deactivate broadcast. It clears player and bot activity flags
        /// and stops the wobble, but does not restore the resting position.
        /// </summary>
        public void DeactivateItem()
        {
            IsActive = false;
            IsActiveByBot = false;
            IsActiveByBotCard = false;
            if (m_oscillation != null)
            {
                StopCoroutine(m_oscillation);
                m_oscillation = null;
            }
            ApplicationContainer.Instance.EventHolder.OnItemDeactivate(this);
        }

        #endregion

        #region Item Events

        /// <summary>
        /// Handler for another element's activation. This element drops its active wobble when the
        /// other is unpaired or has a different key, when this one is blocked, or when both share a
        /// key and a type other than plain HoElement. For example, an active key-3 element stays
        /// active for a plain HoElement with key 3, but not for one with key 5. Bot-driven activity
        /// on either side is left alone.
        /// </summary>
        private void CheckActiveItem(LevelItem item)
        {
            if (gameObject.activeInHierarchy)
            {
                // In a condition, `item as HO_Element` uses Unity's object truth test, so
                // non-element items and destroyed ones are skipped.
                if (item != this && item as HO_Element)
                {
                    if ((((HO_Element)item).KeyPair < 0 || (((HO_Element)item).KeyPair != KeyPair)  || IsBlocked
                                                             || ((((HO_Element)item).KeyPair == KeyPair && m_currentType != ElementType.HoElement) && ((HO_Element)item).CurrentType == m_currentType)))
                    {
                        if (IsActive && !item.IsActiveByBot && !item.IsActiveByBotCard
                                && !IsActiveByBot && !IsActiveByBotCard && m_oscillation != null)
                        {
                            StopCoroutine(m_oscillation);
                            IsActive = false;
                            m_oscillation = null;
                            ApplicationContainer.Instance.EventHolder.OnItemDeactivate(this);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Handler for a bomb blast at a position. Each eligible element is pulled to the blast
        /// point, then sent to a safe position from GetLevelAreaSafePosition. Clicks stay off until
        /// the second move ends; bombs do not get them back and instead use the recorded time to
        /// delay detonation.
        /// </summary>
        private void BombActiva(Vector3 position)
        {
            if (gameObject.activeInHierarchy && IsAvailableForBomb && !m_isMatchItem)
            {
                IsAvailableForClick = false;
                IsActiveByBot = false;
                IsTargetedByBot = false;
                IsAvailableForBot = true;
                IsAvailableForPlayer = true;
                if (m_currentType == ElementType.Bomb)
                {
                    m_bombDeativationTime = Time.time;
                }

                if (this == null)
                {
                    Debug.Log("This Null");
                }
                if (IsActive && m_oscillation != null)
                {
                    StopCoroutine(m_oscillation);
                    IsActive = false;
                    m_oscillation = null;
                    ApplicationContainer.Instance.EventHolder.OnItemDeactivate(this);
                }

                // Stops the base move coroutine so the blast move replaces any move already under
                // way.
                if (m_move != null)
                {
                    StopCoroutine(m_move);
                }
                MoveTo(
                    new Vector3(position.x, position.y, transform.localPosition.z),
                    () =>
                    {
                        var savePosition =
                            ApplicationContainer.Instance.EventHolder.GetLevelAreaSafePosition(this);
                        // Unpaired regular elements of any size land at depth 0; paired elements
                        // and other types keep their current depth.
                        var depth = KeyPair == -1 &&
                                    (m_currentType == ElementType.HoElement
                                     || m_currentType == ElementType.HoElementBig ||
                                     m_currentType == ElementType.HoElementSmol)
                            ? 0
                            : transform.localPosition.z;

                        MoveTo(
                            new Vector3(savePosition.x, savePosition.y, depth),
                            () =>
                            {
                                ApplicationContainer.Instance.EventHolder.OnBombDone();
                                if (m_currentType != ElementType.Bomb)
                                {
                                    IsAvailableForClick = true;
                                }
                            }, 3, 1.5f);
                    }, 3, 1.5f);
            }
        }

        #endregion

        #region SubscribeMethods

        /// <summary>
        /// Must be balanced by UnInitEvent, which DestroySelf and OnDestroy both call.
        /// </summary>
        protected void InitEvents()
        {
            ApplicationContainer.Instance.EventHolder.OnItemActiveEvent += CheckActiveItem;
            ApplicationContainer.Instance.EventHolder.OnAllItemsDeactivateEvent += DeactivateItem;
            ApplicationContainer.Instance.EventHolder.OnBombActiveEvent += BombActiva;
            ApplicationContainer.Instance.EventHolder.OnDestroyItemEvent += DestroySelf;
            ApplicationContainer.Instance.EventHolder.OnBotClickEvent += OnBotClick;
        }

        protected void UnInitEvent()
        {
            // Skips unsubscribing when the container instance is already gone, so teardown after
            // it does not dereference null.
            if (Singleton<ApplicationContainer>.Instance == null)
            {
                return;
            }
            ApplicationContainer.Instance.EventHolder.OnItemActiveEvent -= CheckActiveItem;
            ApplicationContainer.Instance.EventHolder.OnAllItemsDeactivateEvent -= DeactivateItem;
            ApplicationContainer.Instance.EventHolder.OnBombActiveEvent -= BombActiva;
            ApplicationContainer.Instance.EventHolder.OnDestroyItemEvent -= DestroySelf;
            ApplicationContainer.Instance.EventHolder.OnBotClickEvent -= OnBotClick;
        }

        public void DestroySelf()
        {
            // Unsubscribing first means the pending destroy gets no more broadcasts. The second
            // call from OnDestroy is harmless, because removing a handler that is not subscribed
            // does nothing.
            UnInitEvent();
            Destroy(gameObject);
        }

        /// <summary>
        /// Hides the element for reuse while keeping its subscriptions. Handlers that check
        /// activeInHierarchy ignore broadcasts until ReinitItem shows it again.
        /// </summary>
        public void DisableSelf()
        {
            IsActive = false;
            IsActiveByBot = false;
            IsActiveByBotCard = false;
            if (m_oscillation != null)
            {
                StopCoroutine(m_oscillation);
                m_oscillation = null;
            }
            SetLayerIndex(0);
            gameObject.SetActive(false);
        }

        private void OnDestroy()
        {
            UnInitEvent();
        }

        /// <summary>
        /// Resets the base state and multiplies the given scale by the big or small coefficient for
        /// those variants. For example, scale 1 with a coefficient of 1.5 would give 1.5. It then
        /// reactivates the object.
        /// </summary>
        public void ReinitItem(Vector3 scale)
        {
            base.ReinitItem();
            if (CurrentType == ElementType.HoElementBig)
            {
                transform.localScale = scale * ApplicationContainer.Instance.GlobalConst.BIG_ITEM_SCALE_COEFF;
            }
            else if (CurrentType == ElementType.HoElementSmol)
            {
                transform.localScale = scale * ApplicationContainer.Instance.GlobalConst.SMALL_ITEM_SCALE_COEFF;
            }
            else
            {
                transform.localScale = scale;
            }

            gameObject.SetActive(true);
            
        }
        #endregion
    }
}
