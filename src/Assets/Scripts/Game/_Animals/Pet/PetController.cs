/*
 * Drives a tamed pet each physics step, acting on its own while the player walks and taking
 * steering input while the player rides. When not ridden, FixedUpdate checks the pet's distance to
 * the player, then either warps it back, removes it, or picks a follow or fight behaviour from the
 * pet type and the shared inBattle flag. When ridden, Movement reads the water state from
 * CheckWaterStatus and sends input through Swim or UpdateVelocity, then UpdateSpeed and a rotation
 * method move and turn the CharacterController. The water flags inWater and onWater are shared by
 * all of these and can be changed by raycasts, dive input and the riding toggle.
 */
using System.Collections.Generic;
using DG.Tweening;
using MSystem.Utility;
using Survival.Building;
using UnityEngine;
using UnityEngine.AI;
using UnityStandardAssets.CrossPlatformInput;

public class PetController : AnimalController
{
    //------------------------------------------------------------
    // CONST
    //------------------------------------------------------------

    const float MAX_DIST = 4000;
    /// <summary>
    /// Applied only to the ground and water speed in UpdateSpeed; fly speed comes straight from the
    /// template.
    /// </summary>
    const float SPEED_RIDE_MUL = 2f; //in ride
    const float WALK_TARGET_MUL = 1f; //nav target multiplicator
    /// <summary>
    /// Largest pitch in degrees while flying; flyAngle eases toward minus this value times the
    /// vertical input.
    /// </summary>
    public float FLY_ANGLE_MAX = 40;
    public float SPEED_FLY = 2;
    public float FLY_ANGLE_SPEED = 3;
    //------------------------------------------------------------
    // VARIABLES
    //------------------------------------------------------------

    [HideInInspector]
    public Transform player;
    /// <summary>
    /// Set while an action plays; Movement does nothing while it is true, and FixedUpdate clears it
    /// once actionTime drops below zero.
    /// </summary>
    public bool isBusy = false;
    /// <summary>
    /// Set by the attack events and cleared only when the tracked object despawns; Guard and Shy
    /// use it to pick their branch.
    /// </summary>
    public bool inBattle = false;
    public bool isMovig;
    /// <summary>
    /// Last frame's isMovig, so animation and sound are switched only when movement starts or
    /// stops.
    /// </summary>
    private bool prevIsMovig;
    //------------------------------------------------------------
    //Fly and Swim
    public bool isFly = false;
    /// <summary>
    /// inWater means fully submerged and onWater means floating at the surface; the code keeps at
    /// most one of them true.
    /// </summary>
    public bool inWater = false;
    public bool onWater = false;
    private float flyAngle = 0;
    private UniqueObject _uniqueObject;
    public CharacterController cc;
    Rigidbody _rigidbody;
    Vector3 vel;
    private bool _warpped;

    private float swimAngle = 0;
    /// <summary>
    /// Fixed buffer for the capsule overlap query; if more than 256 colliders overlap, the extra
    /// ones are not returned.
    /// </summary>
    private Collider[] overlappingColliders = new Collider[256];
    private int overlappingCollidersCount;
    private List<Collider> ignoredColliders = new List<Collider>(256);
    /// <summary>
    /// Height of the last water surface hit, or float.MinValue when there is no water, so the
    /// camera is never below it and the underwater effect stays off.
    /// </summary>
    private float _waterLine = float.MinValue;
    /// <summary>
    /// Countdown that pauses water state updates; Swim sets it to half a second while the dive
    /// tween moves the pet down.
    /// </summary>
    private float toNextWaterCheck = 0f;
    /// <summary>
    /// Maximum length of the upward water raycasts.
    /// </summary>
    private float m_waterCheckDistance = 100;

    //------------------------------------------------------------
    // FUNC
    //------------------------------------------------------------

    public void UpdateColor()
    {
      _warpped = false;
    }

    public override void SetTemplate(NPCTemplate template)
    {
        base.SetTemplate(template);
	    // The auto-targeting radius is twice the template's danger distance.
	    componentManager.autoTarget.SetRadius(template.properties.danger_distance*2);
        // Any water-capable pet gets a smaller CharacterController radius.
        if (template.tame.canUnderwater || template.tame.canSwim || template.tame.canBottom)
        {
            componentManager.DecreaseCharacterControllerRadius(4);
        }
	    // Clears the water height left over from a previous template so a reused pet starts with
	    // no water.
	    _waterLine = float.MinValue;
    }

    public override void OnEnable()
    {
        base.OnEnable();
        // Each listener added here is removed in OnDisable, so a pet taken out of play no longer
        // reacts to battle events.
        Events.instance.AddListener<EventAttackUniqueObject>(AttackUniqueObjectListener);
        Events.instance.AddListener<EventPlayerAttacked>(PlayerAttackedListener);
        Events.instance.AddListener<EventAnimalDespawn>(ActionAnimalDespawnListener);

        cc = GetComponent<CharacterController>();
        _rigidbody = GetComponent<Rigidbody>();
        // Checks the water right away so the flags are correct before the first ride update.
        CheckWaterStatus();
		player = SceneIsland.instance.player;
    }

    //------------------------------------------------------------

    public override void OnDisable()
    {
        base.OnDisable();
		Events.instance.RemoveListener<EventAttackUniqueObject>(AttackUniqueObjectListener);
        Events.instance.RemoveListener<EventPlayerAttacked>(PlayerAttackedListener);
        Events.instance.RemoveListener<EventAnimalDespawn>(ActionAnimalDespawnListener);
	}

    //------------------------------------------------------------

    void FixedUpdate()
    {
		// A dead pet neither counts down its action time nor moves.
		if (state == AnimalState.DIE)
			return;

        if (actionTime < 0)
        {
            isBusy = false;
        }
        else
        {
            actionTime -= Time.deltaTime;
        }

        // When not ridden the pet acts by itself; when ridden all motion comes from player input
        // through Movement.
        if (MyPlayer.instance.pet.isRiding == false && player != null)
        {
            float dist = MyUtils.getDistanceXZ(transform, player.transform);
            // Far from the player, a pet whose medium differs from the player's is removed, and
            // any other pet is warped back.
            if (dist >= MAX_DIST)
            {
                // Water pets can only follow a player who is in or on water, so they are removed
                // when the player is on land.
                if (template.tame.canUnderwater || template.tame.canSwim)
                {
                    if (UserControlPerson.instance.m_Character.inWater == false && UserControlPerson.instance.m_Character.onWater == false)
                    {
                        MyPlayer.instance.pet.PetRemove();
                        return;
                    }
                }
                else if(UserControlPerson.instance.m_Character.inWater == true || UserControlPerson.instance.m_Character.onWater == true)
                {
                    if (!template.tame.canBottom)
                    {
                        MyPlayer.instance.pet.PetRemove();
                        return;
                    }

                }
                Warp();
            }
            else
            {
                // Outside the ride the pet always uses its alert walk animation.
                animator.inDanger = true;
                if (template.tame.can_attack == false)
                {
                    // A pet that cannot attack always runs the Shy behaviour, whatever pet type
                    // the player chose.
                    Shy();
                }
                else
                {
                    switch (MyPlayer.instance.pet.type)
                    {
                        case PlayerPetType.AGGRESSIVE:
                            Aggressive();
                            break;
                        case PlayerPetType.INDIFFERENT:
                            Indifferent();
                            break;
                        case PlayerPetType.GUARD:
                            Guard();
                            break;
                    }
                }
            }
        }
        else
        {
            Movement();
        }
    }

    /// <summary>
    /// Places the pet near the player, then snaps it onto the NavMesh if one is found.
    /// </summary>
    public void Warp()
    {
        Debug.Log("WARP");
        IsGround = true;

        // right plus forward, normalized, is a diagonal; subtracting it times STOPPING_DISTANCE
        // puts the pet behind and to the left of the player.
        var dir = (player.transform.right + player.transform.forward).normalized;
        var warpPos = player.transform.position - dir * STOPPING_DISTANCE;
        // Warps to the raw point first, so the pet still moves if no NavMesh point is found within
        // spawn_radius.
        navAget.Warp(warpPos);
        NavMeshHit hit;
        if (template != null)
        {
            // Area mask -1 takes any NavMesh area within the template's spawn radius.
            if (NavMesh.SamplePosition(warpPos, out hit, template.properties.spawn_radius, -1))
            {
                if (hit.hit)
                {
                    navAget.Warp(hit.position);

                }
            }
        }
    }

    private void Indifferent()
    {
        TargetObject = player;
        WalkToTarget(WALK_TARGET_MUL);
    }

    /// <summary>
    /// Goes for the auto-target's current target and falls back to following the player when there
    /// is none.
    /// </summary>
    private void Aggressive()
    {
        if (componentManager.autoTarget != null)
        {
            TargetObject = componentManager.autoTarget.GetTaret();
        }
        if (TargetObject == null)
        {
            TargetObject = player;
            WalkToTarget(WALK_TARGET_MUL);
        }
        else
        {
            // dist is a squared length and is compared with the squared stopping distance, which
            // avoids a square root.
            dist = (TargetObject.position - transform.position).sqrMagnitude;
            float dist_enter_attack = stoppingDistanceSqr;
            if (template.tame.canUnderwater)
            {
                // Doubling the squared threshold widens the attack range by about 1.41, so a
                // stopping distance of 3 lets an underwater pet attack from about 4.24.
                dist_enter_attack *= 2;
            }
            if (dist <= dist_enter_attack) // in attack range
            {
                AttackTarget();
            }
            else if (state == AnimalState.WALKING && !navAget.hasPath)
            {
                SetIdle();
            }
            else
            {
                WalkToTarget(WALK_TARGET_MUL);
            }
        }
    }

    /// <summary>
    /// Fights only after a battle event has set inBattle; otherwise it just follows the player.
    /// </summary>
    private void Guard()
    {
        if (inBattle)
        {
            Aggressive();
        }
        else
        {
            Indifferent();
        }
    }

    /// <summary>
    /// In battle it walks away from the player's position instead of attacking.
    /// </summary>
    private void Shy()
    {
        TargetObject = player;
        if (inBattle)
        {
            WalkFromTarget(TargetObject.position);
        }
        else
        {
            Indifferent();
        }
    }

    public override bool SetAttack()
    {
        if (!base.SetAttack())
            return false;

        return true;
    }
    public override void OnAttack()
    {
        base.OnAttack();
        // The range is checked again when the hit lands, because the target may have moved since
        // the attack started.
        if (!CheckCanAttack())
            return;
        
        if (TargetObject != null)
        {
            dist = (TargetObject.position - transform.position).sqrMagnitude;
            if (dist <= stoppingDistanceSqr)
            {
                MusicController.instance.SetMusicTypeBATTLE();
                // Damage is the template's attack times ATTACK_SPEED and is sent through the
                // player's attack call with the template name.
                MyPlayer.instance.Attack(TargetObject, template.stats.attack * ATTACK_SPEED, string.Empty, template.name);
            }
        }

    }
    public override void OnAttackStart()
    {
        base.OnAttackStart();
        // While ridden, the ride panel gets actionTime so it can show the attack timing.
        if (MyPlayer.instance.pet.isRiding)
        {
            SceneController.instance.panelInteractionRide.ActionAttackStart(actionTime);
        }
    }

    void AttackUniqueObjectListener(EventAttackUniqueObject arg)
    {
        inBattle = true;
        // Keeps the object the fight is about, so its despawn can end the battle.
        _uniqueObject = arg.u_obj;
    }

    void PlayerAttackedListener(EventPlayerAttacked arg)
    {
        inBattle = true;
        _uniqueObject = arg.u_obj;
    }

    /// <summary>
    /// Ends the battle only when the despawned object is the one saved by the attack listeners.
    /// </summary>
    void ActionAnimalDespawnListener(EventAnimalDespawn arg)
    {
        if (_uniqueObject != null)
        {
          if (_uniqueObject.uniqueId == arg.objectUniqueId)
          {
            _uniqueObject = null;
            inBattle = false;
          }
        }
    }


    //------------------------------------------------------------

    public void UpdateRiding()
    {
		// Riding enables the CharacterController and disables the NavMeshAgent, so only one of
		// them moves the pet at a time.
		cc.enabled = MyPlayer.instance.pet.isRiding;
		navAget.enabled = !MyPlayer.instance.pet.isRiding;
        // A swimming pet is put straight into the surface state when mounted.
        if (template.tame.canSwim)
        {
            onWater = true;
        }
	}

    //------------------------------------------------------------

    private void Movement()
    {
        // Both movement flags are reset while busy, so when the action ends, moving again counts
        // as a fresh start and restarts the walk animation.
        if (isBusy)
        {
            isMovig = false;
            prevIsMovig = false;
            return;
        }

		//Water
		CheckWaterStatus();
        // With _waterLine at float.MinValue (no water) this is never true, so the effect is
        // removed.
        if (Camera.main.transform.position.y < _waterLine)
        {
            UserControlPerson.instance.m_Character.AddUnderwaterEffect();
        }
        else
        {
            UserControlPerson.instance.m_Character.RemoveUnderwaterEffect();
        }

        var petLayer = LayerMask.NameToLayer("NPC");
        // Water-capable pets that cannot walk the bottom swim, while bottom walkers and land pets
        // use the ground movement.
        if ((inWater || onWater) && template.tame.canBottom == false)
        {
	        Swim();
	        // Moves the auto-target object to layer 0 and turns off NPC-to-NPC collisions while
	        // swimming; the else branch turns both back.
	        componentManager.autoTarget.gameObject.layer = 0;
            Physics.IgnoreLayerCollision(petLayer, petLayer, true);
            MyPlayer.instance.UnEquipTorch();
        }
        else
        {
            Physics.IgnoreLayerCollision(petLayer, petLayer, false);
            componentManager.autoTarget.gameObject.layer = petLayer;
            UpdateVelocity();

            if (template.tame.canBottom)
            {
              MyPlayer.instance.UnEquipTorch();
            }
        }
        //------------------------------------------------------------
        if (UserControlPerson.instance.m_Character.CheckUnderwater())
        {
            SceneController.instance.UnderwaterPanel.Show();
        }
        else
        {
            SceneController.instance.UnderwaterPanel.Hide();
        }

        // Animation and run sound change only on the frame that movement starts or stops.
        if (isMovig != prevIsMovig)
        {
            if (isMovig)
            {
                // The alert walk is used on land and the calm one in water.
                if (!inWater && !onWater)
                {
                    animator.inDanger = true;
                }
                else
                {
                    animator.inDanger = false;
                }
                animator.SetWalk();
                componentManager.snd.SetRun(true);
            }
            else if (animator.animState != AnimalAnimator.AnimState.IDLE)
            {
                animator.SetIdle();
            }
        }
        if (isMovig)
        {
            if (!inWater && !onWater)
            {
                animator.inDanger = true;
            }
            else
            {
                animator.inDanger = false;
            }
            // While moving, leaving or entering the water flips inDanger, so the walk animation is
            // restarted with the new style.
            if (animator.inDanger != animator.prevInDanger)
            {
                animator.SetWalk();
                componentManager.snd.SetRun(true);
            }
            animator.prevInDanger = animator.inDanger;
        }
        prevIsMovig = isMovig;
        componentManager.snd.SetMove(isMovig); //walking run sounds
        animator.UpdateAnimator();
    }

    /// <summary>
    /// Turns camera-relative input into a movement direction, adding a vertical axis for pets that
    /// can fly.
    /// </summary>
    private void UpdateVelocity()
    {
        float v = CrossPlatformInputManager.GetAxis("Vertical");
        float h = CrossPlatformInputManager.GetAxis("Horizontal");
        var vel = Camera.main.transform.forward * v + Camera.main.transform.right * h;
        // Squared length over 0.1 means the input must be longer than about 0.32 to count as
        // moving.
        isMovig = vel.sqrMagnitude > 0.1f;
        if (template != null && template.tame.can_fly)
        {
            float flying = CrossPlatformInputManager.GetAxis("FlyingVirtualAxis");
            vel += Vector3.up * flying;
            // isFly follows the ground contact and the animator gets that value; pushing up while
            // grounded then forces isFly so UpdateSpeed uses fly speed to take off.
            isFly = !cc.isGrounded;
            animator.SetFly(isFly);
            if (!isFly && flying > 0)
            {
                isFly = true;
            }
            // Full up input eases flyAngle toward -FLY_ANGLE_MAX, which pitches the nose up in
            // UpdateRotation.
            flyAngle = Mathf.Lerp(flyAngle, -flying * FLY_ANGLE_MAX, Time.deltaTime * FLY_ANGLE_SPEED);
        }
        componentManager.snd.SetFly(isFly);
        // The direction is normalized before speed is applied, so diagonal input is no faster than
        // straight input.
        vel.Normalize();
        UpdateSpeed(vel);
        UpdateRotation(vel);
    }

    /// <summary>
    /// Moves the pet in water with gravity off, keeping it flat at the surface unless the player
    /// dives.
    /// </summary>
    private void Swim()
    {
        GetComponent<Rigidbody>().useGravity = false;
        SceneController.instance.panelInteractionRide.OnWaterEnter();
        float v = CrossPlatformInputManager.GetAxis("Vertical");
        float h = CrossPlatformInputManager.GetAxis("Horizontal");
        var vel = Camera.main.transform.forward * v + Camera.main.transform.right * h;
        isMovig = vel.sqrMagnitude > 0.1f;

        float flying = CrossPlatformInputManager.GetAxis("FlyingVirtualAxis");

        vel += Vector3.up * flying;

        swimAngle = Mathf.Lerp(swimAngle, -flying * 40f, Time.deltaTime * 5);

        // Clears rigidbody velocity so physics does not push against the CharacterController
        // movement.
        GetComponent<Rigidbody>().velocity = Vector3.zero;
        if (onWater)
        {
            // Reaching the surface with a pet that cannot swim removes the pet.
            if (template.tame.canSwim == false)
            {
                WorldEvents.SystemMsg(Localization.GetText("#DinoCannotSwim"));
                MyPlayer.instance.pet.PetRemove();
                return;
            }
            // With no downward input the vertical part is dropped, so the pet stays at the
            // surface.
            if (flying >= 0)
            {
                vel = new Vector3(vel.x, 0, vel.z);
                swimAngle = 0;
            }
            else
            {
                // Diving pauses water checks for 0.5 s while the pet is tweened 3 units down, so
                // the next raycast finds it submerged and does not lift it back up.
                toNextWaterCheck = 0.5f;
                transform.DOKill();
                transform.DOBlendableLocalMoveBy(-Vector3.up * 3f, 0.5f).Play();
                SceneController.instance.panelInteractionRide.UnderWaterSwimming();
                inWater = true;
                onWater = false;
            }
        }
        else
        {
            // Being under water with a pet that cannot go under water also removes the pet.
            if (template.tame.canUnderwater == false)
            {
                WorldEvents.SystemMsg(Localization.GetText("#DinoCannotSwimUnderwater"));
                MyPlayer.instance.pet.PetRemove();
                return;
            }
        }
        UpdateSwimmingRotation(vel);
        UpdateSpeed(vel.normalized);
    }

    /// <summary>
    /// Scales a direction by the current speed and frame time and moves the CharacterController.
    /// </summary>
    private void UpdateSpeed(Vector3 velocity)
    {
        float speed = 0;
        if (isFly)
        {
            speed = template.stats.fly_speed;
        }
        else
        {
            if (inWater || onWater)
            {
                // Water and land use the same run speed; for example SPEED_RUN 5 gives 10 per
                // second once doubled by SPEED_RIDE_MUL.
                speed = SPEED_RUN;
            }
            else
            {
                speed = SPEED_RUN;
            }
            speed *= SPEED_RIDE_MUL;
        }
        // A constant downward push of 10 keeps a grounded pet on the ground; bottom walkers get it
        // even in water so they sink.
        if (!isFly && !inWater && !onWater || template.tame.canBottom)
        {
            velocity += Vector3.down * 10;
        }
        velocity *= speed * Time.deltaTime;
        cc.Move(velocity);
    }

    /// <summary>
    /// Finds non-static colliders overlapping the controller's capsule and turns off collision with
    /// them for the next move.
    /// </summary>
    void PreCharacterControllerUpdate()
    {
        var actualCenter = transform.TransformPoint(cc.center);
        // The capsule ends sit half the height minus the radius above and below the center,
        // matching the controller's own shape.
        var hintOffset = (0.5f * cc.height - cc.radius) * Vector3.up;
        var p0 = actualCenter - hintOffset;
        var p1 = actualCenter + hintOffset;

        overlappingCollidersCount = Physics.OverlapCapsuleNonAlloc(
            p0,
            p1,
            cc.radius,
            overlappingColliders
        );

        for (int i = 0; i < overlappingCollidersCount; i++)
        {
            var coll = overlappingColliders[i];
            // Static colliders keep blocking; only movable ones are ignored.
            if (coll.gameObject.isStatic) continue;

            ignoredColliders.Add(coll);
            Physics.IgnoreCollision(cc, coll, true);
        }
    }

    /// <summary>
    /// Turns collision back on for every collider ignored by PreCharacterControllerUpdate; call it
    /// after the move, or those colliders stay ignored.
    /// </summary>
    void PostCharacterControllerUpdate()
    {
        for (int i = 0; i < ignoredColliders.Count; i++)
        {
            var coll = ignoredColliders[i];
            Physics.IgnoreCollision(cc, coll, false);
        }

        // not strictly needed to clear it.
        ignoredColliders.Clear();
    }

    /// <summary>
    /// Updates the water flags from two upward raycasts from the SwimWaterLine marker, one 2 units
    /// higher than the other.
    /// </summary>
    private void CheckWaterStatus()
    {

        if (componentManager.SwimWaterLine == null)
        {
            return;
        }

        int layerMask = LayerMask.GetMask("Water");
        RaycastHit hit;
        Ray ray = new Ray(componentManager.SwimWaterLine.position + Vector3.up * 2, Vector3.up);
        // Hitting water from 2 units above the marker means the water surface is more than 2 units
        // above it, so the pet counts as submerged.
        bool isHitUP = Physics.Raycast(ray, out hit, m_waterCheckDistance, layerMask);
        ray = new Ray(componentManager.SwimWaterLine.position, Vector3.up);
        // Hitting water from the marker itself means the surface is above the marker; this second
        // raycast also sets the hit used for _waterLine.
        bool isHitDown = Physics.Raycast(ray, out hit, m_waterCheckDistance, layerMask);

        // The raycasts run every call, but the flags change only after a dive's pause has run out.
        if (toNextWaterCheck < 0)
        {
            if (isHitDown)
            {
                _waterLine = hit.transform.position.y;
                if (isHitUP)
                {
                    if (template.tame.canBottom == false)
                    {
                        SceneController.instance.panelInteractionRide.UnderWaterSwimming();
                    }

                    inWater = true;
                    onWater = false;
                }
                else
                {
                    if (inWater && template.tame.canBottom == false)
                    {
                        // Coming up from below, the pet is tweened so the marker sits just under
                        // the surface: the water height minus the marker's scaled local height
                        // minus 0.1.
                        transform.DOMoveY(_waterLine - componentManager.SwimWaterLine.localPosition.y * transform.localScale.y - 0.1f, 1f).Play();
                        SceneController.instance.panelInteractionRide.OnWaterSwimming();
                    }
                    inWater = false;
                    onWater = true;
                }
            }
            else if (onWater == true)
            {

                // A pet that can swim is removed when it leaves the water.
                if (template.tame.canSwim)
                {
                    WorldEvents.SystemMsg(Localization.GetText("#DinoCannotWalk"));
                    MyPlayer.instance.pet.PetRemove();
                    return;
                }
                else
                {
                    ray = new Ray(componentManager.SwimWaterLine.position + Vector3.up * -1, Vector3.up);
                    bool isHit = Physics.Raycast(ray, out hit, m_waterCheckDistance, layerMask);

                    onWater = false;
                    inWater = false;
                    // Leaving the water resets the height to float.MinValue and copies the cleared
                    // flags to the player's character.
                    _waterLine = float.MinValue;

                    UserControlPerson.instance.m_Character.inWater = inWater;
                    UserControlPerson.instance.m_Character.onWater = onWater;

                    SceneController.instance.panelInteractionRide.OnGroundEnter();
                }
            }
        }
        else
        {
            toNextWaterCheck -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Turns the swimming pet toward its movement direction and pitches it by swimAngle.
    /// </summary>
    private void UpdateSwimmingRotation(Vector3 velocity)
    {
        var euler = transform.rotation.eulerAngles;
        // Angles in 0..360 are shifted to -180..180, so an angle like 350 becomes -10 and can be
        // clamped around zero.
        if (euler.x > 180)
        {
            euler.x = euler.x - 360;
        }
        if (euler.y > 180)
        {
            euler.y = euler.y - 360;
        }
        if (euler.z > 180)
        {
            euler.z = euler.z - 360;
        }
        float a = 0;
        if (UserControlPerson.instance.isFirst)
        {
            // In first-person view the yaw follows the camera instead of the movement direction.
            euler.y = new Vector3(0, SceneIsland.instance.cameraController.m_cam.rotation.eulerAngles.y, 0).y;
        }
        else if (isMovig)
        {
            float angle = MyUtils.AngleAroundAxis(transform.forward, velocity, Vector3.up);
            a = Mathf.Lerp(0, angle, Time.deltaTime);
            euler.y = euler.y + a * 3f;
        }
        euler.x = euler.x + Time.deltaTime * 50f*swimAngle;
        // Pitch is limited to plus or minus swimAngle, so with no vertical input the swimmer
        // levels out.
        euler.x = Mathf.Clamp(euler.x, -Mathf.Abs(swimAngle), Mathf.Abs(swimAngle));
        transform.rotation = Quaternion.Euler(euler);
    }

    /// <summary>
    /// Turns the ridden pet toward its movement direction and adds bank and pitch while it flies.
    /// </summary>
    private void UpdateRotation(Vector3 velocity)
    {
        var euler = transform.rotation.eulerAngles;
        if (euler.x > 180)
        {
            euler.x = euler.x - 360;
        }
        if (euler.y > 180)
        {
            euler.y = euler.y - 360;
        }
        if (euler.z > 180)
        {
            euler.z = euler.z - 360;
        }
        float a = 0;
        if (UserControlPerson.instance.isFirst)
        {
            euler.y = new Vector3(0, SceneIsland.instance.cameraController.m_cam.rotation.eulerAngles.y, 0).y;
        }
        else if(isMovig)
        {
            float angle = MyUtils.AngleAroundAxis(transform.forward, velocity, Vector3.up);
            // Each frame the yaw moves a fraction of the remaining angle (deltaTime times 10), so
            // the turn slows as it nears the heading.
            a = Mathf.Lerp(0, angle, Time.deltaTime*10);
            euler.y = euler.y + a ;
        }
        // Roll eases back to zero unless the pet is flying and turning noticeably; a flying turn
        // adds roll against the turn.
        if (!isMovig || !isFly || Mathf.Abs(a) < 0.05f)
        {
            euler.z = Mathf.Lerp(euler.z, 0, Time.deltaTime * FLY_ANGLE_SPEED);
        }
        else if (isFly)
        {
            euler.z = euler.z - a;
        }
        if (isFly)
        {
            euler.x = euler.x + Time.deltaTime * FLY_ANGLE_SPEED * flyAngle;
        }
        // Pitch is limited to plus or minus flyAngle, so a pet whose flyAngle is zero is kept
        // level.
        euler.x = Mathf.Clamp(euler.x, -Mathf.Abs(flyAngle), Mathf.Abs(flyAngle));
        // Roll is limited to 30 degrees either way.
        euler.z = Mathf.Clamp(euler.z, -30, 30);
        transform.rotation = Quaternion.Euler(euler);
    }

    /// <summary>
    /// Sets pitch and roll to zero and keeps the heading.
    /// </summary>
    public void ResetRotationX()
    {
        var euler = transform.rotation.eulerAngles;
        euler.x = 0;
        euler.z = 0;
        transform.rotation = Quaternion.Euler(euler);
    }

    public void FlyingEnd()
    {
    }

    //------------------------------------------------------------
}
