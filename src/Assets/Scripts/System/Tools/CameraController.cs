namespace Assets.Scripts.System.Tools
{
    using UnityEngine;
    using Assets.Scripts.System.Application;
    using global::System.Collections;
    using global::System;

    /// <summary>
    /// Контроллер камеры. Позволяет перемещать камеру и приближать на сцене, при этом соблюдая
    /// границы перемещения.
    /// </summary>
    public class CameraController : MonoBehaviour, ICameraObserver
    {
        /// <summary>
        /// Ссылка на UnityEngine.Camera.
        /// </summary>
        [SerializeField]
        private Camera m_camera;

        /// <summary>
        /// Порог скорости инерции, ниже которого движение камеры останавливается.
        /// </summary>
        private const float DEATH = 0.001f;

        /// <summary>
        /// Константа, которая переводит размер камеры в юнити юниты в ПО Y.
        /// </summary>
        private const float CAMERASIZE_TO_UNIT = 1;

        /// <summary>
        /// Допустимые границы мира, внутри которого может двигаться камера(Min).
        /// </summary>
        [SerializeField]
        private Vector3 m_borderMin = new Vector3(-20f, -10f, -1000);

        /// <summary>
        /// Допустимые границы мира, внутри которого может двигаться камера(Max).
        /// </summary>
        [SerializeField]
        private Vector3 m_borderMax = new Vector3(20f, 10f, -1000);

        /// <summary>
        /// Положение камеры в режиме сцены.
        /// </summary>
        private Vector3 m_positionNormal = Vector3.zero;

        /// <summary>
        /// Режим перемещения камеры - глобальный или временный.
        /// </summary>
        private bool m_handlerActive;

        /// <summary>
        /// Локальный режим активности.
        /// </summary>
        private bool m_localHandlerActive;

        /// <summary>
        /// Режим перемещения камеры по касаниям - временный.
        /// </summary>
        private bool m_handlerActiveTemporary;

        /// <summary>
        /// Минимальное расстояние, на которое нужно переместить камеру.
        /// </summary>
        private float m_minimalMoveDistance = 1f;

        /// <summary>
        /// Текущий уровень масштабирования камеры.
        /// </summary>
        private float m_currentZoom;

        /// <summary>
        /// Последняя позиция мыши.
        /// </summary>
        private Vector3 m_lastPanPosition = Vector3.zero;

        /// <summary>
        /// Переменная, которая хранит корутину обработки перемещеня камеры по касаниям.
        /// </summary>
        private Coroutine m_touchHandler;

        /// <summary>Корутина, которая занимается обработкой перемещения камеры к точке назначения.</summary>
        private Coroutine m_movingHandler;

        /// <summary>Корутина, которая занимается обработкой масштабирования камеры.</summary>
        private Coroutine m_zoomHandler;

        /// <summary>
        /// Id последнего пальца.
        /// </summary>
        private int m_panFingerId;

        /// <summary>
        /// Флаг, указывающий, было ли масштабирование на прошлом кадре.
        /// </summary>
        private bool m_wasZoomingLastFrame;

        /// <summary>
        /// Позиции перемещения на устройстве.
        /// </summary>
        private Vector2[] m_lastZoomPositions;

        /// <summary>Время движения камеры.</summary>
        private float m_movingTime = -1;

        /// <summary>Длительность движения камеры.</summary>
        private float m_movingDuration = 1;

        /// <summary>
        /// Точка старта перемещения.
        /// </summary>
        private Vector3 m_movingStart;

        /// <summary>
        /// Граница мира, с учётом габаритов камеры(Min).
        /// </summary>
        private Vector3 m_borderRealMin = Vector3.zero;

        /// <summary>
        /// Граница мира, с учётом габаритов камеры(Max).
        /// </summary>
        private Vector3 m_borderRealMax = Vector3.zero;

        /// <summary>
        /// Точка назначения перемещения.
        /// </summary>
        private Vector3 m_movingDestination;

        /// <summary>Масштаб камеры в начале движения.</summary>
        private float m_zoomStart;

        /// <summary>Время масштабирования камеры.</summary>
        private float m_zoomTime = -1;

        /// <summary>Длительность масштабирования камеры.</summary>
        private float m_zoomDuration = 1;

        /// <summary>Трансляция камеры по осями.</summary>
        private Vector3 m_translation;

        /// <summary>Булево проверка на первый заход в панку камеры.</summary>
        private bool m_flag = true;

        /// <summary>Позиция мыши в начале панки камеры.</summary>
        private Vector3 m_mousePos = Vector3.zero;

        /// <summary>Флаг блокировки изменения масштаба камеры.</summary>
        private bool m_isZoomLocked;

        /// <summary>Стартовая граница мира, с учётом габаритов камеры(Min).</summary>
        private Vector3 m_startMinBoarder = Vector3.zero;

        /// <summary>Стартовая граница мира, с учётом габаритов камеры(Max).</summary>
        private Vector3 m_startMaxBoarder = Vector3.zero;

        /// <summary>Флаг промежуточных меню, после которых запрещено использовать в туториале скроллинг.</summary>
        private bool m_isCameraInputAvailable = true;

        /// <summary>
        /// Свойство - позиция камеры.
        /// </summary>
        public Vector3 Position
        {
            get { return this.transform.position; }
        }

        /// <summary>
        /// Свойство - локальная позиция камеры.
        /// </summary>
        public Vector3 LocalPosition
        {
            get { return this.transform.localPosition; }
        }

        /// <summary>
        /// Свойство - текущий масштаб камеры.
        /// </summary>
        public float Zoom
        {
            get { return m_currentZoom; }
        }



        /// <summary>
        /// Инициализация класса.
        /// </summary>
        public void Initialize()
        {
            InitEvent();

            if (m_camera.orthographic)
            {
                m_camera.orthographicSize = Singleton<ApplicationContainer>.Instance.GlobalConst.CAMERA_DEFAULT_ZOOM;
            }

            this.m_positionNormal = this.transform.position;
            m_currentZoom = Singleton<ApplicationContainer>.Instance.GlobalConst.CAMERA_DEFAULT_ZOOM;
            m_handlerActive = true;
            m_localHandlerActive = true;
            m_handlerActiveTemporary = true;

            m_startMinBoarder = m_borderMin;
            m_startMaxBoarder = m_borderMax;

            CheckCameraInputAvailability();
        }

        /// <summary>
        /// Подключение ивентов.
        /// </summary>
        private void InitEvent()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCameraTouchHandlerSetActiveEvent += TouchHandlerSetActive;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCameraTouchHandlerSetActiveTemporaryEvent += TouchHandlerSetActiveTemporary;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnMultiTouchSetActiveEvent += MultitouchSetActive;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCameraZoomInEvent += ZoomIn;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCameraZoomOutEvent += ZoomOut;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetCameraZoomClampedEvent += SetCameraZoomClamped;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetCameraZoomEvent += SetCameraZoom;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCameraRestoreDefaultZoomEvent += RestoreDefault;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCameraMoveToEvent += MoveTo;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCameraMoveToOnSurfaceEvent += MoveToOnSurface;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCameraMoveToAlongAxisEvent += MoveToAlongAxis;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCameraZoomToEvent += ZoomTo;
            Singleton<ApplicationContainer>.Instance.EventHolder.GetCameraObserverEvent += GetCameraController;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetCameraMinMaxZoomEvent += SetMinMaxZoom;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetCameraPanSpeedXYEvent += SetPanSpeedXY;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetCameraZoomSpeedEvent += SetZoomSpeed;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetCameraDecelerationRateEvent += SetDeselerationRate;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetBorderCammerEvent += SetBoarderCammera;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSwitchZoomAvailabilityEvent += SwitchZoomActivity;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCheckSBCameraInputAvailabilityEvent += CheckCameraInputAvailability;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnForceChangeSBCameraInputAvailabilityEvent += ForceChangeCameraInputState;
        }

        /// <summary>
        /// Отключение ивентов.
        /// </summary>
        private void UnInitEvent()
        {
            // Сначала нужно проверить, не занулился ли ApplicationContainer до этого. Потому что, при закрытии игры,
            // ApplicationContainer быстрее, чем UnInitEvent().
            if (Singleton<ApplicationContainer>.Instance == null)
                return;

            Singleton<ApplicationContainer>.Instance.EventHolder.OnCameraTouchHandlerSetActiveEvent -= TouchHandlerSetActive;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCameraTouchHandlerSetActiveTemporaryEvent -= TouchHandlerSetActiveTemporary;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnMultiTouchSetActiveEvent -= MultitouchSetActive;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCameraZoomInEvent -= ZoomIn;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCameraZoomOutEvent -= ZoomOut;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetCameraZoomClampedEvent -= SetCameraZoomClamped;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetCameraZoomEvent -= SetCameraZoom;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCameraRestoreDefaultZoomEvent -= RestoreDefault;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCameraMoveToEvent -= MoveTo;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCameraMoveToOnSurfaceEvent -= MoveToOnSurface;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCameraMoveToAlongAxisEvent -= MoveToAlongAxis;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCameraZoomToEvent -= ZoomTo;
            Singleton<ApplicationContainer>.Instance.EventHolder.GetCameraObserverEvent -= GetCameraController;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetCameraMinMaxZoomEvent -= SetMinMaxZoom;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetCameraPanSpeedXYEvent -= SetPanSpeedXY;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetCameraZoomSpeedEvent -= SetZoomSpeed;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetCameraDecelerationRateEvent -= SetDeselerationRate;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetBorderCammerEvent -= SetBoarderCammera;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSwitchZoomAvailabilityEvent -= SwitchZoomActivity;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCheckSBCameraInputAvailabilityEvent -= CheckCameraInputAvailability;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnForceChangeSBCameraInputAvailabilityEvent -= ForceChangeCameraInputState;
        }

        /// <summary>
        /// Устанавливает режим обработки движения камеры по касаниям.
        /// </summary>
        /// <param name="value">True - режим активен.</param>
        public void TouchHandlerSetActive(bool value)
        {
        }

        /// <summary>
        /// Устанавливает режим обработки движения камеры по касаниям.
        /// С автоматическим отключением режима при амплитуде,
        /// равной нулю.
        /// </summary>
        /// <param name="value">True - режим активен.</param>
        public void TouchHandlerSetActiveTemporary(bool value)
        {
            m_handlerActiveTemporary = value;
            m_translation = Vector3.zero;
        }


        /// <summary>
        /// Устанавливает режим мультитача.
        /// </summary>
        /// <param name="value">True - режим активен.</param>
        public void MultitouchSetActive(bool value)
        {
            if (Singleton<ApplicationContainer>.Instance.IsMobile)
            {
                Input.multiTouchEnabled = value;
            }
        }

        /// <summary>
        /// Устанавливает локальный режим обработки движения камеры по касаниям.
        /// </summary>
        /// <param name="value">True - режим активен.</param>
        private void LocalTouchHandlerSetActive(bool value)
        {
            m_localHandlerActive = value;
        }

        /// <summary>
        /// Запускает обработку движения камеры по касаниям.
        /// </summary>
        public void StartTouchHandler()
        {
            m_lastPanPosition = Input.mousePosition;
        }

        /// <summary>
        /// Останавливет обработку движения камеры по касаниям.
        /// </summary>
        public void StopTouchHandler()
        {
            if (m_touchHandler != null)
            {
                StopCoroutine(m_touchHandler);
                m_touchHandler = null;
            }
        }


        /// <summary>
        /// Перемещает камеру в заданую точку за отведенное время.
        /// </summary>
        /// <param name="destination">Мировая координата назначения.</param>
        /// <param name="duration">Время перемещения.</param>
        /// <param name="onMoveFinish">Событие, которое выполнится по окончанию перемещения.</param>
        public void MoveTo(Vector3 destination, float duration, Action onMoveFinish)
        {
            if (Vector3.Distance(this.transform.position, destination) > m_minimalMoveDistance)
            {          
                m_movingStart = this.transform.position;
                float minX = Math.Min(m_borderRealMin.x, m_borderRealMax.x);
                float maxX = Math.Max(m_borderRealMin.x, m_borderRealMax.x);
                // The X range is rebuilt with Min/Max because at a large zoom or a wide aspect
                // ratio the real borders can cross (min greater than max), and Mathf.Clamp needs
                // an ordered range; Y and Z are clamped as stored, without that reordering.
                m_movingDestination = new Vector3(Mathf.Clamp(destination.x, minX, maxX), Mathf.Clamp(destination.y, m_borderRealMin.y, m_borderRealMax.y), Mathf.Clamp(destination.z, m_borderRealMin.z, m_borderRealMax.z));
                if (m_movingHandler != null)
                    StopCoroutine(m_movingHandler);
                m_movingTime = 0;
                m_movingDuration = duration;
                LocalTouchHandlerSetActive(false);
                m_movingHandler = StartCoroutine(MoveUpdate(onMoveFinish));
                
            }
            else
            {
                if (onMoveFinish != null)
                    onMoveFinish();
            }
        }

        /// <summary>
        /// Перемещает камеру в точку на поверхности мира за отведенное время.
        /// </summary>
        /// <param name="destination">Мировая координат точки назначения на поверхности.</param>
        /// <param name="normal">Нормаль поверхности.</param>
        /// <param name="duration">Время перемещения.</param>
        /// <param name="onMoveFinish">Событие, которое выполнится по окончанию перемещения.</param>
        public void MoveToOnSurface(Vector3 destination, Vector3 normal, float duration, Action onMoveFinish)
        {
            Vector3 destin = m_positionNormal + Vector3.ProjectOnPlane(destination, normal);
            MoveTo(destin, duration, onMoveFinish);
        }

        /// <summary>
        /// Перемещает камеру в точку на заданую ось за отведенное время.
        /// </summary>
        /// <param name="destination">Мировая координат точки назначения на оси.</param>
        /// <param name="axis">Ось перемещения.</param>
        /// <param name="duration">Время перемещения.</param>
        /// <param name="onMoveFinish">Событие, которое выполнится по окончанию перемещения.</param>
        public void MoveToAlongAxis(Vector3 destination, Vector3 axis, float duration, Action onMoveFinish)
        {
            Vector3 destin = m_positionNormal + Vector3.Project(destination, axis);
            MoveTo(destin, duration, onMoveFinish);
        }

        /// <summary>
        /// Алгоритм линейной интерполяции для перемещения камеры.
        /// </summary>
        private void LerpMove()
        {
            m_movingTime += Time.deltaTime;
            // This is a cosine ease-in-out, not a linear one: t = time/duration maps to (cos(t*PI
            // - PI) + 1) / 2, so t=0 gives 0, t=0.5 gives 0.5 and t=1 gives 1, with a slow start
            // and a slow finish. A duration of zero divides by zero here.
            float complete = (Mathf.Cos((m_movingTime / m_movingDuration) * Mathf.PI - Mathf.PI) + 1) / 2;
            this.transform.position = Vector3.Lerp(m_movingStart, m_movingDestination, complete);
        }

        /// <summary>
        /// Корутина, которая обрабатывает перемещение камеры к точке назначения.
        /// </summary>
        private IEnumerator MoveUpdate(Action onMoveFinish)
        {
            // The loop runs while time is at most the duration, so the last frame can overshoot
            // t=1 slightly; the exact assignment after the loop removes that overshoot.
            while (m_movingTime <= m_movingDuration)
            {
                LerpMove();
                yield return null;
            }
            this.transform.position = m_movingDestination;
            // Setting the time back to -1 marks that no move is running.
            m_movingTime = -1;
            // Touch input is handed back only at the end of the move, because MoveTo switched it
            // off so that dragging could not fight the scripted motion.
            LocalTouchHandlerSetActive(true);
            if (onMoveFinish != null)
                onMoveFinish();
        }

        /// <summary>
        /// Алгоритм линейной интерполяции для масштабирования камеры.
        /// </summary>
        private void LerpZoom()
        {
            m_zoomTime += Time.deltaTime;
            // This uses the same cosine easing as LerpMove; the target is m_currentZoom, which
            // ZoomTo has already clamped.
            float complete = (Mathf.Cos((m_zoomTime / m_zoomDuration) * Mathf.PI - Mathf.PI) + 1) / 2;
            m_camera.orthographicSize = Mathf.Lerp(m_zoomStart, m_currentZoom, complete);
        }

        /// <summary>
        /// Корутина, которая обрабатывает масштабирования камеры к точке назначения.
        /// </summary>
        private IEnumerator ZoomUpdate(Action onMoveFinish)
        {
            while (m_zoomTime <= m_zoomDuration)
            {
                LerpZoom();
                yield return null;
            }
            m_camera.orthographicSize = m_currentZoom;
            this.m_zoomTime = -1;
            this.LocalTouchHandlerSetActive(true);
            if (onMoveFinish != null)
                onMoveFinish();
        }

        /// <summary>
        /// Устанавливает масштабирование камеры из свойст Unity.
        /// (невозможно изменить данный параметр более 179,999999..)
        /// </summary>
        private void SetCameraZoom()
        {
            m_camera.orthographicSize = m_currentZoom;
            // Zooming in below 4.8 outside a tutorial writes the location-scroll tutorial key into
            // the game state. This runs every frame from HandleMouse, so it is written repeatedly
            // while the zoom stays below that value.
            if (this.Zoom < 4.8f && !Singleton<ApplicationContainer>.Instance.TutorialController.IsActive)
            {
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_LOCATIONSCROLL, 1);
            }

            // The real borders depend on the zoom, so they are rebuilt here each frame; otherwise
            // panning would be clamped against the visible extents of the old zoom.
            RecalculateBorder();
        }

        /// <summary>
        /// Устанавливает масштабирование камеры с учётом диапазона.
        /// </summary>
        /// <param name="value">Значение.</param>
        private void SetCameraZoomClamped(float value)
        {
            // The clamp uses the global min and max zoom, which SetMinMaxZoom can change at
            // runtime, so the result follows whatever limits were set last.
            m_currentZoom = Mathf.Clamp(value, Singleton<ApplicationContainer>.Instance.GlobalConst.CAMERA_MIN_ZOOM,
                Singleton<ApplicationContainer>.Instance.GlobalConst.CAMERA_MAX_ZOOM);
            m_camera.orthographicSize = m_currentZoom;
            RecalculateBorder();
        }

        /// <summary>
        /// Устанавливает масштабирование камеры без учётом диапазона.
        /// </summary>
        /// <param name="value">Значение.</param>
        private void SetCameraZoom(float value)
        {
            // This sets the zoom without clamping it to the min and max zoom.
            m_currentZoom = value;
            m_camera.orthographicSize = value;
            RecalculateBorder();
        }


        /// <summary>
        /// Приближает камеру (ZoomIn)
        /// </summary>
        private void ZoomIn()
        {
            // Lowering the orthographic size shows less of the world, as a pinch spread does;
            // ZoomOut does the opposite.
            SetCameraZoomClamped(m_currentZoom - Singleton<ApplicationContainer>.Instance.GlobalConst.CAMERA_ZOOM_SPEED);
        }

        /// <summary>
        /// Отдаляет камеру (ZoomOut)
        /// </summary>
        private void ZoomOut()
        {
            SetCameraZoomClamped(m_currentZoom + Singleton<ApplicationContainer>.Instance.GlobalConst.CAMERA_ZOOM_SPEED);
        }


        /// <summary>
        /// Масштаб камеры по умолчанию.
        /// </summary>
        private void RestoreDefault()
        {
            SetCameraZoomClamped(Singleton<ApplicationContainer>.Instance.GlobalConst.CAMERA_DEFAULT_ZOOM);
        }


        /// <summary>
        /// Масштабирует камеру в течении указанного времени
        /// </summary>
        /// <param name="value">Насколько и куда.</param>
        /// <param name="duration">Длительность.</param>
        /// <param name="onFinish">Событие по окончании.</param>
        public void ZoomTo(float value, float duration, Action onFinish)
        {
            // The start is read from the live camera size rather than m_currentZoom, so the tween
            // starts from what is shown on screen.
            m_zoomStart = m_camera.orthographicSize;
            m_currentZoom = Mathf.Clamp(value, Singleton<ApplicationContainer>.Instance.GlobalConst.CAMERA_MIN_ZOOM,
                Singleton<ApplicationContainer>.Instance.GlobalConst.CAMERA_MAX_ZOOM);
            m_zoomTime = 0;
            m_zoomDuration = duration;
            // This disables Update input. It matters because HandleMouse would otherwise call
            // SetCameraZoom() every frame and snap the size straight to the target, cancelling the
            // tween.
            LocalTouchHandlerSetActive(false);
            // The zoom coroutine has its own handle, so a new zoom stops the previous one.
            if (m_zoomHandler != null)
                StopCoroutine(m_zoomHandler);
            m_zoomHandler = StartCoroutine(ZoomUpdate(onFinish));
        }

        /// <summary>
        /// Пересчитывает границы с уружением масштаба.
        /// </summary>
        private void RecalculateBorder()
        {
            // Example: a zoom of 5 with AspectRatio 1.6 gives a half-size of (8, 5). The default
            // borders of X ±20 and Y ±10 then shrink to X ±12 and Y ±5, so the edges of the view
            // stay inside the world.
            float orthographicSize = m_currentZoom * CAMERASIZE_TO_UNIT;
            Vector3 camSize = new Vector3(orthographicSize * Singleton<ApplicationContainer>.Instance.AspectRatio, orthographicSize, 0);
            m_borderRealMin = m_borderMin + camSize;
            // Z is also shifted by camSize.z, which is always 0, so the Z borders stay equal to
            // the configured ones.
            m_borderRealMax = m_borderMax - camSize;
        }

        /// <summary>
        /// Обработка перемещения камеры выбранным методом.
        /// </summary>
        /// <param name="newPanPosition">Новая позиция точки взаимодействия.</param>
        private void PanCamera(Vector3 newPanPosition)
        {
            // The delta is last minus new, so the camera moves against the drag and the world
            // appears to follow the finger. Converting it to viewport units makes the speed
            // independent of screen resolution.
            Vector3 input = m_camera.ScreenToViewportPoint(m_lastPanPosition - newPanPosition);
            // Movement starts only after the pointer has gone more than 15 pixels from where the
            // press began, so a tap or click does not nudge the camera. m_lastPanPosition is still
            // updated below, so no jump happens when the threshold is crossed.
            if (Vector3.Distance(m_mousePos, newPanPosition) > 15f)
            {
                // The Z of the translation is m_positionNormal.z rather than 0. The position Z is
                // then overwritten by the clamp, but m_translation keeps this Z for inertia, and
                // the inertia clamp also resets Z.
                m_translation = new Vector3(input.x * Singleton<ApplicationContainer>.Instance.GlobalConst.CAMERA_PAN_SPEED_X, input.y * Singleton<ApplicationContainer>.Instance.GlobalConst.CAMERA_PAN_SPEED_Y, m_positionNormal.z);
                // Scaling by currentZoom / defaultZoom keeps the drag speed in step with the view:
                // at twice the default size each pixel of drag moves the camera twice as far.
                Vector3 newPosition = transform.position + m_translation * (m_currentZoom / Singleton<ApplicationContainer>.Instance.GlobalConst.CAMERA_DEFAULT_ZOOM);

                float minX = Math.Min(m_borderRealMin.x, m_borderRealMax.x);
                float maxX = Math.Max(m_borderRealMin.x, m_borderRealMax.x);

                transform.position = new Vector3(Mathf.Clamp(newPosition.x, minX, maxX), Mathf.Clamp(newPosition.y, m_borderRealMin.y, m_borderRealMax.y), m_positionNormal.z);
            }
            m_lastPanPosition = newPanPosition;
        }

        /// <summary>
        /// Обработка перемещения камеры по инерции.
        /// </summary>
        private void PanCamera()
        {
            // This is exponential decay scaled by frame time: a rate of 5 at 60 fps removes about
            // 8% of the speed per frame. If rate × deltaTime exceeds 1, the sign flips and the
            // motion oscillates.
            m_translation -= m_translation * Singleton<ApplicationContainer>.Instance.GlobalConst.CAMERA_DESELERATION_RATE * Time.deltaTime;
            // Below this speed the inertia is zeroed, so the camera does not keep drifting by tiny
            // amounts for ever.
            if (m_translation.magnitude <= DEATH)
            {
                m_translation = Vector3.zero;
            }
            else
            {
                transform.position += m_translation;
            }
            // The clamp runs even when there is no inertia, so a border that has shrunk after a
            // zoom pulls the camera back inside on the next frame.
            float minX = Math.Min(m_borderRealMin.x, m_borderRealMax.x);
            float maxX = Math.Max(m_borderRealMin.x, m_borderRealMax.x);
            transform.position = new Vector3(Mathf.Clamp(transform.position.x, minX, maxX), Mathf.Clamp(transform.position.y, m_borderRealMin.y, m_borderRealMax.y), m_positionNormal.z);
        }

         
        /// <summary>
        /// Покадровая обработка ввода.
        /// </summary>
        private void Update()
        {
            // Only HandleMouse is driven from here; HandleTouch is not called from any shown code.
            if (m_localHandlerActive)
            {
                HandleMouse();
            }
        }
        
        /// <summary>
        /// Переключает можно ли приближать/отдалять камеру при помощи контроллера мыши/указательного пальца.
        /// </summary>
        /// <param name="isZoomLocked">Токен обработки.</param>
        private void SwitchZoomActivity(bool isZoomLocked)
        {
            m_isZoomLocked = isZoomLocked;
        }


        /// <summary>
        /// Обработка ввода мыши.
        /// </summary>
        private void HandleMouse()
        {
            // A locked zoom or blocked input skips only the change of m_currentZoom; SetCameraZoom
            // below still runs every frame.
            if (Input.mouseScrollDelta != Vector2.zero && !m_isZoomLocked && m_isCameraInputAvailable)
            {
                if (Input.mouseScrollDelta.y > 0)
                {
                    m_currentZoom -= Singleton<ApplicationContainer>.Instance.GlobalConst.CAMERA_ZOOM_SPEED;
                }
                else
                {
                    m_currentZoom += Singleton<ApplicationContainer>.Instance.GlobalConst.CAMERA_ZOOM_SPEED;
                }
                m_currentZoom = Mathf.Clamp(m_currentZoom, Singleton<ApplicationContainer>.Instance.GlobalConst.CAMERA_MIN_ZOOM,
                    Singleton<ApplicationContainer>.Instance.GlobalConst.CAMERA_MAX_ZOOM);
            }

            // This runs every frame, so any outside change of orthographicSize that does not also
            // update m_currentZoom lasts only until the next frame.
            SetCameraZoom();

            if (Input.GetKeyDown(KeyCode.Keypad0) && m_isCameraInputAvailable)
            {
                RestoreDefault();
            }

            // Panning needs the input to be available; when it is not, the else branch keeps the
            // inertia running and moves the stored pan point to the cursor.
            if (Input.GetMouseButton(0) && m_isCameraInputAvailable)
            {
                if (m_flag)
                {
                    // The press origin is recorded only on the first frame of a hold; it is the
                    // reference for the 15-pixel threshold in PanCamera.
                    m_mousePos = Input.mousePosition;
                    m_flag = false;
                }
                PanCamera(Input.mousePosition);
            }
            else
            {
                m_flag = true;
                // Resetting the last pan position while the button is up prevents a jump on the
                // next press, which would otherwise use a position from the end of the previous
                // drag.
                m_lastPanPosition = Input.mousePosition;
                PanCamera();
            }
        }
        

        /// <summary>
        /// Обработка касаний.
        /// </summary>
        private void HandleTouch()
        {
            SetCameraZoom();

            //перемещение холста
            if (Input.touchCount == 1 && m_isCameraInputAvailable)
            {
                m_wasZoomingLastFrame = false;
                Touch secondTouch = Input.GetTouch(0);
                switch (secondTouch.phase)
                {
                    case TouchPhase.Began:
                        m_lastPanPosition = secondTouch.position;
                        m_panFingerId = secondTouch.fingerId;
                        break;
                    case TouchPhase.Moved:
                        // A Moved phase from a different finger than the one that began the pan is
                        // treated as release, leaving only the inertia, so swapping fingers does
                        // not teleport the camera.
                        if (secondTouch.fingerId == m_panFingerId)
                        {
                            PanCamera(secondTouch.position);
                        }
                        else
                        {
                            PanCamera();
                        }
                        break;
                    default:
                        PanCamera();
                        break;
                }
            }
            //приближение камеры
            else if (Input.touchCount == 2 && m_isCameraInputAvailable)
            {
                Vector2[] newPositions = new Vector2[] { Input.GetTouch(0).position, Input.GetTouch(1).position };
                // The first two-finger frame only stores the positions, because a pinch needs the
                // distance from a previous frame to compare against.
                if (!m_wasZoomingLastFrame)
                {
                    m_lastZoomPositions = newPositions;
                    m_wasZoomingLastFrame = true;
                }
                else
                {
                    float distanceNew = Vector2.Distance(newPositions[0], newPositions[1]);
                    float distanceOld = Vector2.Distance(m_lastZoomPositions[0], m_lastZoomPositions[1]);
                    float distanceDifference = distanceNew - distanceOld;

                    // Each frame the pinch changes the zoom by a fixed step, whatever its size;
                    // the threshold only filters out jitter. Spreading the fingers makes the size
                    // smaller.
                    if (Mathf.Abs(distanceDifference) > 0.010000001f && m_isZoomLocked == false)
                    {
                        if (distanceDifference > 0)
                        {
                            m_currentZoom -= Singleton<ApplicationContainer>.Instance.GlobalConst.CAMERA_ZOOM_SPEED;
                        }
                        else
                        {
                            m_currentZoom += Singleton<ApplicationContainer>.Instance.GlobalConst.CAMERA_ZOOM_SPEED;
                        }
                    }
                    m_currentZoom = Mathf.Clamp(m_currentZoom, Singleton<ApplicationContainer>.Instance.GlobalConst.CAMERA_MIN_ZOOM,
                        Singleton<ApplicationContainer>.Instance.GlobalConst.CAMERA_MAX_ZOOM);
                    m_lastZoomPositions = newPositions;
                }
                PanCamera();
            }
            else
            {
                PanCamera();
                // Leaving two-finger mode resets the pinch state, so the next pinch starts again
                // from a first frame that only stores positions.
                m_wasZoomingLastFrame = false;
            }
        }

        /// <summary>
        /// Карутину обработки перемещения камеры по касаниям и остановить корутину обработки перемещения камеры при выходе.
        /// </summary>
        private void OnDestroy()
        {
            // Unsubscribing first stops events from calling into a destroyed object.
            UnInitEvent();
            if(m_touchHandler != null)
            {
                StopCoroutine(m_touchHandler);
            }
            if (m_movingHandler != null)
            {
                StopCoroutine(m_movingHandler);
            }
            if (m_zoomHandler != null)
            {
                StopCoroutine(m_zoomHandler);
            }
        }

        /// <summary>
        /// Возвращает наблюдателя камеры.
        /// </summary>
        /// <returns></returns>
        private ICameraObserver GetCameraController()
        {
            return this;
        }


        /// <summary>
        /// Устанавливаем грани для масштабирования камеры.
        /// </summary>
        /// <param name="min">Минимального масштабирования.</param>
        /// <param name="max">Максимального масштабирования.</param>
        private void SetMinMaxZoom(float min, float max)
        {
            // These write shared global values, so the new limits also apply to every other reader
            // of GlobalConst, and they remain after this object is gone.
            Singleton<ApplicationContainer>.Instance.GlobalConst.CAMERA_MIN_ZOOM = min;
            Singleton<ApplicationContainer>.Instance.GlobalConst.CAMERA_MAX_ZOOM = max;
        }
        /// <summary>
        /// Устанавливаем скорость перемещения камеры.
        /// </summary>
        /// <param name="X">Скорость по X</param>
        /// <param name="Y">Скорость по Y</param>
        private void SetPanSpeedXY(float X, float Y)
        {
            Singleton<ApplicationContainer>.Instance.GlobalConst.CAMERA_PAN_SPEED_X = X;
            Singleton<ApplicationContainer>.Instance.GlobalConst.CAMERA_PAN_SPEED_Y = Y;
        }
        /// <summary>
        /// УСтановка скорости масштабирования камеры
        /// </summary>
        /// <param name="value">Значение.</param>
        private void SetZoomSpeed(float value)
        {
            Singleton<ApplicationContainer>.Instance.GlobalConst.CAMERA_ZOOM_SPEED = value; 
        }

        /// <summary>
        /// Установка границ для камеры при входе в метавселенную.
        /// </summary>
        /// <param name="isArea3">Значение.</param>
        private void SetBoarderCammera(bool isArea3)
        {
            if (isArea3)
            { 
                // Only Y is replaced and X and Z are kept. The real borders update on the next
                // RecalculateBorder, which runs in every frame that Update handles input.
                m_borderMin = new Vector3(m_borderMin.x, -7.2f, m_borderMin.z);
                m_borderMax = new Vector3(m_borderMax.x, 7.2f, m_borderMax.z);
            }
            else
            {
                m_borderMin = m_startMinBoarder;
                m_borderMax = m_startMaxBoarder;
            }
        }

        /// <summary>
        /// Установка скорости торможения камеры при помощи мини-игр :)
        /// </summary>
        /// <param name="value"></param>
        private void SetDeselerationRate(float value)
        {
            Singleton<ApplicationContainer>.Instance.GlobalConst.CAMERA_DESELERATION_RATE = value;
        }

        /// <summary>
        /// Проверка допустимости использования инпута камеры для туториалов. Если открыто 3+ меню и идёт туториал, то камеру нельзя крутить.
        /// </summary>
        private void CheckCameraInputAvailability()
        {
            bool isTutorialOpenPanel = Singleton<ApplicationContainer>.Instance.TutorialController.IsActive && Singleton<ApplicationContainer>.Instance.UIController.IsTutorialPanelActive;
            // The check is by name: only the location-scroll tutorial leaves the camera usable
            // while a tutorial panel or menu is open.
            bool isTutorialMatchesCamera = Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_LOCATIONSCROLL;

            // Any open window in the pool blocks camera input, unless the location-scroll tutorial
            // is the current one.
            bool isOpenMenuing = Singleton<ApplicationContainer>.Instance.UIController.PoolWindowNew.Count > 0;

            if (isTutorialOpenPanel || isOpenMenuing)
            {
                if (isTutorialMatchesCamera)
                {
                    m_isCameraInputAvailable = true;
                }
                else
                {
                    m_isCameraInputAvailable = false;
                }
                
            }
            else
            {
                m_isCameraInputAvailable = true;
            }

        }

        private void ForceChangeCameraInputState(bool isAvailable)
        {
            // This overrides the computed state until the next CheckCameraInputAvailability call
            // recalculates it.
            m_isCameraInputAvailable = isAvailable;
        }
    }
}
