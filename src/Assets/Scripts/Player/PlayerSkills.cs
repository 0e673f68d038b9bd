/*
 * Holds three skill records indexed by the integer value of SkillsEnum, and exposes per-field get
 * and set accessors that all go through GetSkill. The constructor fills every slot, then seeds
 * energy and power defaults. Load swaps in a whole array, so later accessors read the loaded
 * records. ResetSkillTime copies a skill's cooldown into its time field.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PlayerSkills
{
	private const int SKILL_COUNT = 3;

	public PlayerSkill[] skills = new PlayerSkill[SKILL_COUNT];


	public PlayerSkills ()
	{
		skills = new PlayerSkill[SKILL_COUNT];
		for (int i = 0; i < skills.Length; i++) {
			skills [i] = new PlayerSkill ();
		}

		// Runs after the loop so each slot exists; these values overwrite the record's field
		// default of 20.
		SetSkillEnergy (SkillsEnum.Speed, 50);
		SetSkillEnergy (SkillsEnum.Heal, 100);
		SetSkillEnergy (SkillsEnum.Fireboll, 150);
		SetSkillPower(SkillsEnum.Fireboll, 100);
	}

	
	public void Load (PlayerSkill[] loadSkills)
	{
		skills = loadSkills;
	}

	public PlayerSkill GetSkill(SkillsEnum skill)
	{
		// The enum value is used directly as the array index, so a value past the array's end,
		// including after Load with a shorter array, throws IndexOutOfRangeException.
		int skillId = (int)skill;
		return skills[skillId];
	}

	public bool GetSkillActive (SkillsEnum skill)
	{
		return GetSkill(skill).active;
	}

	public void SetSkillActive (SkillsEnum skill, bool value)
	{
		GetSkill(skill).active = value;
	}

	public bool GetSkillEnabled (SkillsEnum skill)
	{
		return GetSkill(skill).enabled;
	}

	public void SetSkillEnabled (SkillsEnum skill, bool value)
	{
		GetSkill(skill).enabled = value;
	}

	public float GetSkillPower (SkillsEnum skill)
	{
		return GetSkill(skill).power;
	}

	public void SetSkillPower (SkillsEnum skill, float value)
	{
		GetSkill(skill).power = value;
	}

	public float GetSkillEnergy (SkillsEnum skill)
	{
		return GetSkill(skill).energy;
	}

	public void SetSkillEnergy (SkillsEnum skill, float value)
	{
		GetSkill(skill).energy = value;
	}

	public float GetSkillCoolDown (SkillsEnum skill)
	{
		return GetSkill(skill).coolDown;
	}

	public float GetSkillTime (SkillsEnum skill)
    {
		return GetSkill(skill).time;
	}

	public void SetSkillTime (SkillsEnum skill, float value)
    {
		GetSkill(skill).time = value;
	}

	public void ResetSkillTime (SkillsEnum skill)
    {
		GetSkill (skill).time = GetSkillCoolDown(skill);
	}

	public int GetSkillAll()
	{
		return skills.Length;
	}

	/// <summary>
	/// Differs from the bool getter only by having no parameter; counts the records whose active
	/// flag is set.
	/// </summary>
	public int GetSkillActive()
    {
		int count = 0;
		foreach (PlayerSkill skill in skills) {
			if(skill.active)
            {
				count++;
            }
        }
		return count;
    }
}






[System.Serializable]
public class PlayerSkill
{
    public bool active;
	public bool enabled;
	public float power = 20;
	public float energy = 20;
	public float coolDown = 20;
	public float time = 20;
}
