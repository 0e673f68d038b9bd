/*
 * Altar that grants a skill. On load it stays active only while the player lacks its skill, and
 * activation unlocks the skill, posts a message and a new-skill event, then disables itself.
 */
using UnityEngine;

public class AltarController : MonoBehaviour
{
	public SkillsEnum skill;
	public ParticleSystem spiral;

    void Start()
    {
		Load();
    }

	public void Load()
	{
		// OpenMap altars set no skill, so they are left as placed when loading.
		if (skill != SkillsEnum.OpenMap)
		{
			SetActive(!MyPlayer.instance.skills.GetSkillActive(skill));
		}
	}

	public void ActivateButton()
    {
		if (skill == SkillsEnum.OpenMap)
		{
			WorldEvents.SystemMsg(Localization.GetText("#MapPartOpen"));
		}
		else
		{
			MyPlayer.instance.skills.SetSkillActive(skill, true);
			WorldEvents.SystemMsg(Localization.GetText("#NewSkillUnlock"));
		}

		WorldEvents.NewSkill(skill);
		spiral.Stop();
		SetActive(false);
	}

    private void SetActive(bool value)
    {
        var cols = GetComponents<Collider>();
        foreach (var col in cols)
        {
            if (col.isTrigger)
            {
                col.enabled = value;
            }
        }

        // Trigger colliders on children are switched too; non-trigger colliders keep their state.
        cols = GetComponentsInChildren<Collider>();
        foreach (var col in cols)
        {
            if (col.isTrigger)
            {
                col.enabled = value;
            }
        }

		if (value)
		{
			spiral.Play();
		}
		else
		{
			spiral.Stop();
		}

        enabled = value;
    }
}
