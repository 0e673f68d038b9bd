/*
 * Drives a bow shot through two animation events that share isShoot and the cached bullet.
 * ShootStart checks for a shooting weapon and a quiver, shows the held arrow and takes a pooled
 * bullet named after the quiver item. ShootEvent launches that bullet from the arrow point, spends
 * one quiver item and some durability, and re-equips a same-named stack when the last item is
 * used.
 */
using UnityEngine;

public class ShootController : MonoBehaviour
{
  private static ShootController _instance;

  /// <summary>
  /// Searches the scene while nothing is cached, so it returns null if no such component exists.
  /// </summary>
  public static ShootController instance
  {
    get
    {
      if (_instance == null)
        _instance = FindObjectOfType<ShootController>();

      return _instance;
    }
  }

  public Transform arrowPointF;
  public Transform arrowPointT;
  public Transform[] arrowsF;
  public Transform[] arrowsT;

  /// <summary>
  /// Picks the arrowsT entry whose name equals the equipped quiver item's name, or null if none
  /// matches.
  /// </summary>
  private Transform arrowPlayer {
    get {
      PlayerItemsTemplate quiver = MyPlayer.instance.items.GetItemInSlot(EquipedSlot.Quiver);
      foreach (Transform arrow in arrowsT)
      {
        if (arrow.name.CompareTo(quiver.itemInfo.itemName) == 0)
        {
          return arrow;
        }
      }

      return null;
    }
  }

  private Transform arrowPoint {
    get {
      return this.arrowPointT;
    }
  }

  private GameObject bulletObj;
  private Bullet bulletCmp;

  public bool isShoot = false;

  /// <summary>
  /// Melee attacks are always allowed; shooting needs a quiver whose item count is above zero.
  /// </summary>
  public bool CanAttack()
  {
    if (!MyPlayer.instance.items.ShootingWeaponIsEqiped())
    {
      return true;
    }

    PlayerItemsTemplate quiver = MyPlayer.instance.items.GetItemInSlot(EquipedSlot.Quiver);
    if (quiver == null)
    {
      return false;
    }

    int count = MyPlayer.instance.items.GetItemCountByTemplateId(quiver.itemInfo.itemId);
    return count > 0;
  }

  #region event animation

  /// <summary>
  /// Shoot start.
  /// </summary>
  public void ShootStart()
  {
    if (isShoot)
    {
      return;
    }

    if (!MyPlayer.instance.items.ShootingWeaponIsEqiped())
    {
      return;
    }

    PlayerItemsTemplate quiver = MyPlayer.instance.items.GetItemInSlot(EquipedSlot.Quiver);
    if (quiver == null)
    {
      return;
    }

    // isShoot is set before the pool lookup and cleared again if no bullet or Bullet component is
    // found, so that ShootEvent then does nothing.
    isShoot = true;
    arrowPlayer.gameObject.SetActive(true);

    bulletObj = PullObjects.Get(quiver.itemInfo.itemName);
    if (bulletObj == null)
    {
      isShoot = false;
      return;
    }

    bulletCmp = bulletObj.GetComponent<Bullet>();
    if (bulletCmp == null)
    {
      isShoot = false;
      return;
    }
  }

  /// <summary>
  /// Shoot event.
  /// </summary>
  public void ShootEvent()
  {
    if (!isShoot)
    {
      return;
    }

    PlayerSound.PlayerAttackBow();

    MyPlayer.instance.statistic.AddShoot();

    PlayerItemsTemplate quiver = MyPlayer.instance.items.GetItemInSlot(EquipedSlot.Quiver);

    string item_name = quiver.itemInfo.itemName;
    isShoot = false;
    arrowPlayer.gameObject.SetActive(false);

    bulletCmp.StartMove(arrowPoint, item_name);

    MyPlayer.instance.UpdateDurabilityShoot();
    MyPlayer.instance.DeleteItem(quiver.itemInfo.itemName, 1);

    if (quiver.itemCount == 1)
    {
      quiver = MyPlayer.instance.items.GetItemWithName(item_name);
      if (quiver != null)
      {
        MyPlayer.instance.EquipItem(quiver, true);
      }
    }
  }

  #endregion
}
