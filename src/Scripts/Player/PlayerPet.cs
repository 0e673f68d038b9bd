/*
 * Holds the one active tamed pet's state: template, position, rotation, colour, HP and mode flags,
 * where id 0 means no pet. SetPet replaces any current pet, checks the player's water state
 * against the template's tame abilities, and tries up to ten random NavMesh points around the
 * spawn position. Only then does it set id and HP and raise the tame events. AddHP clamps HP
 * between 0 and the template's max_hp, copies it into the player's pet collection by template
 * name, and calls PetDie at zero. PetRemove and PetDie both clear the state through PetDied, which
 * raises TamePetDie and resets the interaction UI.
 */
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.AI;

public class PlayerPet
{
    #region Property
    public Vector3 position;
    public Quaternion rotation;
    public int id;
    public string name;
    public NPCColorEnum color;

    public float HP;
    /// <summary>
    /// 0 when no template is set, so AddHP's clamp then pins HP to 0.
    /// </summary>
    public float MAX_HP
    {
        get
        {
            return template != null ? template.stats.max_hp : 0;
        }
    }
    #endregion

    #region Link
    public NPCTemplate template;
    #endregion

    #region Method
    /// <summary>
    /// An existing pet (id not 0) is removed first, which raises its death events. In or on water
    /// the template must allow that medium or the bottom; on land it must be neither an underwater
    /// nor a swimming kind. A failed check shows a system message and returns before id is set,
    /// leaving no pet, although position, rotation, name and colour have already been overwritten.
    /// </summary>
    public void SetPet(string name, NPCColorEnum color, float hp, Vector3 position, Quaternion rotation)
    {
        if (id != 0)
            PetRemove();

        template = ParseObjects.instance.npcs.GetTemplateByName(name);
        var mask = LayerMask.GetMask(new string[] { "Terrain" });
        RaycastHit hit;
        var dir = UserControlPerson.instance.transform.forward;
        var ray = new Ray(position, dir);
        var result = Physics.Raycast(ray, out hit, template.properties.stopping_distance, mask);
        if (result)
        {
            if (template.tame.canUnderwater || template.tame.canSwim)
            {
                this.position = position;
            }
            else
            {
                this.position = position;
            }
        }
        else
        {
            this.position = position;
        }
        this.rotation = rotation;
        this.name = name;
        this.color = color;
        if (template == null)
            return;
        if (UserControlPerson.instance.m_Character.inWater && !template.tame.canUnderwater && !template.tame.canBottom)
        {
            WorldEvents.SystemMsg(Localization.GetText("#CannotDoItHere"));
            return;
        }
        if (UserControlPerson.instance.m_Character.onWater && !template.tame.canSwim && !template.tame.canBottom)
        {
            WorldEvents.SystemMsg(Localization.GetText("#CannotDoItHere"));
            return;
        }
        if (!UserControlPerson.instance.m_Character.inWater && !UserControlPerson.instance.m_Character.onWater)
        {
            if (template.tame.canUnderwater || template.tame.canSwim)
            {
                WorldEvents.SystemMsg(Localization.GetText("#CannotDoItHere"));
                return;
            }
        }
        // The squared stopping distance and four times that are the two arguments for the random
        // offset; e.g. a stopping distance of 2 gives 4 and 16.
        float radius = template.properties.stopping_distance;
        radius *= radius;
        // Up to ten tries: the first offset that NavMesh.SamplePosition maps onto the mesh within
        // spawn_radius is used, and if all fail the given position stays.
        for (int i = 0; i < 10; i++)
        {
            var randomPosition = position + MSystem.Utility.MyUtils.GetRandomPoint(radius, radius * 4);
            bool findPosition = NavMesh.SamplePosition(randomPosition, out var hitNav, template.properties.spawn_radius, NavMesh.AllAreas);

            if(findPosition)
            {
                this.position = hitNav.position;
                break;
            }


        }
        // id becomes non-zero only here, after every check has passed, which is what IsInit tests.
        id = template.npc_id;
        HP = hp;

        GPGSLogin.NewTameAnimals(id);
        WorldEvents.TameNewPet();
        WorldEvents.TamePetUpdateHP();
        MyAnalytics.DinoTame(template.name);
    }

    /// <summary>
    /// Only looks up the template again from the saved id and raises the tame events, keeping the
    /// loaded position and HP; scenes with usePet off skip it.
    /// </summary>
    public void Load()
    {
        if (!SceneIsland.instance.CurrentScene.usePet)
            return;
        template = ParseObjects.instance.npcs.GetTemplateById(id);
        WorldEvents.TameNewPet();
        WorldEvents.TamePetUpdateHP();
    }

    public bool IsInit
    {
        get
        {
            if (SceneIsland.instance.CurrentScene.usePet)
                return id != 0;
            return false;
        }
    }

    /// <summary>
    /// Does nothing while the admin infinite-stat flag is on. Example with max 50: HP 30 plus -40
    /// clamps to 0, writes 0 into the collection and calls PetDie; HP 30 plus 40 stops at 50 and
    /// only raises the HP update.
    /// </summary>
    public void AddHP(float count = 0)
    {
        if (PanelAdmin.InfinityStat)
            return;
        HP += count;
        HP = Mathf.Clamp(HP, 0, MAX_HP);

        MyPlayer.instance.petCollection.SetHP(template.name, HP);

        
        if (HP <= 0)
        {
            PetDie();
        }
        else
        {
            WorldEvents.TamePetUpdateHP();
        }

    }

    /// <summary>
    /// Damage of zero or less still costs 1 HP, so every hit counts.
    /// </summary>
    public void Attacked(UniqueObject obj, float damage)
    {
        if (damage <= 0)
            damage = 1;
        AddHP(-damage);
        WorldEvents.PetAttacked(obj);
    }

    /// <summary>
    /// Clears the pet without raising TamePetDie or logging analytics, and works when there is no
    /// SceneController, unlike PetDied.
    /// </summary>
    public void PetDieClose()
    {
        template = null;
        id = 0;
        HP = 0;
        WorldEvents.TamePetUpdateHP();
        if (SceneController.instance)
            SceneController.instance.panelInteractionTame.PetDie();
    }
    public void PetRemove()
    {
        PetDied();
    }
    public void PetDie()
    {
        MyAnalytics.DinoDied(template.name);
        PetDied();
    }

    /// <summary>
    /// TamePetDie gets the template before it is cleared, so listeners still see which pet it was.
    /// </summary>
    private void PetDied()
    {
        WorldEvents.TamePetDie(template);
        template = null;
        id = 0;
        HP = 0;
        WorldEvents.TamePetUpdateHP();
        SceneController.instance.panelInteractionTame.PetDie();
        SceneController.instance.EnableDinoButtons(false);
    }

    /// <summary>
    /// Builds a resource path from template name and colour, e.g. template X with colour NORMAL
    /// gives Materials/Dino/X_NORMAL.
    /// </summary>
    public string GetMaterialName()
    {
        return string.Format("Materials/Dino/{0}_{1}", template.name, color.ToString());
    }

    #endregion

    public PlayerPetType type = PlayerPetType.GUARD;
    public bool isRiding = false;
}
