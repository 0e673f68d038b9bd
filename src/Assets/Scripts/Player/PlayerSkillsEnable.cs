/*
 * Plays particle effects for skill events: a charge effect when a newly granted skill is active,
 * and a use effect when a skill is used. Both arrays are indexed by the skill's enum value, and
 * listeners are added in Start and removed in OnDestroy.
 */
using UnityEngine;

public class PlayerSkillsEnable : MonoBehaviour
{
	public ParticleSystem[] charge;
	public ParticleSystem[] particles;

	void Start ()
	{
		Events.instance.AddListener<EventNewSkill> (ActionNewSkill);
		Events.instance.AddListener<EventUseSkill> (ActionUseSkill);
	}

	void OnDestroy ()
	{
		Events.instance.RemoveListener<EventNewSkill> (ActionNewSkill);
		Events.instance.RemoveListener<EventUseSkill> (ActionUseSkill);
	}

	void ActionNewSkill(EventNewSkill res)
	{
		if(res.skill == SkillsEnum.OpenMap)
        {
			return;
        }
		int skill = (int)res.skill;
		bool isActive = MyPlayer.instance.skills.GetSkillActive (res.skill);
		if (isActive)
        {
			charge [skill].Play ();
        }
	}

	void ActionUseSkill(EventUseSkill res)
    {
		int skill = (int)res.skill;
		// A skill whose index lies past the particle array is ignored.
		if(skill < particles.Length)
        {
			particles[skill].Play ();
		}
	}
}
