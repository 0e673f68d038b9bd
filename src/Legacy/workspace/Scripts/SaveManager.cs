/*
 * Coordinates saving, loading, new-game setup and death handling for the island scene, writing
 * through MyPlayer's SaveMainData/SaveTrashData or Save. Awake starts two timers that save
 * periodically, OnDestroy disposes them, and OnApplicationQuit performs a final save. LoadGame and
 * NewGame follow the same order: reset the player's equipment and pet, show despawned objects,
 * restore or reset player state, then reload resources, animals and the autosave, and raise
 * PlayerTP so listeners react to the new position. The death buttons either resurrect in place
 * after a rewarded video or move the player to the bed or spawn point. TakeScreanShot is a
 * coroutine that renders a dedicated camera into a texture and hands a reduced copy to a callback.
 */
using System;
using DevToDev;
using DG.Tweening;
using JetBrains.Annotations;
using RockVR.Common;
using Survival;
using Survival.Core.Behaviors.Player;
using Survival.Interface.Game.Logic;
using Survival.Interface.Game.Offer;
using UniRx;
using UnityEngine;

public class SaveManager : MonoBehaviour
{
    public SpawnResourceController spawnResourceController;

    public SpawnAnimalController spawnAnimalController;

    private bool isSaveScreanShot;

    private Action AfterSave;

    private AutoSave autoSave;

    /// <summary>
    /// Holds both interval subscriptions so OnDestroy can end them; an Observable.Interval keeps
    /// firing until it is disposed, so without this the timers would keep calling MyPlayer after
    /// this object is gone.
    /// </summary>
    private CompositeDisposable _disposables = new CompositeDisposable();

    private void Awake()
    {
        autoSave = GetComponent<AutoSave>();

        // SAVE_INTERVAL is in minutes, so a value of 5 saves every five minutes;
        // Scheduler.MainThread keeps the callbacks on Unity's main thread, where scene objects may
        // be touched.
        Observable.Interval(TimeSpan.FromMinutes(ParseObjects.instance.defaultValue.SAVE_INTERVAL),
                Scheduler.MainThread)
            .Subscribe(x =>
            {
                MyPlayer.instance.SaveMainData();
                Debug.Log("Auto SaveMainData");
            }).AddTo(_disposables);

        Observable.Interval(TimeSpan.FromMinutes(ParseObjects.instance.defaultValue.SAVE_INTERVAL),
                Scheduler.MainThread)
            .Subscribe(x =>
            {
                MyPlayer.instance.SaveTrashData();
                Debug.Log("Auto SaveTrashData");
            }).AddTo(_disposables);
    }

    private void OnDestroy()
    {
        _disposables.Clear();
    }

    public void SaveOffers()
    {
        OfferChecker.Instance.SaveAllOffers();
    }

    public void SavePets()
    {
    }

    private void OnApplicationQuit()
    {
        MyPlayer.instance.SaveMainData();

        MyPlayer.instance.SaveTrashData();
    }

    /// <summary>
    /// Stores the callback in AfterSave, saves both data sets, then runs the callback once and
    /// clears the field, so it runs only after the data is written and never again on a later save.
    /// With null, nothing new is stored and the callback step is skipped if the field is empty.
    /// </summary>
    public void SaveData(Action afterSave = null)
    {
        if (afterSave != null)
        {
            AfterSave = afterSave;
        }

        MyPlayer.instance.SaveMainData();

        MyPlayer.instance.SaveTrashData();

        if (AfterSave != null)
        {
            AfterSave();
            AfterSave = null;
        }

        // Frees assets that are no longer referenced once the save is done.
        Resources.UnloadUnusedAssets();
    }


    public void SaveSceneData()
    {
        MyPlayer.instance.SaveMainData();

        MyPlayer.instance.SaveTrashData();
    }


    #region Player save/load

    /// <summary>
    /// Copies the live pet and player transforms into MyPlayer before Save so the stored pose
    /// matches the scene. The pet pose is copied only when the pet data is initialised and a tamed
    /// pet object exists. The callback follows the same run-once rule as in SaveData.
    /// </summary>
    public void SaveGame(Action afterSave = null)
    {
        if (afterSave != null)
        {
            AfterSave = afterSave;
        }

        if (MyPlayer.instance.pet.IsInit)
        {
            if (SceneIsland.instance.tameManager.Pet)
            {
                MyPlayer.instance.pet.position = SceneIsland.instance.tameManager.Pet.transform.position;
                MyPlayer.instance.pet.rotation = SceneIsland.instance.tameManager.Pet.transform.rotation;
            }
        }

        MyPlayer.instance.savePosition = UserControlPerson.instance.position;
        MyPlayer.instance.saveRotation = UserControlPerson.instance.rotation;


        MyPlayer.instance.Save();

        if (AfterSave != null)
        {
            AfterSave();
            AfterSave = null;
        }

        Resources.UnloadUnusedAssets();
    }


    public bool LoadGame(int slot)
    {
        var saveload = new SaveLoad();

        return true;
    }

    /// <summary>
    /// Equipment and the pet are cleared and despawned objects shown first, so Load and the spawn
    /// controllers start from a clean state. A CurrentSlot of -1 or below skips MyPlayer.Load and
    /// leaves player data untouched. isGate is passed straight through to MyPlayer.Load.
    /// </summary>
    public void LoadGame(bool isGate = false)
    {
        MyPlayer.instance.UnEquipAll();

        MyPlayer.instance.pet.PetDieClose();

        spawnResourceController.ShowDespawed();

        spawnAnimalController.ShowDespawed();

        SceneController.instance.panelInteraction.OnGroundEnter();

        SceneController.instance.UnderwaterPanel.Hide();

        if (SaveController.CurrentSlot > -1)
        {
            MyPlayer.instance.Load(isGate);

            // The saved position is applied only when inMenu is set.
            if (MyPlayer.instance.inMenu)
            {
                UserControlPerson.instance.SetPosition(MyPlayer.instance.savePosition, MyPlayer.instance.saveRotation);
            }
        }

        spawnResourceController.Load();

        spawnAnimalController.Load();

        foreach (AltarController altar in FindObjectsOfType<AltarController>())
        {
            altar.Load();
        }

        autoSave.Load();

        // PlayerTP is raised once everything is loaded, so listeners see the final position.
        WorldEvents.PlayerTP();

        // A pet that was saved while ridden is re-saddled through the same handler the saddle
        // button uses.
        if (MyPlayer.instance.pet.isRiding)
        {
            SceneController.instance.panelInteractionTame.BtnSaddleClick();
        }
    }

    /// <summary>
    /// Resurrects only when showRewardedVideo reports success; otherwise VideoNotLoad is raised and
    /// the death panel stays open.
    /// </summary>
    public void BtnResurrectClick()
    {
        if (MyAppodeal.showRewardedVideo("Resurrect", string.Empty))
        {
            MyPlayer.instance.Resurrect();

            SceneController.instance.panelDie.Hide();
        }
        else
        {
            WorldEvents.VideoNotLoad("Resurrect");
        }
    }

    /// <summary>
    /// On HARD difficulty, dying also removes the pet and drops and deletes unequipped items. The
    /// death position and region are recorded before SetPlayerOnBedPosition moves the player, so
    /// they hold the place where the player died.
    /// </summary>
    public void BtnMoveToBedClick()
    {
        if (MyPlayer.instance.difficult.difficult == Difficult.HARD)
        {
            MyPlayer.instance.pet.PetRemove();

            SceneController.instance.panelInteractionTame.PetDie();

            MyPlayer.instance.DropNotEqip();

            MyPlayer.instance.DeleteNotEqip();

            SceneController.instance.panelAfterResurrect.Show();
        }

        MyPlayer.instance.diePosition = UserControlPerson.instance.position;

        MyPlayer.instance.dieRegion = SceneIsland.instance.Region;

        SetPlayerOnBedPosition();

        MyPlayer.instance.Resurrect();

        SceneController.instance.panelDie.Hide();
    }

    public void SetPlayerOnBedPosition()
    {
        SceneOption.instance.panelOption.Hide();

        if (MyPlayer.instance.pet.isRiding)
        {
            SceneController.instance.panelInteractionTame.BtnUnSaddleClick();
        }

        // A zero bedPosition means no bed has been set, so the player goes to the island's spawn
        // point instead.
        if (MyPlayer.instance.bedPosition == Vector3.zero)
        {
            UserControlPerson.instance.position = SceneIsland.instance.SpawnPoint.position;
            UserControlPerson.instance.rotation = SceneIsland.instance.SpawnPoint.rotation;
        }
        else
        {
            // When the bed lies in another region, scene data is saved before LoadScene so the
            // current region's state is kept. The bed position is then assigned, with rotation
            // reset to identity.
            if (MyPlayer.instance.bedRegion != SceneIsland.instance.Region)
            {
                SceneIsland.instance.saveManager.SaveSceneData();
                SceneLoading.instance.LoadScene(MyPlayer.instance.bedRegion, SceneLoading.spawnMode.SPAWNPOINT);
            }

            UserControlPerson.instance.position = MyPlayer.instance.bedPosition;
            UserControlPerson.instance.rotation = Quaternion.Euler(Vector3.zero);
        }

        SceneController.instance.panelInteraction.OnGroundEnter();

        SceneController.instance.UnderwaterPanel.Hide();

        // Clearing both water flags and setting _waterLine to float.MinValue stops the character
        // from being treated as swimming after the teleport.
        UserControlPerson.instance.m_Character.inWater = false;
        UserControlPerson.instance.m_Character.onWater = false;
        UserControlPerson.instance.m_Character._waterLine = float.MinValue;

        WorldEvents.PlayerTP();
    }

    public void SetThirdPerson()
    {
        UserControlPerson.instance.SetCamera(false);
    }
    
    /// <summary>
    /// CurrentSlot is set to 0 first because the incident lists below are indexed by it. The
    /// player, pet and spawns are reset and the weather is reinitialised. SaveGame then writes the
    /// fresh state before the autosave loads and a game-start timer is added.
    /// </summary>
    public void NewGame()
    {
        SaveController.CurrentSlot = 0;

        MyPlayer.instance.Clear();

        MyPlayer.instance.UnEquipAll();

        MyPlayer.instance.pet.PetRemove();

        spawnResourceController.ShowDespawed();

        spawnAnimalController.ShowDespawed();

        MyPlayer.instance.NewGame();

        SceneTutorial.instance.tutorialController.ResetStep();

        UserControlPerson.instance.SetPosition(SceneIsland.instance.SpawnPoint.position,
            SceneIsland.instance.SpawnPoint.rotation);

        SceneController.instance.panelInteraction.OnGroundEnter();

        spawnResourceController.Load();

        spawnAnimalController.Load();

        var weather = FindObjectOfType<TOD_Weather>();

        weather.Init();

        SaveGame();
        autoSave.Load();

        // Only the current slot's lists are cleared; other slots keep their incidents.
        ParseObjects.instance.CurrentUserIncendents.Started[SaveController.CurrentSlot].Clear();
        ParseObjects.instance.CurrentUserIncendents.Completed[SaveController.CurrentSlot].Clear();
        ParseObjects.instance.CurrentUserIncendents.Failed[SaveController.CurrentSlot].Clear();

        ParseObjects.instance.incendent = null;
        FindObjectOfType<Survival.Timer.TimerChecker>().AddGameStartTimer();

        UserControlPerson.instance.m_Character.inWater = false;
        UserControlPerson.instance.m_Character.onWater = false;
        UserControlPerson.instance.m_Character._waterLine = float.MinValue;

        WorldEvents.PlayerTP();


        SceneController.instance.UnderwaterPanel.Hide();
    }


    #endregion


    /// <summary>
    /// Only one capture runs at a time: a call made while isSaveScreanShot is set ends without
    /// invoking callback. The texture passed to callback is destroyed as soon as callback returns,
    /// so callback must use or copy it immediately.
    /// </summary>
    public System.Collections.IEnumerator TakeScreanShot(Action<Texture2D> callback, int resize = 2)
    {
        if (isSaveScreanShot)
        {
            yield break;
        }

        isSaveScreanShot = true;

        // Waiting for the end of the frame lets the frame finish before the screenshot camera is
        // drawn into the render texture.
        yield return new WaitForEndOfFrame();

        var width = Screen.width;

        var height = Screen.height;

        var rt = new RenderTexture(width, height, 24, RenderTextureFormat.ARGB32);

        var screenCam = SceneIsland.instance.CameraScreenShot;

        screenCam.gameObject.SetActive(true);

        screenCam.targetTexture = rt;

        screenCam.Render();

        screenCam.Render();

        RenderTexture.active = rt;

        // The last argument requests mipmaps, which Apply builds and GetPixels(resize) below reads
        // from.
        var screenShot = new Texture2D(width, height, TextureFormat.RGB24, true);

        screenShot.ReadPixels(new Rect(0, 0, width, height), 0, 0);

        screenShot.Apply();

        screenCam.gameObject.SetActive(false);

        screenCam.targetTexture = null;

        RenderTexture.active = null;

        Destroy(rt);

        // A resize of 1 returns the full-size capture unscaled.
        if (resize == 1)
        {
            isSaveScreanShot = false;
            callback(screenShot);
            Destroy(screenShot);
            yield break;
        }

        // For resize 2, a 1920x1080 capture becomes 480x270, which is the size of mip level 2 that
        // GetPixels(2) returns.
        var resizedHeight = screenShot.height / (resize * resize);

        var resizedWidth = screenShot.width / (resize * resize);

        var screenShotResize =
            new Texture2D(resizedWidth, resizedHeight, TextureFormat.RGB24, false);

        screenShotResize.SetPixels(screenShot.GetPixels(resize));

        screenShotResize.Apply();

        isSaveScreanShot = false;

        callback(screenShotResize);

        Destroy(screenShotResize);

        Destroy(screenShot);
    }
}
