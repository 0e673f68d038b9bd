using MSystem.Utility;
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityStandardAssets.CrossPlatformInput;
using UnityStandardAssets.ImageEffects;
using UniRx;

public class ThirdPersonCharacter : MonoBehaviour
{
    private const float k_Half = 0.5f;

    [Header("Turn Speed")]
    [SerializeField]
    private float m_MovingTurnSpeed = 360; //            turn speed (moving)

    [SerializeField]
    private float m_StationaryTurnSpeed = 180; //             turn speed (standing)

    [Header("Move Speed")]
    [SerializeField]
    private float m_RunCycleLegOffset = 0.2f;

    [SerializeField]
    private float m_MoveSpeedMultiplier = 1f; //              root motion speed multiplier

    [SerializeField]
    private float m_AnimSpeedMultiplier = 1f; //              animator speed   multiplier

    [Header("Gravity")]
    [SerializeField]
    private float AirGravityMult = 5f;  //                    gravity multiplier (in air)

    [SerializeField]
    private float m_GravityMultiplier = 1f;

    [SerializeField]
    private float m_JumpPower = 12f;

    [SerializeField]
    private float m_GroundCheckRadius = 1f;

    [SerializeField]
    private float m_WalkGroundCheckDistance = 1f;

    [SerializeField]
    private float m_AirGroundCheckDistance = 1f;

    public int MoveEndHash = Animator.StringToHash("EndMove");

    public int TakeHideActionHash = Animator.StringToHash("TakeHideAction");
    public int TakeOrHideHash = Animator.StringToHash("TakeOrHide");
    public int TakeSlotHash = Animator.StringToHash("TakeSlot");

    private float m_groundCheckDistance = 1f;

    private Transform m_Cam;

    #region Anima

    public Animator m_Animator
    {
        get
        {
            return isStrafing ? m_AnimatorFirst : m_AnimatorThird;
        }
    }

    public Animator m_AnimatorFirst;
    public Animator m_AnimatorThird;
    #endregion
    public GameObject modelFirst;
    public GameObject modelThird;
    public Transform CameraPaviotFirst;
    public Transform CameraPaviotThird;
    public Transform CapsuleCollider;
    public Transform BoxCollider;
    public GameObject SwimCollider;
    public ParticleSystem Bubbles;
    public ParticleSystem WaterSplash;
    public ParticleSystem WaterTrail;
    public EquipmentController EquipmentController;
    public EquipmentManager equipmentManager;

    private CapsuleCollider m_CapsuleCollider; //             reference to character capsule collider
    private Rigidbody m_Rigidbody;

    #region PUBLIC'S
    public bool inWater;
    public bool onWater;
    public bool isGrounded;
    public bool isMovig;
    public bool isStrafing;
    public bool isAttack;
    public bool jumping;
    public bool inButtle;

    public float _waterLine = float.MinValue;
    public bool isSwitchingWeapon;

    #endregion

    private Vector3 _groundNormal;
    private float _setTakeSlot;
    private float m_TurnAmount;
    private float m_ForwardAmount;

    private bool isGroundedPrev;
    private bool isMovigPrev;
    private float m_waterCheckDistance = 100f;
    private bool _weaponHided;
    private JoystickController _joystickController;
    private bool isFog;
    private float swimAngle = 0f;
    private bool _toWaterLineAnimation;
    private bool _weaponDisabled;

    private Color _defaultFogColor;
    private float _defaultFogDensity;
    private float _defaultFogStartDistance;
    private FogMode _defaultFogMode;
    private bool _waterEffect;
    private float toNextWaterCheck = 0f;
    private int _waterlayer;
    private int _animalLayer;

    private void Start()
    {
        m_Cam = Camera.main.transform;
        m_CapsuleCollider = GetComponent<CapsuleCollider>();
        m_Rigidbody = GetComponent<Rigidbody>();
        _waterlayer = LayerMask.GetMask("Water");
        _animalLayer = LayerMask.GetMask("NPC");
    }

    public void OnAnimatorMove()
    {
        //we implement this function to override the default root motion.
        //this allows us to modify the positional speed before it's applied.
        if (isGrounded && Time.deltaTime > 0f)
        {
            Vector3 v = (m_Animator.deltaPosition * m_MoveSpeedMultiplier) / Time.deltaTime;
            m_Rigidbody.ResetInertiaTensor();
            v.y = m_Rigidbody.velocity.y;
            m_Rigidbody.velocity = v;
        }
    }

    public void Update()
    {
        ApplyExtraTurnRotation();
    }

    public void Move(Vector2 InputAxis, bool isRun)
    {
        CheckWaterStatus();
        CheckGroundStatus();

        if (m_Cam.position.y < _waterLine + 0.1f)
        {
            AddUnderwaterEffect();
        }
        else
        {
            RemoveUnderwaterEffect();
        }

        if (inWater || onWater)
        {
            if (_joystickController == null)
            {
                _joystickController = SceneController.instance.panelController.GetComponent<JoystickController>();
            }

            _joystickController.SetBuildOff();
            MyPlayer.instance.UnEquipTorch();
            Swim();
        }
        else
        {
            m_GravityMultiplier = AirGravityMult;
            if (toNextWaterCheck < 0f)
            {
                RemoveAllWaterEffect();
            }
            else
            {
                isGrounded = true;
                if (_weaponDisabled)
                {
                    EquipmentController.ReEquipWeapons();
                    _weaponDisabled = false;
                }
            }

            m_Rigidbody.useGravity = true;
            m_Rigidbody.isKinematic = false;

            Vector3 move = GetDesiredMove(InputAxis);

            move = transform.InverseTransformDirection(move).normalized;

            move = Vector3.ProjectOnPlane(move, _groundNormal);
            move.Normalize();

            if (!isRun || inButtle)
            {
                move *= k_Half;
            }

            m_TurnAmount = GetTurnAmount(move);
            m_ForwardAmount = move.z;

            HandleMovement(jumping);
            UpdateAnimator(move.magnitude);

            jumping = false;

            if (isMovig != isMovigPrev)
            {
                m_Rigidbody.velocity = Vector3.zero;
            }
        }
    }

    public void MoveEnd()
    {
    }

    #region Swimming/Diving

    private void Swim()
    {
        m_Rigidbody.useGravity = false;
        m_GravityMultiplier = 0f;
        m_TurnAmount = 0f;
        SceneController.instance.panelInteraction.OnWaterEnter();

        // read inputs
        var v = CrossPlatformInputManager.GetAxis("Vertical");
        var h = CrossPlatformInputManager.GetAxis("Horizontal");
        var swimUpDown = CrossPlatformInputManager.GetAxis("SwimmingVirtualAxis");

        Vector3 move = Vector3.zero;

        if (Camera.main != null)
        {
            move = Camera.main.transform.forward * v + Camera.main.transform.right * h;
        }

        isMovig = move.sqrMagnitude > 0.1f;

        move += Vector3.up * swimUpDown;

        swimAngle = Mathf.Lerp(swimAngle, -swimUpDown * 40, Time.deltaTime * 5f);

        m_Rigidbody.velocity = Vector3.zero;

        if (onWater)
        {
            if (swimUpDown >= 0)
            {
                move = new Vector3(move.x, 0f, move.z);
                swimAngle = 0f;
            }
            else
            {
                toNextWaterCheck = 0.5f;
                transform.DOKill();
                _toWaterLineAnimation = false;
                transform.DOBlendableLocalMoveBy(-Vector3.up * 0.3f, 0.5f).Play();
                SceneController.instance.panelInteraction.UnderWaterSwimming();
                MyPlayer.instance.AddOxygen(MyPlayer.instance.stats.GetStatValue(StatEnum.MAX_OXYGEN));
                PlayerSound.instance.sndSwimDown.play();
                inWater = true;
                onWater = false;
                return;
            }

            if (MyGameManager.qualityLevel > 1)
            {
                Bubbles.gameObject.SetActive(false);
            }

            if (move.magnitude > 0.1f)
            {
                WaterSplash.gameObject.SetActive(true);
                WaterTrail.gameObject.SetActive(true);

                var emission = WaterTrail.emission;
                emission.rate = 15;
                if (!inButtle && !_weaponDisabled)
                {
                    EquipmentController.ClearWeapons();
                    _weaponDisabled = true;
                }
            }
            else
            {
                WaterSplash.gameObject.SetActive(false);

                var emission = WaterTrail.emission;
                emission.rate = 5;
                if (_weaponDisabled)
                {
                    EquipmentController.ReEquipWeapons();
                    _weaponDisabled = false;
                }
            }

            if (transform.position.y + 1.1f < _waterLine)
            {
                transform.position = new Vector3(transform.position.x, _waterLine - 1.1f, transform.position.z);
            }
        }
        else
        {
            if (MyGameManager.qualityLevel > 1)
            {
                Bubbles.gameObject.SetActive(true);
            }
            WaterSplash.gameObject.SetActive(false);
            var emission = WaterTrail.emission;
            emission.rate = 0;
            if (move.magnitude > 0.1f)
            {
                if (!inButtle && !_weaponDisabled)
                {
                    EquipmentController.ClearWeapons();
                    _weaponDisabled = true;
                }
            }
            else if (_weaponDisabled)
            {
                EquipmentController.ReEquipWeapons();
                _weaponDisabled = false;
            }
        }

        transform.position += move / 10f;
        UpdateSwimmingRotation(move);

        // send input and other state parameters to the animator
        m_ForwardAmount = move.magnitude;
        isGrounded = true;
        UpdateAnimator(0f);
        var isSwimming = m_ForwardAmount > 0.1f;

        if (onWater)
        {
            PlayerMoveSound.instance.SetInWaterSwim(false);
            PlayerMoveSound.instance.SetOnWaterSwim(isSwimming);
        }
        else
        {
            PlayerMoveSound.instance.SetOnWaterSwim(false);
            PlayerMoveSound.instance.SetInWaterSwim(isSwimming);
        }
    }

    public void AddUnderwaterEffect()
    {
        if (!isFog)
        {
            SceneController.instance.UnderwaterPanel.SetUnderwaterEffect(true);

            if (MyGameManager.qualityLevel > 1)
            {
                _defaultFogColor = RenderSettings.fogColor;
                _defaultFogDensity = RenderSettings.fogDensity;
                _defaultFogStartDistance = RenderSettings.fogStartDistance;
                _defaultFogMode = RenderSettings.fogMode;
                RenderSettings.fog = true;
                RenderSettings.fogColor = new Color(0.0f, 0.4f, 0.5f, 0.2f);
                RenderSettings.fogDensity = 0.005f;
                RenderSettings.fogStartDistance = 0.0f;
            }
            isFog = true;

            SceneIsland.instance.averageFPS.cameraClipLayer.UnderwaterClipLayer();
        }
    }

    public void RemoveUnderwaterEffect()
    {
        if (isFog)
        {
            isFog = false;

            if (m_Cam.GetComponent<GlobalFog>() != null)
            {
                m_Cam.GetComponent<GlobalFog>().enabled = false;

                SceneIsland.instance.averageFPS.cameraClipLayer.DefaultClipLayer();

                RenderSettings.fogColor = _defaultFogColor;
                RenderSettings.fogDensity = _defaultFogDensity;
                RenderSettings.fogStartDistance = _defaultFogStartDistance;
                RenderSettings.fogMode = _defaultFogMode;

                if (SceneController.instance != null)
                {
                    SceneController.instance.UnderwaterPanel.SetUnderwaterEffect(false);
                }
            }
        }
    }

    private void UpdateSwimmingRotation(Vector3 velocity)
    {
        Vector3 rot = transform.rotation.eulerAngles;
        if (rot.x > 180f)
        {
            rot.x = rot.x - 360f;
        }
        if (rot.y > 180f)
        {
            rot.y = rot.y - 360f;
        }
        if (rot.z > 180f)
        {
            rot.z = rot.z - 360f;
        }

        float goalAngle = 0;
        if (UserControlPerson.instance.isFirst)
        {
            Vector3 cameraEuler = SceneIsland.instance.cameraController.m_cam.rotation.eulerAngles;
            rot.y = cameraEuler.y;
        }
        else
        {
            if (isMovig)
            {
                float angle = MyUtils.AngleAroundAxis(transform.forward, velocity, Vector3.up);
                goalAngle = Mathf.Lerp(0, angle, Time.deltaTime);
                rot.y += goalAngle * 3f;
            }
        }

        rot.x = rot.x + Time.deltaTime * 50f * swimAngle;
        rot.x = Mathf.Clamp(rot.x, -Mathf.Abs(swimAngle), Mathf.Abs(swimAngle));

        transform.rotation = Quaternion.Euler(rot);
    }

    #endregion Swimming/Diving

    public void Jump()
    {
        if (isAttack || inButtle || isSwitchingWeapon || !isGrounded)
            return;

        jumping = true;
    }

    public void SetKinematic(bool value)
    {
        enabled = !value;
        if (m_Rigidbody)
            m_Rigidbody.isKinematic = value;
    }

    #region Logick

    private void CheckGroundStatus()
    {
        RaycastHit hitInfo;

#if UNITY_EDITOR
        // helper to visualise the ground check ray in the scene view
        Debug.DrawLine(transform.position + (Vector3.up), transform.position + (Vector3.up) + (Vector3.down * m_groundCheckDistance));
#endif

        Ray ray = new Ray(transform.position + Vector3.up, Vector3.down);
        var hitGround = Physics.SphereCast(ray, m_GroundCheckRadius, out hitInfo, m_groundCheckDistance, -1, QueryTriggerInteraction.Ignore);

        isGroundedPrev = isGrounded;
        if (hitGround)
        {
            if (hitInfo.transform.CompareTag("Map"))
            {

                if (SceneIsland.instance.tameManager.Pet != null)
                    if (!SceneIsland.instance.tameManager.petController.IsGround)
                    { SceneIsland.instance.tameManager.petController.Warp(); }
            }

            isGrounded = true;
            _groundNormal = hitInfo.normal;
            if (m_Animator != null)
            {
                m_Animator.applyRootMotion = true;
            }
            m_groundCheckDistance = m_WalkGroundCheckDistance;
        }
        else
        {
            isGrounded = false;
            _groundNormal = Vector3.up;
            if (m_Animator != null)
            {
                m_Animator.applyRootMotion = false;
            }

            m_groundCheckDistance = m_AirGroundCheckDistance;
        }

        if (!isGroundedPrev && isGrounded)
        {
            PlayerMoveSound.instance.PlayIsGrounded(true);
        }
    }

    private void CheckWaterStatus()
    {
        if (toNextWaterCheck < 0f)
        {
            RaycastHit hitInfo;
            Ray ray = new Ray(transform.position + Vector3.up * 1.2f, Vector3.up);
            var headUnderWater = Physics.Raycast(ray, out hitInfo, m_waterCheckDistance, _waterlayer);
            ray = new Ray(transform.position + Vector3.up, Vector3.up);
            var waterAbove = Physics.SphereCast(transform.position + Vector3.up * -0.1f, 1f, Vector3.up, out hitInfo, m_waterCheckDistance, _waterlayer);
            if (waterAbove)
            {
                _waterLine = hitInfo.transform.position.y;

                if (headUnderWater)
                {
                    #region In water

                    MyDebug.Log("in water");
                    CapsuleCollider.gameObject.SetActive(false);
                    BoxCollider.gameObject.SetActive(true);
                    SwimCollider.SetActive(true);
                    SceneController.instance.panelInteraction.UnderWaterSwimming();
                    SceneController.instance.UnderwaterPanel.Show();
                    inWater = true;
                    onWater = false;

                    #endregion In water
                }
                else
                {
                    if (inWater)
                    {
                        transform.DOMoveY(_waterLine - 1.1f, 1f).Play();
                        SceneController.instance.panelInteraction.OnWaterSwimming();
                        SceneController.instance.UnderwaterPanel.Hide();
                        MyPlayer.instance.AddOxygen(MyPlayer.instance.stats.GetStatValue(StatEnum.MAX_OXYGEN));
                        PlayerSound.instance.sndSwimDown.play();
                    }

                    CapsuleCollider.gameObject.SetActive(false);
                    BoxCollider.gameObject.SetActive(true);
                    SwimCollider.SetActive(true);
                    inWater = false;
                    onWater = true;
                }
            }
            else
            {
                if (onWater || inWater)
                {
                    if (!headUnderWater)
                    {
                        ray = new Ray(transform.position + Vector3.up * 1.1f, Vector3.up);
                        waterAbove = Physics.Raycast(ray, out hitInfo, m_waterCheckDistance, _waterlayer);
                        if (!waterAbove)
                        {
                            #region Ground

                            toNextWaterCheck = 0.5f;
                            onWater = false;
                            inWater = false;
                            _waterLine = float.MinValue;
                            SceneController.instance.panelInteraction.OnGroundEnter();
                            CapsuleCollider.gameObject.SetActive(true);
                            BoxCollider.gameObject.SetActive(false);
                            SwimCollider.SetActive(false);
                            var emission = WaterTrail.emission;
                            emission.rate = 0;
                            WaterSplash.gameObject.SetActive(false);

                            #endregion Ground
                        }
                    }
                }
            }
        }
        else
        {
            toNextWaterCheck -= Time.deltaTime;
        }
    }

    public bool CheckUnderwater()
    {
        int layer = LayerMask.GetMask("Water");

        RaycastHit hitInfo;
        Ray ray = new Ray(transform.position + Vector3.up * 1.1f, Vector3.up);
        var isWater = Physics.Raycast(ray, out hitInfo, m_waterCheckDistance, layer);
        Debug.DrawRay(transform.position + Vector3.up * 1.1f, Vector3.up * m_waterCheckDistance, Color.red);

        if (isWater)
        {
            inWater = true;
            return true;
        }
        else
        {
            MyPlayer.instance.AddOxygen(MyPlayer.instance.stats.GetStatValue(StatEnum.MAX_OXYGEN));
            inWater = false;
            return false;
        }
    }

    private void ApplyExtraTurnRotation()
    {
        // help the character turn faster (this is in addition to root rotation in the animation)
        float turnSpeed = Mathf.Lerp(m_StationaryTurnSpeed, m_MovingTurnSpeed, m_ForwardAmount);
        if (isStrafing)
        {
            Vector3 euler = new Vector3(0, m_Cam.transform.rotation.eulerAngles.y, 0);
            Quaternion rot = Quaternion.Euler(euler);
            m_Rigidbody.MoveRotation(rot);
        }
        else
        {
            transform.Rotate(0, m_TurnAmount * turnSpeed * Time.deltaTime, 0);
        }
    }

    public void ApplyFirstRotation(float rot)
    {
        transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, rot, transform.rotation.eulerAngles.z);
    }

    public void UpdateAnimator(float moveMagnitude)
    {
        // update the animator parameters
        if (m_Animator == null)
            return;

        m_Animator.SetFloat("Forward", m_ForwardAmount, 0.1f, Time.deltaTime);
        m_Animator.SetFloat("Turn", m_TurnAmount, 0.1f, Time.deltaTime);
        m_Animator.SetBool("OnGround", isGrounded);
        m_Animator.SetBool("OnWater", onWater);
        m_Animator.SetBool("InWater", inWater);

        if (!isGrounded)
        {
            m_Animator.SetFloat("Jump", m_Rigidbody.velocity.y, 0.125f, Time.deltaTime);
        }

        // calculate which leg is behind, so as to leave that leg trailing in the jump animation
        // (This code is reliant on the specific run cycle offset in our animations,
        // and assumes one leg passes the other at the normalized clip times of 0.0 and 0.5)
        float runCycle = Mathf.Repeat(m_Animator.GetCurrentAnimatorStateInfo(0).normalizedTime + m_RunCycleLegOffset, 1);
        float jumpLeg = (runCycle < k_Half ? 1 : -1) * m_ForwardAmount;
        if (isGrounded)
        {
            m_Animator.SetFloat("JumpLeg", jumpLeg);
        }

        isMovigPrev = isMovig;
        isMovig = moveMagnitude > 0;

        PlayerMoveSound.instance.SetIsMove(isMovig);

        if (!isAttack)
        {
            if (isMovig)
            {
                m_Animator.speed = m_AnimSpeedMultiplier;
            }
            else
            {
                m_Animator.speed = 1;
            }
        }
    }

    private void HandleMovement(bool jump)
    {
        if (isGrounded)
        {
            if (jump)
            {
                isGrounded = false;
                m_Animator.applyRootMotion = false;

                Vector3 direction = transform.forward * (m_ForwardAmount * 0.5f) + transform.up + transform.right * (m_TurnAmount * 0.5f);

                m_Rigidbody.velocity = direction * m_JumpPower;
                m_groundCheckDistance = m_AirGroundCheckDistance;

                if (isGroundedPrev)
                {
                    PlayerMoveSound.instance.PlayIsGrounded(false);
                }

                m_Rigidbody.useGravity = true;
            }
            else if (m_Rigidbody.velocity.magnitude > 1f)
            {
                m_Rigidbody.useGravity = true;
                RigidbodyAddGravity();
            }
        }
        else
        {
            RigidbodyAddGravity();
            m_groundCheckDistance = m_AirGroundCheckDistance;
        }
    }

    private Vector3 GetDesiredMove(Vector2 InputAxis)
    {
        if (isStrafing)
        {
            return transform.forward * InputAxis.y + transform.right * InputAxis.x;
        }
        else
        {
            return m_Cam.forward * InputAxis.y + m_Cam.right * InputAxis.x;
        }
    }

    private float GetTurnAmount(Vector3 desiredMove)
    {
        if (isStrafing)
            return desiredMove.x;

        return Mathf.Atan2(desiredMove.x, desiredMove.z);
    }

    private void RigidbodyAddGravity()
    {
        var extraGravityForce = (Physics.gravity * m_GravityMultiplier) - Physics.gravity;
        m_Rigidbody.AddForce(extraGravityForce);
    }

    public void SetStateSpeed(float value)
    {
        m_Animator.SetFloat("stateSpeed", value);
    }

    #endregion Logick

    #region Attack

    public void AttackButtonClick()
    {
        if (!isGrounded && !inWater && !onWater)
            return;

        if (inWater || onWater)
        {
            EquipmentController.ReEquipWeaponsNoAnimation();
            Observable.Timer(TimeSpan.FromSeconds(1.0)).Subscribe(_ => _weaponDisabled = false);
        }

        PlayerSound.PlayerAttack();

        m_Animator.SetBool("Attack", true);
        m_Animator.SetFloat("AttackType", UnityEngine.Random.Range(0, 3));
    }

    public void AttackDistanceButtonClick()
    {
        if (!isGrounded && !inWater && !onWater)
            return;
        m_Animator.SetBool("AttackDistance", true);
    }

    public void SetInAttackAnim(bool value, float delay = 0f)
    {
        inButtle = value;
        if (value)
        {
            CancelInvoke("SetInAttackAnimFalse");
            Invoke("SetInAttackAnimFalse", delay);
        }
    }

    private void SetInAttackAnimFalse()
    {
        SetInAttackAnim(false, 0f);
    }

    public void SetAttackAnimFalse()
    {
        m_Animator.SetBool("Attack", false);
    }

    public void SetAttackDistanceFalse()
    {
        m_Animator.SetBool("AttackDistance", false);
    }

    #endregion Attack

    public void SetCraft(bool value)
    {
        m_Animator.SetBool("Craft", value);
    }

    public void ActionButtonClick()
    {
        if (!isGrounded && !inWater && !onWater)
            return;
        m_Animator.SetBool("Action", true);
    }

    public void ActionButtonClickFalse()
    {
        m_Animator.SetBool("Action", false);
    }

    public void SetDeathAnim(float value)
    {
        m_Animator.SetFloat("Death", value);

        inWater = false;
        onWater = false;
        SceneController.instance.UnderwaterPanel.Hide();
    }

    public PlayerItemsTemplate GetItemTemplate()
    {
        PlayerItemsTemplate item = MyPlayer.instance.items.GetItemInSlot(EquipedSlot.RightArm);
        if (item == null)
        {
            return MyPlayer.instance.items.GetItemInSlot(EquipedSlot.BothArm);
        }
        else
        {
            return item;
        }
    }

    #region Weapon animation

    public void SwitchWeaponType()
    {
        float index = 0f;
        PlayerItemsTemplate items = MyPlayer.instance.items.GetItemInSlot(EquipedSlot.RightArm);
        if (items == null)
        {
            var itm = MyPlayer.instance.items.GetItemInSlot(EquipedSlot.BothArm);
            if (itm == null)
            {
                index = 0; //Hand
            }
            else if (itm.itemInfo.itemName.Contains("Lance"))
            {
                index = 5; //2 Hand lance
            }
            else if (itm.itemInfo.itemName.Contains("Bow"))
            {
                index = 1; //2 Hand bow
            }
        }
        else
        {
            if (items.itemInfo.itemName.Contains("Axe"))
            {
                index = 2; //Axe
            }
            else if (items.itemInfo.itemName.Contains("Pickaxe"))
            {
                index = 3; //Pickaxe
            }
            else if (items.itemInfo.itemName.Contains("Sword") || items.itemInfo.itemName.Contains("Club"))
            {
                index = 4; //Sword
            }
        }

        m_Animator.SetFloat("WeaponType", index);
    }

    public void SwitchMovementType()
    {
        float index;
        var right = MyPlayer.instance.items.GetItemInSlotEqiped(EquipedSlot.RightArm) ||
                    MyPlayer.instance.items.GetItemInSlotEqiped(EquipedSlot.BothArm);
        var left = MyPlayer.instance.items.GetItemInSlotEqiped(EquipedSlot.LeftArm);
        if (right && left)
        {
            index = 1.5f;
        }
        else if (right && !left)
        {
            index = 1f;
        }
        else if (!right && left)
        {
            index = 2f;
        }
        else
        {
            index = 0f;
        }

        m_Animator.SetFloat("MovementType", index);
    }

    /// <summary>
    ///Поднести
    /// </summary>
    /// <param name="item"></param>
    public void SetToTake(PlayerItemsTemplate item)
    {
        _setTakeSlot = GetTakeSlot(item);
        UserControlPerson.instance.m_Character.SwitchWeaponType();
        m_Animator.SetBool(TakeOrHideHash, true);
        m_Animator.SetBool(TakeHideActionHash, true);
    }

    public void QuickTake(PlayerItemsTemplate item)
    {
        _setTakeSlot = GetTakeSlot(item);
        UserControlPerson.instance.m_Character.SwitchWeaponType();
        equipmentManager.TakeWeaponEvent();
        equipmentManager.SwitchWeaponEnd();
    }

    /// <summary>
    /// Дернуть за шторку
    /// </summary>
    public void SwitchAnimTake()
    {
        m_Animator.SetFloat(TakeSlotHash, _setTakeSlot);
    }

    /// <summary>
    /// Убрать
    /// </summary>
    /// <param name="item"></param>
    public void Hide(PlayerItemsTemplate item)
    {
        float index = GetTakeSlot(item);
        m_Animator.SetBool(TakeOrHideHash, false);
        m_Animator.SetFloat(TakeSlotHash, index);
        m_Animator.SetBool(TakeHideActionHash, true);
    }

    public void QuickHide(PlayerItemsTemplate item)
    {
        float index = GetTakeSlot(item);
        equipmentManager.HideWeaponEvent();
        equipmentManager.SwitchWeaponEnd();
    }

    public void HideToEnd(PlayerItemsTemplate item)
    {
        float index = GetTakeSlot(item);
        m_Animator.SetFloat(TakeSlotHash, index);
    }

    /// <summary>
    /// Убрать
    /// </summary>
    public void HideToEnd()
    {
        m_Animator.SetFloat(TakeSlotHash, 0);
    }

    #endregion Weapon animation

    public void SetRiding(bool value)
    {
        m_Animator.SetBool("IsRiding", value);
    }

    public void SetAnimator(bool value)
    {
        if (isStrafing == value) return;
        isStrafing = value;
    }

    public static float GetTakeSlot(PlayerItemsTemplate item)
    {
        float index = 0f;
        if (item != null)
        {
            switch (item.itemInfo.slot)
            {
                case EquipedSlot.RightArm:
                    index = 1; //Right hand - Main weapon
                    break;

                case EquipedSlot.LeftArm:
                    index = 2; //Left hand - Aux weapon
                    break;

                case EquipedSlot.BothArm:
                    if (item.itemInfo.itemName.Contains("Lance"))
                    {
                        index = 3; //Both hands - Lance
                    }
                    else
                    if (item.itemInfo.itemName.Contains("Bow"))
                    {
                        index = 4; //Both hands - Bow
                    }
                    break;
            }
        }

        return index;
    }

    public static float GetTakeStatus(PlayerItemsTemplate item)
    {
        if (item == null)
        {
            return 0f;
        }
        else
        {
            return item.isEquipped ? 1 : 2;
        }
    }

    public void RemoveAllWaterEffect()
    {
        if (Bubbles == null)
            return;
        Bubbles.gameObject.SetActive(false);
        WaterSplash.gameObject.SetActive(false);

        WaterTrail.gameObject.SetActive(false);

        CapsuleCollider.gameObject.SetActive(true);
        BoxCollider.gameObject.SetActive(false);
        SwimCollider.SetActive(false);

        inWater = false;
        onWater = false;
    }

    #region Not Using

    public void OnWaterEnter()
    {
        if (inWater)
            return;

        inWater = true;
        Debug.Log("InWater = " + inWater);
    }

    public void OnWaterExit()
    {
        inWater = false;
        Debug.Log("InWater = " + inWater);
    }

    #endregion Not Using
}
