/*
 * LevelItem is the abstract base for draggable and animated objects in a level. Initialize sets
 * the sprite, element type and collider, and picks drag margins from the screen aspect ratio.
 * Pressing the mouse starts a Drag coroutine when the item is draggable. That coroutine moves the
 * item with the pointer each frame, either inside allowed area rectangles or clamped to the screen
 * bounds. Releasing the mouse stops the drag and can advance or complete tutorial steps. Move,
 * rotate, fade and scale helpers each run as coroutines, and the availability flags for player and
 * bot are restored by ReinitItem.
 */
namespace Assets.Scripts.Core.Level
{
    using Assets.Scripts.Core.Level.TutorialCore;
    using Assets.Scripts.System.Application;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using UnityEngine;

    public abstract class LevelItem : MonoBehaviour
    {
        /// <summary>
        /// Gap between the item and the pointer at press time, so during a drag the item keeps the
        /// point where it was grabbed instead of snapping its origin to the cursor.
        /// </summary>
        private Vector3 m_offsetMousePos = Vector3.zero;
        protected Vector3 m_startPosition = Vector3.zero;
        protected Vector3 m_realPos = Vector3.zero;

        [SerializeField] protected SpriteRenderer m_spriteRenderer;
        /// <summary>
        /// x and z are the left and right insets and y and w the bottom and top insets for the
        /// screen clamp in Drag; Initialize overwrites any value set in the inspector.
        /// </summary>
        [SerializeField] protected Vector4 m_dragNDropMargin;
        /// <summary>
        /// Filled only by SetupShapeRect; Drag adds the max border to the lower clamp limits and
        /// the min border to the upper ones.
        /// </summary>
        [SerializeField] protected Vector2 m_shapeMinBorder;
        [SerializeField] protected Vector2 m_shapeMaxBorder;
        [SerializeField] protected Collider2D m_currentCollider;

        /// <summary>
        /// Handle of the running Drag coroutine; OnMouseUp treats a non-null value as the sign that
        /// a drag was started.
        /// </summary>
        protected Coroutine m_dragCorutine;

        /// <summary>
        /// Only the most recent fade and scale coroutines are kept, so StopFade and StopScale can
        /// cancel only the latest one.
        /// </summary>
        private Coroutine m_fadeCoroutine;
        private Coroutine m_scaleCoroutine;

        protected bool m_isActive = false;
        private bool m_isActiveByBot = false;
        private bool m_isActiveByBotCard = false;
        private bool m_isAvailableForPlayer = true;
        private bool m_isAvailableForBot = true;
        private bool m_isTargetedByBot = false;
        private bool m_isHinted = false;
        private bool m_isBlocked = false;
        private bool m_isAvailableForClick = true;
        private bool m_isAvailableForBomb = true;
        private float m_width;
        private float m_height;
        protected ElementType m_currentType;
        protected bool m_isDruggable;
        /// <summary>
        /// Loop condition of Drag; clearing it lets the drag coroutine end on its next frame.
        /// </summary>
        protected bool m_isMove = false;
        /// <summary>
        /// Handle used by StopMove; rotations are not tracked, so they cannot be stopped this way.
        /// </summary>
        protected Coroutine m_move;
        protected bool m_isMatchItem = false;

        /// <summary>
        /// Rectangles the dragged pointer must stay inside; when null or empty, Drag falls back to
        /// clamping to the screen.
        /// </summary>
        private protected List<LevelController.AreaRect> m_itemsAreaShape;

        public SpriteRenderer SpriteRenderer { get => m_spriteRenderer; }
        public Collider2D Collider => m_currentCollider;
        public float Width => m_width;
        public float Height => m_height;
        public ElementType CurrentType => m_currentType;
        public bool IsActive { get => m_isActive; set => m_isActive = value; }
        public bool IsActiveByBot { get => m_isActiveByBot; set => m_isActiveByBot = value; }
        public bool IsActiveByBotCard { get => m_isActiveByBotCard; set => m_isActiveByBotCard = value; }
        public bool IsAvailableForPlayer { get => m_isAvailableForPlayer; set => m_isAvailableForPlayer = value; }
        public bool IsAvailableForBot { get => m_isAvailableForBot; set => m_isAvailableForBot = value; }
        public bool IsAvailableForClick { get => m_isAvailableForClick; set => m_isAvailableForClick = value; }
        public bool IsAvailableForBomb { get => m_isAvailableForBomb; set => m_isAvailableForBomb = value; }
        public bool IsBlocked { get => m_isBlocked; set => m_isBlocked = value; }
        public bool IsTargetedByBot { get => m_isTargetedByBot; set => m_isTargetedByBot = value; }
        /// <summary>
        /// Setting true starts a 15-second coroutine that clears the flag again. Each true
        /// assignment starts its own timer, and any earlier timer that is still running clears the
        /// flag when it fires.
        /// </summary>
        public bool IsHinted { get => m_isHinted; set { m_isHinted = value; if (value) StartCoroutine(WaitAfterHint(15f)); } }
        public bool IsDruggable { get => m_isDruggable; set => m_isDruggable = value; }
        public bool IsMatchItem { get => m_isMatchItem; set { m_isMatchItem = value; } }

        /// <summary>
        /// The margin depends on aspect ratio: 1.33 is below 1.5 and gives side margins of 1.2,
        /// while 1.78 gives 2. Width and height are reset to 0, and each call adds a new collider
        /// component to the sprite's object.
        /// </summary>
        internal void Initialize(Sprite sprite, bool polygonCollider, ElementType elementType, bool isDrugble = false, List<LevelController.AreaRect> areas = null)
        {
            if (Singleton<ApplicationContainer>.Instance.AspectRatio < 1.5f)
                m_dragNDropMargin = new Vector4(1.2f, 0, 1.2f, 0);
            else
                m_dragNDropMargin = new Vector4(2f, 0, 2f, 0);

            m_spriteRenderer.sprite = sprite;
            m_currentType = elementType;
            m_width = 0;
            m_height = 0;
            m_isDruggable = isDrugble;

            // A polygon collider follows the sprite outline, and a box collider covers its bounds;
            // SwitchBoxCollider only affects the box kind.
            if (polygonCollider) m_currentCollider = m_spriteRenderer.gameObject.AddComponent<PolygonCollider2D>();
            else m_currentCollider = m_spriteRenderer.gameObject.AddComponent<BoxCollider2D>();

            m_itemsAreaShape = areas;
        }

        public void ChangeSprite(Sprite sprite)
        {
            m_spriteRenderer.sprite = sprite;
        }

        /// <summary>
        /// Наследоваться и использовать для выполнения действий. В родительском классе присутствует базовый функционал.
        /// Рекомендуется в наследуемом классе обязательно добавить базовый функционал! 
        /// </summary>
        public virtual void OnMouseDown()
        {

            // Recorded before the draggable check, so clicks on non-draggable items still update
            // the start position.
            m_startPosition = transform.localPosition;

            if (!m_isDruggable) return;

            Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("ho/heap_pick");

            m_isMove = true;

            Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            // The offset drops z. For example, an item at (2, 1) with the pointer at (2.5, 0.5)
            // gives an offset of (-0.5, 0.5, 0).
            m_offsetMousePos = new Vector3(transform.localPosition.x - mousePosition.x, transform.localPosition.y - mousePosition.y, 0);
            m_dragCorutine = StartCoroutine(Drag());
        }

        public virtual void OnMouseUp()
        {
            m_isMove = false;

            // The heap, double-heap and staying tutorial triggers below run only when a drag
            // coroutine exists.
            if (m_dragCorutine != null)
            {
                Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("ho/heap_put");
                StopCoroutine(m_dragCorutine);

                if (Singleton<ApplicationContainer>.Instance.TutorialController.IsActive && Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_HEAP)
                {
                    // Heap and double-heap tutorials advance on every release while their step
                    // index is 0, 1 or 2.
                    if (Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialStepIndex < 3)
                    {
                        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_HEAP);
                    }                    
                }

                if (Singleton<ApplicationContainer>.Instance.TutorialController.IsActive && Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_DOUBLEHEAP)
                {
                    if (Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialStepIndex < 3)
                    {
                        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_DOUBLEHEAP);
                    }
                }

                if (Singleton<ApplicationContainer>.Instance.TutorialController.IsActive && Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_STAYING)
                {
                    // The staying tutorial completes only when the release happens on step 2.
                    if (Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialStepIndex == 2)
                    {
                        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_STAYING);
                    }
                }
            }

            // The association tutorial reacts to any release, dragged or not: step 1 advances and
            // step 2 completes.
            if (Singleton<ApplicationContainer>.Instance.TutorialController.IsActive && Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_ASSOCIATION)
            {
                if (Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialStepIndex == 1)
                {
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_ASSOCIATION);
                }
                else if (Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialStepIndex == 2)
                {
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_ASSOCIATION);
                }
            }
        }

        /// <summary>
        /// Looks up only a BoxCollider2D, so items set up with a polygon collider are left as they
        /// are.
        /// </summary>
        public void SwitchBoxCollider(bool isOn)
        {
            var colider = m_spriteRenderer.gameObject.GetComponent<BoxCollider2D>();
            if(colider != null)
            {
                colider.enabled = isOn;
            }
        }

        /// <summary>
        /// Clears state flags but does not stop coroutines or move the item. It sets bot
        /// availability to false, while the field's initial value is true.
        /// </summary>
        public virtual void ReinitItem()
        {
            IsAvailableForClick = true;
            m_isMatchItem = false;
            m_isMove = false;
            m_isActive = false;
            m_isActiveByBot = false;
            m_isActiveByBotCard = false;
            m_isAvailableForPlayer = true;
            m_isAvailableForBot = false;
            m_isTargetedByBot = false;
            m_isHinted = false;
            m_isBlocked = false;
            m_isAvailableForClick = true;
            m_isAvailableForBomb = true;
        }

        protected void SetupShapeRect()
        {
            // Writes both border fields through out parameters; Drag's screen clamp uses them
            // afterwards.
            Singleton<ApplicationContainer>.Instance.Utility.GeometricAnalysis.FindShapeBorder(m_spriteRenderer.sprite, out m_shapeMinBorder, out m_shapeMaxBorder);
        }

        public Vector2 GetShapeCenter()
        {
            return Singleton<ApplicationContainer>.Instance.Utility.GeometricAnalysis.FindShapeCenter(m_spriteRenderer.sprite);
        }

        /// <summary>
        /// Передвинуть элемент
        /// </summary>
        /// <param name="endPos">Конечная локальная позиция</param>
        /// <param name="onFinish">По заврешению</param>
        /// <param name="moveSpeed">Скорость передвижения</param>
        public virtual void MoveTo(Vector3 endPos, global::System.Action onFinish, float moveSpeed = 3f, float force = 1.5f)
        {
            // The collider stays off while moving so the item cannot be clicked; Move turns it
            // back on only when the target is reached.
            m_currentCollider.enabled = false;
            m_move = StartCoroutine(Move(endPos, onFinish, moveSpeed, force));
        }

        public virtual void SinusMoveTo(Vector3 endPos, float duration, global::System.Action onFinish)
        {
            m_currentCollider.enabled = false;
            // Added after the caller's callback, so the collider is re-enabled after that callback
            // runs.
            onFinish += () => m_currentCollider.enabled = true;
            m_move = StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.SinusMove(transform, transform.localPosition, endPos, duration, onFinish));
        }

        /// <summary>
        /// The callback runs only if a move was in progress. The collider disabled by MoveTo or
        /// SinusMoveTo stays disabled after a stop.
        /// </summary>
        public virtual void StopMove(global::System.Action onAction)
        {
            if (m_move != null)
            {
                StopCoroutine(m_move);
                m_move = null;
                onAction?.Invoke();
            }
        }

        public void RotateTo(Vector3 angle, float time, global::System.Action onFinish = null)
        {
            StartCoroutine(Rotate(angle, time, onFinish));
        }

        public void RotateBy(Vector3 angle, float time, global::System.Action onFinish = null)
        {
            // The target is the local Euler angles plus the offset: a local z of 30 plus (0, 0,
            // 45) gives a target z of 75. Rotate then works on world rotation.
            var targetAngle = transform.localRotation.eulerAngles + angle;
            StartCoroutine(Rotate(targetAngle, time, onFinish));
        }

        /// <summary>
        /// Затемнить предмет
        /// </summary>
        /// <param name="time">Время затухания</param>
        /// <param name="onFinish">По завершению</param>
        public void FadeOut(float time, global::System.Action onFinish = null)
        {
            // Factor 1 makes Fade raise alpha each frame until it reaches 1.
            m_fadeCoroutine = StartCoroutine(Fade(1, time, onFinish));
        }

        /// <summary>
        /// Осветить предмет до полной видимости
        /// </summary>
        /// <param name="time">Время освещения</param>
        /// <param name="onFinish">По завершению</param>
        public void FadeIn(float time, global::System.Action onFinish = null)
        {
            // Factor -1 lowers alpha until it reaches the default target of 0.
            m_fadeCoroutine = StartCoroutine(Fade(-1, time, onFinish));
        }

        /// <summary>
        /// Осветить предмет до нужного параметра
        /// </summary>
        /// <param name="time">Время освещения</param>
        /// <param name="onFinish">По завершению</param>
        /// <param name="coef">Параметр освещения объекта. 0 - предмет не виден. 1 - предмет полностью виден</param>
        public void FadeInTo(float time, global::System.Action onFinish, float coef)
        {
            // Lowers alpha until it drops to coef or below.
            m_fadeCoroutine = StartCoroutine(Fade(-1, time, onFinish, coef));
        }

        /// <summary>
        /// Принудительно остановить Fade
        /// </summary>
        /// <param name="item"></param>
        protected void StopFade(LevelItem item)
        {
            // Acts only when the given item is this instance; passing another item does nothing.
            if (item == this)
            {
                if (m_fadeCoroutine != null)
                {
                    StopCoroutine(m_fadeCoroutine);
                    m_fadeCoroutine = null;
                }
            }
        }

        /// <summary>
        /// Масштабирование предмета
        /// </summary>
        /// <param name="scale">Масштабирует предмет по x и по y</param>
        /// <param name="time">Время анимации масшатибрования</param>
        public void ScaleTo(Vector2 scale, float time, global::System.Action onFinish = null)
        {
            m_scaleCoroutine = StartCoroutine(Scale(scale, time, onFinish));
        }

        /// <summary>
        /// Принудительно остановить Scale
        /// </summary>
        /// <param name="item"></param>
        protected void StopScale(LevelItem item)
        {
            if (item == this)
            {
                if (m_scaleCoroutine != null)
                {
                    StopCoroutine(m_scaleCoroutine);
                    m_scaleCoroutine = null;
                }
            }
        }

        public void SetLayerIndex(int index)
        {
            // A higher sorting order draws the sprite above others in the same sorting layer.
            m_spriteRenderer.sortingOrder = index;
        }

        // --- COROUTINES --- //

        private IEnumerator Drag()
        {

            // Runs once per frame until OnMouseUp clears m_isMove.
            while (m_isMove)
            {

                // The offset is added in 3D and the sum converted to Vector2, which drops z.
                Vector2 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition) + m_offsetMousePos;

                if (m_itemsAreaShape != null && m_itemsAreaShape.Count > 0)
                {

                    bool isMove = false;

                    for (int i = 0; i < m_itemsAreaShape.Count; i++)
                    {
                        // Bounds are strict and rectangles flagged OptianalDisabled are skipped.
                        // If the pointer is outside every enabled rectangle, the item stays where
                        // it was for that frame.
                        if (!m_itemsAreaShape[i].OptianalDisabled &&
                            mousePosition.x > m_itemsAreaShape[i].MinPoint.x &&
                            mousePosition.y > m_itemsAreaShape[i].MinPoint.y &&
                            mousePosition.x < m_itemsAreaShape[i].MaxPoint.x &&
                            mousePosition.y < m_itemsAreaShape[i].MaxPoint.y)
                        {
                            isMove = true;
                            break;
                        }
                    }

                    if (isMove)
                    {
                        Vector3 pos = new Vector3(mousePosition.x, mousePosition.y, transform.localPosition.z);
                        transform.localPosition = pos;
                    }
                }
                else
                {
                    //x - формат
                    var minX = Singleton<ApplicationContainer>.Instance.ScrenMinPoint.x + m_dragNDropMargin.x + m_shapeMaxBorder.x;
                    // With a screen min x of -5, a margin of 1.2 and a max border x of 0.8, minX
                    // is -3. With a screen max x of 5, a margin of 1.2 and a min border x of -0.8,
                    // maxX is 3.
                    var maxX = Singleton<ApplicationContainer>.Instance.ScrenMaxPoint.x - m_dragNDropMargin.z + m_shapeMinBorder.x;

                    //y - формат
                    var minY = Singleton<ApplicationContainer>.Instance.ScrenMinPoint.y + m_dragNDropMargin.y + m_shapeMaxBorder.y;
                    // Same scheme for y, using margin y for the bottom and margin w for the top.
                    var maxY = Singleton<ApplicationContainer>.Instance.ScrenMaxPoint.y - m_dragNDropMargin.w + m_shapeMinBorder.y;

                    float posX = Mathf.Clamp(mousePosition.x, minX, maxX);
                    float posY = Mathf.Clamp(mousePosition.y, minY, maxY);
                    // Keeps the current z so the drag does not change draw depth.
                    Vector3 pos = new Vector3(posX, posY, transform.localPosition.z);

                    transform.localPosition = pos;
                }

                // Yields so the position updates once per rendered frame.
                yield return null;
            }
        }

        private IEnumerator Move(Vector3 endPos, global::System.Action onFinish, float moveSpeed, float force)
        {
            bool move = true;

            while (move)
            {
                // Speed is multiplied by force before each step, so the motion speeds up: 3 with
                // force 1.5 gives 4.5, 6.75, 10.125, and so on. A force of 1 keeps the speed
                // constant.
                moveSpeed = moveSpeed * force;

                transform.localPosition = Vector3.MoveTowards(transform.localPosition, endPos,
                    Time.deltaTime * moveSpeed);

                // MoveTowards lands exactly on the target once the step covers the remaining
                // distance, so this check ends the loop.
                if (transform.localPosition == endPos)
                {
                    move = false;
                    // Re-enables the first Collider2D on the sprite's object, the one MoveTo
                    // turned off.
                    m_spriteRenderer.GetComponent<Collider2D>().enabled = true;
                    if (onFinish != null)
                        onFinish();
                }
                yield return null;
            }
        }

        private IEnumerator Rotate(Vector3 angle, float time, global::System.Action onFinish)
        {
            bool isRotate = true;
            // Step is in degrees per second, taken from the distance between Euler vectors. Going
            // from 0 to 90 on z over 2 seconds gives 45 per second. This distance can be larger
            // than the actual turn, for example 350 to 10 counts as 340.
            float distance = Vector3.Distance(transform.rotation.eulerAngles, angle);
            float step = distance / time;

            while (isRotate)
            {
                transform.rotation = Quaternion.RotateTowards(transform.rotation, Quaternion.Euler(angle),
                    step * Time.deltaTime);

                // Unity compares quaternions approximately, so once RotateTowards reaches the
                // target this ends the loop and runs onFinish.
                if (transform.rotation == Quaternion.Euler(angle))
                {
                    isRotate = false;
                    if (onFinish != null)
                        onFinish();
                }
                yield return null;
            }
        }

        private IEnumerator Fade(int factor, float time, global::System.Action onFinish, float coef = 0)
        {

            // Speed scales with the current alpha: alpha 0.5 over 2 seconds changes by 0.25 per
            // second. Zero alpha uses 1/time instead.
            float spead = m_spriteRenderer.color.a > 0 ? m_spriteRenderer.color.a / time : 1 / time;

            bool isWork = true;

            while (isWork)
            {

                m_spriteRenderer.color = new Color(m_spriteRenderer.color.r, m_spriteRenderer.color.g, m_spriteRenderer.color.b,
                    m_spriteRenderer.color.a + factor * spead * Time.deltaTime);

                // Stops once alpha falls to coef or reaches 1. Only overshoot above 1 is clamped
                // back.
                if (m_spriteRenderer.color.a <= coef || m_spriteRenderer.color.a >= 1)
                {
                    isWork = false;
                    if (m_spriteRenderer.color.a > 1)
                        m_spriteRenderer.color = new Color(m_spriteRenderer.color.r, m_spriteRenderer.color.g, m_spriteRenderer.color.b, 1);

                    if (onFinish != null)
                        onFinish();
                }

                yield return null;

            }
        }

        private IEnumerator Scale(Vector2 scale, float time, global::System.Action onFinish)
        {
            bool isScale = true;

            // Speed comes from the x/y distance only: going from (1, 1) to (2, 1) over 0.5 seconds
            // gives 2 units per second.
            float distance = Vector2.Distance(transform.localScale, scale);
            float speed = distance / time;

            while (isScale)
            {
                // z is kept at its current value, so only x and y scale.
                transform.localScale = Vector3.MoveTowards(transform.localScale, new Vector3(scale.x, scale.y, transform.localScale.z),
                    speed * Time.deltaTime);

                // Compares only x and y, matching the target built above.
                if (new Vector2(transform.localScale.x, transform.localScale.y) == scale)
                {
                    isScale = false;
                    if (onFinish != null)
                        onFinish();
                }
                yield return null;
            }
        }

        private IEnumerator WaitAfterHint(float waitTime)
        {
            yield return new WaitForSeconds(waitTime);
            // Clears the hint after the wait, whatever the flag was set to meanwhile.
            m_isHinted = false;
        }
    }
}
