/*
 * Receives animation events on the character model and passes them to the equipment manager, the
 * third-person character, ShootController and scene panels. Awake subscribes to action-button
 * events and OnDestroy unsubscribes. The tracked button state is used at the end of an attack to
 * decide whether to return the quick item. At the start of an attack it rescales the animator
 * state speed from a stat chosen by the next animation state.
 */
using UnityEngine;

public class ShootControllerCharacter : MonoBehaviour
{

  /// <summary>
  /// Kind of action read from the next animator state; used to choose the speed stat.
  /// </summary>
  private enum EnumAnimationLayer
  {
    NONE,
    ATTACK,
    TAKE_RESOURCE,
    SHOOT
  }

  public EquipmentManager equipmentManager;
  public ThirdPersonCharacter thirdPersonCharacter;

  private bool isActionBtnPressed = false;

  #region Unity events

  private void Awake()
  {
    Events.instance.AddListener<EventActionBtnPressed>(ActionbtnPressed);
  }

  private void OnDestroy()
  {
    Events.instance.RemoveListener<EventActionBtnPressed>(ActionbtnPressed);
  }

  private void ActionbtnPressed(EventActionBtnPressed ev)
  {
    this.isActionBtnPressed = ev.isActionBtnPressed;
  }

  #endregion

  #region event animation

  public void OnAnimatorMove()
  {
    thirdPersonCharacter.OnAnimatorMove();
  }

  /// <summary>
  /// Show weapon
  /// </summary>
  public void TakeWeaponEvent()
  {
    equipmentManager.TakeWeaponEvent();
  }

  /// <summary>
  /// Hide weapon
  /// </summary>
  public void HideWeaponEvent()
  {
    equipmentManager.HideWeaponEvent();
  }

  public void SwitchAnimTake()
  {
    thirdPersonCharacter.SwitchAnimTake();
  }

  public void TakeWeaponEnd()
  {
    equipmentManager.SwitchWeaponEnd();
  }

  public void HideWeaponEnd()
  {
    equipmentManager.SwitchWeaponEnd();

    // A non-null item template from the character is raised again through WorldEvents.ItemEqip
    // before the hide finishes.
    PlayerItemsTemplate quiver = thirdPersonCharacter.GetItemTemplate();
    if(quiver != null)
    {
      WorldEvents.ItemEqip(quiver);
    }
    else
    {
      
    }

    thirdPersonCharacter.HideToEnd();
  }

  public void HideTorchEnd()
  {
    equipmentManager.SwitchWeaponEnd();
    thirdPersonCharacter.HideToEnd();
  }


  #region Shoot

  public void ShootStart()
  {
    ShootController.instance.ShootStart();
  }

  public void ShootEvent()
  {
    ShootController.instance.ShootEvent();
    UserControlPerson.instance.m_Character.SetAttackDistanceFalse();
  }

  #endregion

  /// <summary>
  /// Player Action Start
  /// </summary>
  public void PlayerActionStart()
  {
    
  }

  public void PlayerActionActionEvent()
  {
    WorldEvents.OnAttack(false);
    SceneController.instance.panelInteraction.ActionEvent();
  }

  public void OnAttackStart()
  {
    WorldEvents.OnAttack(true);
    this.thirdPersonCharacter.isAttack = true;
    CorrectionAnimationSpeed();
    SceneController.instance.panelInteraction.ActionStart();
    UserControlPerson.instance.m_Character.SwitchWeaponType();
    
  }

  public void MoveEnd()
  {
    thirdPersonCharacter.MoveEnd();
  }

  public void OnAttackEnd()
  {
    UserControlPerson.instance.m_Character.SetAttackAnimFalse();
    this.thirdPersonCharacter.isAttack = false;
    UserControlPerson.instance.m_Character.ActionButtonClickFalse();

    // MyPlayer.QuickReturnItem is called only once the action button has been released.
    if (!this.isActionBtnPressed)
    {
      MyPlayer.instance.QuickReturnItem();
    }
  }

  /// <summary>
  /// Picks a speed stat by the next animation state or the player's action type, then speeds the
  /// state up so one clip lasts about stat/1000 seconds, never slowing it below normal speed.
  /// </summary>
  public void CorrectionAnimationSpeed()
  {
    EnumAnimationLayer action = GetAnimationAction(); 
    AnimatorClipInfo[] clips = thirdPersonCharacter.m_Animator.GetNextAnimatorClipInfo(0);

    float speedStat;
    if (action == EnumAnimationLayer.TAKE_RESOURCE)
      speedStat = ParseObjects.instance.defaultValue.RESOURCE_COLLECT_SPEED;
    else if (action == EnumAnimationLayer.SHOOT)
      speedStat = MyPlayer.instance.GetShootingWeaponStat(StatEnum.SPEED);
    else if (action == EnumAnimationLayer.ATTACK)
      speedStat = MyPlayer.instance.stats.GetStatValue(StatEnum.SPEED);
    else if (MyPlayer.instance.actionType == EnumInteractionAction.ANIMAL_ATTACK ||
             MyPlayer.instance.actionType == EnumInteractionAction.RESOURCE_ATTACK_OTHER)
      speedStat = MyPlayer.instance.stats.GetStatValue(StatEnum.SPEED);
    else
      speedStat = ParseObjects.instance.defaultValue.RESOURCE_COLLECT_SPEED;
    

    
    speedStat /= 1000f; //  for 100% speed number must be 1000, if number < 1000 it will be faster
    
    // Example: a 2 s clip with stat 500 gives a 0.5 s target and speed 4. With stat 3000 the 3 s
    // target is longer than the clip, so speed stays 1. With no next clip the length is taken as 1
    // s.
    float defaultTime = clips.Length > 0 ? clips[0].clip.length : 1;
    float newSpeed = (defaultTime > speedStat) ? (defaultTime) / speedStat : 1; //  speed must be original but always speed >= 1
    thirdPersonCharacter.SetStateSpeed( newSpeed ); // speed = new speed
  }

  /// <summary>
  /// Checks the next state on layer 0 for Attack or Take, then layer 1 for Attack as a shot; the
  /// first match wins.
  /// </summary>
  private EnumAnimationLayer GetAnimationAction()
  {
    if (thirdPersonCharacter.m_Animator.GetNextAnimatorStateInfo(0).IsName("Attack")) return EnumAnimationLayer.ATTACK;
    else if (thirdPersonCharacter.m_Animator.GetNextAnimatorStateInfo(0).IsName("Take")) return EnumAnimationLayer.TAKE_RESOURCE;
    else if (thirdPersonCharacter.m_Animator.GetNextAnimatorStateInfo(1).IsName("Attack")) return EnumAnimationLayer.SHOOT;
    
    else return EnumAnimationLayer.NONE;
  }

  #endregion
}
