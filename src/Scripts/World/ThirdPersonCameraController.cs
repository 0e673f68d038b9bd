/*
 * Each LateUpdate, places the camera at a pivot's position plus the offset rotated by the stored
 * pitch and yaw, with the camera facing along that rotation. The pivot is an explicitly set
 * rotation space, else the scene's third-person camera pivot, else the player transform. Finger
 * drags change yaw and pitch unless an event has disabled rotation or the start orbit is running.
 * The start orbit sweeps yaw through a full turn ending at the pivot's heading, then calls back.
 * The offset can be swapped and reset to the settings value.
 */
using System;
using System.Collections;
using UnityEngine;

// Камера игрока: вращается вокруг опоры (от третьего лица - за спиной, от первого - голова), смещение при езде,
// облёт игрока при начале новой игры
public class ThirdPersonCameraController : MonoBehaviour
{
    [Serializable]
    public class CameraSettings
    {
        /// <summary>
        /// By default the camera sits 0.5 up and 4 behind the pivot, in the camera's rotated frame.
        /// </summary>
        public Vector3 offset = new Vector3(0f, 0.5f, -4f);
        // градусов на единицу сдвига пальца
        public float rotateSpeed = 0.3f;
        public float minPitch = -40f;
        public float maxPitch = 70f;
        public float startRotationTime = 4f;
        [NonSerialized]
        public ThirdPersonCameraController owner;

        public void StartRotation(Action onComplete)
        {
            owner.StartCoroutine(owner.StartRotationRoutine(onComplete));
        }
    }

    public CameraSettings settings = new CameraSettings();
    public Transform m_cam;
    public bool nowRotate;
    private Transform rotationSpace;
    private Vector3 offset;
    private float yaw;
    private float pitch;
    /// <summary>
    /// Yaw is taken from the pivot's heading only once, on the first frame that has a pivot.
    /// </summary>
    private bool yawSet;
    private bool canRotate = true;
    private bool inStartRotation;
    /// <summary>
    /// Frame of the last drag; it keeps nowRotate true for one frame after that drag.
    /// </summary>
    private int rotatedFrame;

    private void Awake()
    {
        settings.owner = this;
        offset = settings.offset;
        Events.instance.AddListener<EventPlayerRotate>(PlayerRotateListener);
    }

    private void OnDestroy()
    {
        Events.instance.RemoveListener<EventPlayerRotate>(PlayerRotateListener);
    }

    private void Start()
    {
        // Falls back to the main camera when m_cam is unset or has no Camera component.
        if (Camera.main != null && (m_cam == null || m_cam.GetComponent<Camera>() == null))
        {
            m_cam = Camera.main.transform;
        }
    }

    private void PlayerRotateListener(EventPlayerRotate arg)
    {
        canRotate = arg.value;
    }

    // Сдвиг пальца по экрану (обработчик области вращения камеры)
    public void Rotate(float deltaX, float deltaY)
    {
        if (!canRotate || inStartRotation)
        {
            return;
        }
        yaw += deltaX * settings.rotateSpeed;
        // Pitch is clamped but yaw is not. Example: pitch 60 and a drag of deltaY -50 gives 60 +
        // 15 = 75, which clamps to 70.
        pitch = Mathf.Clamp(pitch - deltaY * settings.rotateSpeed, settings.minPitch, settings.maxPitch);
        nowRotate = true;
        rotatedFrame = Time.frameCount;
    }

    public void SetRotationSpace(Transform space)
    {
        rotationSpace = space;
    }

    public void ResetRotationSpace()
    {
        rotationSpace = null;
    }

    public void SetCameraOffset(Vector3 value)
    {
        offset = value;
    }

    public void ResetCameraOffset()
    {
        offset = settings.offset;
    }

    private Transform RotationSpace
    {
        get
        {
            if (rotationSpace != null)
            {
                return rotationSpace;
            }
            if (SceneIsland.instance == null)
            {
                return null;
            }
            if (SceneIsland.instance.thirdPersonCharacter != null && SceneIsland.instance.thirdPersonCharacter.CameraPaviotThird != null)
            {
                return SceneIsland.instance.thirdPersonCharacter.CameraPaviotThird;
            }
            return SceneIsland.instance.player;
        }
    }

    private void LateUpdate()
    {
        // nowRotate turns false on the second frame after the last drag.
        if (nowRotate && Time.frameCount > rotatedFrame + 1)
        {
            nowRotate = false;
        }
        Transform space = RotationSpace;
        if (space == null || m_cam == null)
        {
            return;
        }
        if (!yawSet)
        {
            yawSet = true;
            yaw = space.eulerAngles.y;
        }
        Quaternion rotation = Quaternion.Euler(pitch, yaw, 0f);
        m_cam.rotation = rotation;
        // Example: with pitch 0 and the default offset, the camera is 4 units behind and 0.5 above
        // the pivot along its yaw.
        m_cam.position = space.position + rotation * offset;
    }

    // облёт вокруг игрока, затем onComplete
    private IEnumerator StartRotationRoutine(Action onComplete)
    {
        inStartRotation = true;
        Transform space = RotationSpace;
        float endYaw = space != null ? space.eulerAngles.y : yaw;
        // Forcing yawSet stops LateUpdate from replacing the orbit's yaw with the pivot heading.
        yawSet = true;
        float time = 0f;
        while (time < settings.startRotationTime)
        {
            // Yaw runs from endYaw − 360 up to endYaw. With a 4 s orbit, at 1 s the yaw is endYaw
            // − 270.
            yaw = endYaw - 360f * (1f - time / settings.startRotationTime);
            time += Time.deltaTime;
            yield return null;
        }
        yaw = endYaw;
        inStartRotation = false;
        if (onComplete != null)
        {
            onComplete();
        }
    }
}
