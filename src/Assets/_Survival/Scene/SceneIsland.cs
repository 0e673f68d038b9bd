/*
 * Sets up a gameplay region scene: on Awake it publishes itself as the static instance, looks up
 * the scene template for Region and spawns the player. Where the player is placed depends on the
 * spawn mode stored in SceneLoading: a gate named after the player's region, the player's bed in
 * this region, or the default SpawnPoint. Other scripts reach this scene's managers through the
 * public fields of instance.
 */
using System.Collections.Generic;
using UnityEngine;

public class SceneIsland : MonoBehaviour
{
  public string Region;
  public static SceneIsland instance;
  public SceneTemplate CurrentScene;
  public GameObject PlayerPrefab;
  public Transform PlayerParent;
  public Transform player;
  public ThirdPersonCharacter thirdPersonCharacter;
  public ThirdPersonCameraController cameraController;
  public PlayerAutoTarget playerAutoTarget;
  public List<Transform> GateSpawnPoints = new List<Transform>();
  public TameManager tameManager;
  public SaveManager saveManager;
  public Camera CameraScreenShot;
  public AverageFPS averageFPS;
  public SpawnBuildingController spawnBuildingController;
  public SpawnResourceController spawnResourceController;
  public SpawnAnimalController spawnAnimalController;
  public FindStaticObjects StaticObjects;
  public Transform groundPlane;
  public Transform SpawnPoint;
  //=== panel Admin only	
  [Header("panel Admin only")]
  public WeatherUpdateer weatherUpdater;
  public GameObject consoleObj;
  public GameObject fpsObj;




  private void Awake()
  {
    Init();
  }
  public void Init()
  {
    // instance is assigned first so code run during SpawnPlayer can already reach this scene.
    instance = this;
    LoadSceneSetting();
    SpawnPlayer();
  }
  private void LoadSceneSetting()
  {
    // The template is fetched before the empty-region check, so a missing name only logs an error
    // and loading carries on.
    CurrentScene = ParseObjects.instance.scene.GetScene(Region);
    if (Region == string.Empty)
    {
      Debug.LogError("Missing region name");
    }
  }
  public void SpawnPlayer()
  {
    var playerObject = Instantiate(PlayerPrefab);
    if (playerObject)
    {
      // The rest of SpawnPlayer moves player, not playerObject, so player must already refer to
      // the character's Transform by then.
      playerObject.GetComponent<UserControlPerson>().Init(this);
    }
    switch (SceneLoading.instance.SpawnMode)
    {
      case SceneLoading.spawnMode.SPAWNPOINT:
        GetSpawnPoint();
        break;
      case SceneLoading.spawnMode.GATE:
        if (GateSpawnPoints.Count > 0)
        {
          // Gates are matched by name: for player region Island_1 the Transform sought is
          // Spawn_Point_Island_1. With no match or no gates, GetSpawnPoint is used.
          Transform gate = GateSpawnPoints.Find(t => t.name == "Spawn_Point_" + ParseObjects.instance.Temp.playerRegion);
          if (gate != null)
          {
            player.transform.position = gate.position;
            player.transform.rotation = gate.rotation;
          }
          else
          {
            GetSpawnPoint();
          }
        }
        else
        {
          GetSpawnPoint();
        }
        break;
    }

    player.SetParent(PlayerParent);
  }
  private void GetSpawnPoint()
  {
    // A zero bedPosition counts as no bed, and a bed in another region is ignored; in both cases
    // the scene's SpawnPoint is used.
    if (MyPlayer.instance.bedPosition != Vector3.zero && MyPlayer.instance.bedRegion == Region)
    {
      player.transform.position = MyPlayer.instance.bedPosition;
      player.transform.rotation = Quaternion.Euler(Vector3.zero);
    }
    else
    {
      player.transform.position = SpawnPoint.position;
      player.transform.rotation = SpawnPoint.rotation;
    }
  }
}
