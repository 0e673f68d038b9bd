/*
 * Turns player input into character movement and mode changes. Each physics step passes the
 * movement axes, clamped to unit length, to ThirdPersonCharacter unless the player is riding.
 * Falling below the ground plane sends the player to bed. Update handles the jump and run keys and
 * advances two tutorial steps once each. SetRide parents the player to a pet and forces
 * third-person view, and SetUnRide reverses this. Init must run first to link the camera
 * controller and ground level.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class UserControlPerson : MonoBehaviour
{
  private static UserControlPerson _instance;
  /// <summary>
  /// Searches the scene while nothing is cached, so it returns null if no such component exists.
  /// </summary>
  public static UserControlPerson instance {
    get {
      if (_instance == null)
        _instance = FindObjectOfType<UserControlPerson>();

      return _instance;
    }
  }
  
  public ParticleSystem MountUpParticles;
  public ThirdPersonCharacter m_Character; // A reference to the ThirdPersonCharacter on the object
  private ThirdPersonCameraController m_CameraController;
  public PlayerAutoTarget playerAutoTarget;
  public PlayerMoveSound snd;

  public bool isFirst = false;
  private bool isFirstPet = false;
  
  public bool isRunning = false;
  public bool isMovig { get { return m_Character.isMovig; } }


  #region positions and rotations
  
  public bool isRotate { get { return m_CameraController.nowRotate; } }
  
  public Vector3 position {
    get { return transform.position; }
    set { transform.position = value; }
  }

  public Quaternion rotation {
    get { return transform.rotation; }
    set { transform.rotation = value; }
  }

  #endregion

  public void Init(SceneIsland s)
  {
    // Being more than 100 units below the ground plane triggers the move-to-bed action in
    // FixedUpdate.
    minGroundY = s.groundPlane.position.y - 100;

    m_CameraController = s.cameraController;
    
    s.player = transform;
    s.thirdPersonCharacter = this.m_Character;
    s.playerAutoTarget = playerAutoTarget;
  }
  
  private void Update()
  {
    if (Input.GetButtonDown("Jump"))
    {
      JumpClick();
    }

    if (Input.GetKeyDown(KeyCode.LeftShift))
    {
      RunClick();
    }

    // StepOne and StepTwo make each tutorial step advance only once; ResetSteps clears them.
    if (!StepOne && MyPlayer.instance.tutorial.TutorialStep == Survival.Interface.Game.Tutorial.TutorialSteps.CameraMovement && isRotate)
    {
      StepOne = true;
      SceneTutorial.instance.tutorialController.NextStep();
    }

    if (!StepTwo && MyPlayer.instance.tutorial.TutorialStep == Survival.Interface.Game.Tutorial.TutorialSteps.PlayerMovement && isMovig)
    {
      StepTwo = true;
      SceneTutorial.instance.tutorialController.NextStep();
    }
  }
  
  // Fixed update is called in sync with physics
  protected virtual void FixedUpdate()
  {
    if(transform.position.y < minGroundY)
    {
      SceneIsland.instance.saveManager.BtnMoveToBedClick();
    }

    if (MyPlayer.instance.pet.isRiding)
      return;

    // read inputs
    float h = CrossPlatformInputManager.GetAxis("Horizontal");
    float v = CrossPlatformInputManager.GetAxis("Vertical");
    Vector2 direction = new Vector2(h, v);
    // Only vectors longer than 1 are normalized, so diagonal input such as (1,1) becomes about
    // (0.71,0.71), while partial stick input keeps its magnitude.
    if (direction.sqrMagnitude > 1)
    {
      direction.Normalize();
    }

    // pass all parameters to the character control script
    m_Character.Move(direction, isRunning);
    
    if(direction.x != 0 || direction.y != 0)
      { MyAnalytics.PlayerMove(transform.position); }
  }
  
  #region STEPS

  private bool StepOne = false;
  private bool StepTwo = false;
  public void ResetSteps()
  {
    StepOne = false;
    StepTwo = false;
  }

  #endregion

  public void RunClick()
  {
    // Running cannot be toggled either on or off while food is zero or less.
    if (MyPlayer.instance.stats.GetStatValue(StatEnum.FOOD) <= 0)
    { return; }
    
    this.isRunning = ! this.isRunning;

    PlayerMoveSound.instance.SetIsWalk(!isRunning);
    WorldEvents.UpdateSpeedBtn();
  }

  public void JumpClick()
  {
    this.m_Character.Jump();
  }

  /// <summary>
  /// Set FIRST of THIRN person view.
  /// </summary>
  public void SetCamera(bool value)
  {
    // Returning early when nothing changes avoids resetting the camera offset and rotation space.
    if (this.isFirst == value)
    {
      return;
    }

    isFirst = value;

    if (isFirst)
    {
      m_CameraController.SetRotationSpace(m_Character.CameraPaviotFirst);
      m_CameraController.SetCameraOffset(Vector3.zero);
    }
    else
    {
      m_CameraController.SetRotationSpace(m_Character.CameraPaviotThird);
      m_CameraController.ResetCameraOffset();
    }
  }
  
  private float minGroundY = -100;
  
  public void SetRide(GameObject pet)
  {
    if (!SceneIsland.instance.CurrentScene.usePet)
    { return; }
    
    if (!MyPlayer.instance.pet.isRiding)
    { PlayerSound.SetRide(true); }

    // First-person view is dropped while riding and remembered in isFirstPet so SetUnRide can
    // restore it.
    if (isFirst)
    {
      isFirstPet = true;
      SetCamera(false);
    }
    this.m_Character.SetKinematic(true);
    this.m_Character.RemoveAllWaterEffect();
    PlayerMoveSound.instance.SetIsMove(false);
    
    MyPlayer.instance.pet.isRiding = true;
    this.m_Character.SetRiding(true);
    
    PetController pc = pet.GetComponent<PetController>();
    
    // The player becomes a child of the pet's ride point with zero local offset and rotation, so
    // it moves with the pet.
    this.transform.parent = pc.componentManager.ridePositions;
    this.transform.localPosition = new Vector3(0, 0, 0);
    this.transform.localRotation = Quaternion.Euler(0, 0, 0);

    MountUpParticles.Play();

    // While strafing the current camera offset is kept; otherwise the pet's offset is used.
    if (!m_Character.isStrafing)
    {
      m_CameraController.SetCameraOffset(pc.componentManager.CameraOffset);
    }

    m_Character.inWater = false;
    m_Character.onWater = false;
    m_Character.UpdateAnimator(0);

    pc.UpdateRiding();
  }
  
  public void SetUnRide(GameObject pet)
  {
    if (MyPlayer.instance.pet.isRiding)
    { PlayerSound.SetRide(false); }
    
    MyPlayer.instance.pet.isRiding = false;
    this.m_Character.SetRiding(false);

    ClearParent();

    if (!m_Character.isStrafing)
    {
      m_CameraController.ResetCameraOffset();
      m_CameraController.ResetRotationSpace();
    }

    this.m_Character.SetKinematic(false);

    if (pet != null)
    {
      PetController pc = pet.GetComponent<PetController>();
      
      // A pterodactyl pet counts as grounded only if a downward ray from one unit above it hits
      // nothing or something tagged Map. Otherwise it stays airborne and its riding state and
      // rotation are not updated.
      if (pc.name.Contains("Pterodactyl"))
      {
        RaycastHit hit;
        Ray ra = new Ray(pet.transform.position + Vector3.up, Vector3.down);
        Physics.Raycast(ra, out hit, float.PositiveInfinity, -1, QueryTriggerInteraction.Ignore);
        if (hit.transform != null && hit.transform.tag != "Map")
        {
          pc.IsGround = false;
        }
        else
        {
          pc.IsGround = true;
          pc.UpdateRiding();
          pc.ResetRotationX();
        }
      }
      else
      {
        pc.UpdateRiding();
        pc.ResetRotationX();
      }
    }
    
    
    
    MountUpParticles.Play();
    
    
    if (isFirstPet)
    {
      isFirstPet = false;
      SetCamera(true);
    }
  }

  public void SetPosition(Vector3 pos, Quaternion rotat)
  {
    position = pos;
    rotation = rotat;
  }
  
  /// <summary>
  /// Detaching keeps the world position. Then scale is reset and rotation is flattened to yaw only,
  /// so the player stands upright after leaving the pet.
  /// </summary>
  private void ClearParent()
  {
    transform.SetParent(null, true);
    transform.localScale = Vector3.one;

    Vector3 rot = transform.rotation.eulerAngles;

    rot.x = 0;
    rot.z = 0;

    transform.rotation = Quaternion.Euler(rot);
  }
}
