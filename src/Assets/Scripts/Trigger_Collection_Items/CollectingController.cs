/*
 * Tracks a single collectible set, the Nasatoceratops eggs, and reacts when a matching
 * UniqueObject is picked up. Awake sets the static instance and builds the collection with its
 * count restored from ParseObjects, then gathers the egg objects from the children of a parent
 * transform. CheckCollection compares the picked object's typeId with the collection id,
 * increments the count and refreshes the interaction panel.
 */
using UnityEngine;


public class CollectingController : MonoBehaviour
{
    #region COLLECTING ITEMS
    public Collection NasatoceratopsEgg;
    #endregion

    public static CollectingController instance;
 
    #region PARENTS

    public Transform NasatoceratopsEggParent;

    #endregion

    #region ARRAY_OBJ
    public UniqueObject[] NasatoceratopsEggs;
    #endregion

    private ShopTemplate MapNasatoceratopsTemplate;

    public void Awake()
    {
        instance = this;
        Init();
    }

    private void Init()
    {
        
        NasatoceratopsEgg = new Collection();
        NasatoceratopsEgg.name = "Nasatoceratops_Egg";
        NasatoceratopsEgg.id = 100011;
        NasatoceratopsEgg.maxCount = 20;
        NasatoceratopsEgg.currentCount = ParseObjects.instance.Temp.NasatoceratopsEggCollectionCount;

       if (NasatoceratopsEggParent != null)
       {
           // One slot per child; a child without a UniqueObject component leaves a null entry.
           NasatoceratopsEggs = new UniqueObject[NasatoceratopsEggParent.childCount];
           for (int i = 0; i < NasatoceratopsEggParent.childCount; i++)
           {
               NasatoceratopsEggs[i] = NasatoceratopsEggParent.GetChild(i).GetComponent<UniqueObject>();
           }
       }
       else
       {
           NasatoceratopsEggs = new UniqueObject[0];
       }

    }

    /// <summary>
    /// Only objects whose typeId equals 100011 count; the map offer is refreshed only while
    /// Balance.eggMap is false.
    /// </summary>
    public void CheckCollection(UniqueObject obj)
    {
        if (obj.typeId == NasatoceratopsEgg.id)
        {
            NasatoceratopsEgg.Add();
            
            SceneController.instance.panelInteraction.ShowCollection();
            if (!Balance.eggMap)
            {
                SceneController.instance.panelInteraction.UpdateMapNasatoceratopsOffer();
            }
        }
    }

    /// <summary>
    /// Looks the template up in the shop and reports whether it was found.
    /// </summary>
    private bool TryGetTemplate(string templateName, out ShopTemplate template)
    {
        template = ParseObjects.instance.shop.GetTemplate(templateName);

        if (template != null)
        {
            return true;
        }
        return false;
    }

  
}
    
/// <summary>
/// Counter with a cap: Add stops at maxCount, e.g. with max 20 a 21st Add leaves 20, and IsComplete
/// is true from 20 on.
/// </summary>
public class Collection
{
    public string name;
    public int id;
    public int maxCount;

    public int currentCount;

    public bool IsComplete()
    {
        if (currentCount >= maxCount)
        {
            return true;
        }
        else
            return false;
    }

    public void Add()
    {
        if (currentCount < maxCount)
        {
            currentCount++;
        }
    }
}
