/*
 * Moves a pooled arrow from StartMove until it hits something or has flown maxDistance. Each
 * frame, the arrow steers toward the auto-target if that target is an active object tagged
 * Animals; otherwise it keeps its starting direction. Before moving, it raycasts the whole step
 * for that frame. A hit on an object tagged Animals calls MyPlayer.Attack with the attack stat of
 * the shooting weapon. Any hit, or reaching the range limit, returns the object through
 * PullObjects.
 */
using UnityEngine;

// Стрела: летит от лука к цели игрока (или прямо вперёд), ранит животное, в которое попала, и возвращается в пул
public class Bullet : MonoBehaviour
{
  public float speed = 40f;
  public float maxDistance = 60f;

  private Transform target;
  private Vector3 direction;
  private string itemName;
  private float flown;
  private bool isMove;

  public void StartMove(Transform point, string item_name)
  {
    itemName = item_name;
    flown = 0f;
    transform.position = point.position;
    Transform player = SceneIsland.instance.player;
    direction = player != null ? player.forward : point.forward;
    target = null;
    // The arrow homes only on an auto-target tagged Animals; any other target leaves it flying
    // straight.
    Transform aim = SceneIsland.instance.playerAutoTarget != null ? SceneIsland.instance.playerAutoTarget.GetResource() : null;
    if (aim != null && aim.CompareTag("Animals"))
    {
      target = aim;
    }
    gameObject.SetActive(true);
    isMove = true;
  }

  private void Update()
  {
    if (!isMove)
    {
      return;
    }
    if (target != null && target.gameObject.activeInHierarchy)
    {
      // Aims one unit above the target's pivot. If the target deactivates, the last direction is
      // kept.
      direction = (target.position + Vector3.up - transform.position).normalized;
    }
    transform.rotation = Quaternion.LookRotation(direction);
    // At speed 40 and 0.02 s per frame, the step is 0.8, so the 60-unit limit is reached after 75
    // frames.
    float step = speed * Time.deltaTime;

    RaycastHit hit;
    if (FindHit(step, out hit))
    {
      transform.position = hit.point;
      if (hit.transform.CompareTag("Animals"))
      {
        MyPlayer.instance.Attack(hit.transform, MyPlayer.instance.GetShootingWeaponStat(StatEnum.ATTACK), itemName);
      }
      End();
      return;
    }
    transform.position += direction * step;
    flown += step;
    if (flown >= maxDistance)
    {
      End();
    }
  }

  // ближайшее попадание на шаге полёта, кроме игрока, его питомца и самой стрелы
  private bool FindHit(float step, out RaycastHit nearest)
  {
    nearest = new RaycastHit();
    bool found = false;
    Transform player = SceneIsland.instance.player;
    GameObject pet = SceneIsland.instance.tameManager != null ? SceneIsland.instance.tameManager.Pet : null;
    // A layer mask of -1 tests every layer, and triggers are ignored. RaycastAll returns hits in
    // no set order, which is why the nearest hit is found by hand.
    foreach (RaycastHit hit in Physics.RaycastAll(transform.position, direction, step, -1, QueryTriggerInteraction.Ignore))
    {
      Transform t = hit.transform;
      if (t.CompareTag("Player") || t.CompareTag("PlayerPet") || t.IsChildOf(transform)
          || (player != null && t.IsChildOf(player)) || (pet != null && t.IsChildOf(pet.transform)))
      {
        continue;
      }
      if (!found || hit.distance < nearest.distance)
      {
        nearest = hit;
        found = true;
      }
    }
    return found;
  }

  private void End()
  {
    isMove = false;
    // isMove is cleared first, so any Update that runs before the arrow is reused does nothing.
    PullObjects.Return(gameObject);
  }
}
