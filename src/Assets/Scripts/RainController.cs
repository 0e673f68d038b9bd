/*
 * Moves a rain particle emitter and rain sound along with the player. It eases the rain amount
 * toward the Intensity set in the inspector and the fog range toward FogRange. A check once a
 * second for a roof overhead, or for the player being in water, forces the rain amount to zero
 * while either holds.
 */
using System;

using UnityEngine;

public class RainController : MonoBehaviour
{
	private ParticleSystem ps;
    private const float IntensityMax = 2000;
	[Range(0, IntensityMax)]
	public float Intensity;
	
	public AverageFPS AFPS;
	
	[HideInInspector] public float intensity;
	[Space]
	public float FogRange;

    private bool roof;
	private bool rain;



	public MySound sndRain;


	void Start()
	{
		ps = transform.GetChild(0).GetComponent<ParticleSystem>();
		FogRange = 1;
		AFPS.RangeFog = 1;
    }

	void FixedUpdate()
	{		
		// Lerping by deltaTime/5 each step closes only a small part of the gap, so changes build
		// up over several seconds.
		intensity = roof ? 0 : Mathf.Lerp(intensity, Intensity, Time.deltaTime/5);
		
		if (MyGameManager.fog)
		{
			AFPS.RangeFog = Mathf.Lerp(AFPS.RangeFog, FogRange, Time.deltaTime/5);
	        AFPS.UpdateFog();
		}	     
			
        transform.position = SceneIsland.instance.player.position + Vector3.up * 10 + SceneIsland.instance.player.forward * -5;
        transform.rotation = Quaternion.Euler(0, SceneIsland.instance.player.eulerAngles.y, 0);

        var emission = ps.emission;
		
		
		if (intensity > 10)
		{		
			// Volume scales with the rain amount: 1000 of the 2000 maximum gives 0.5.
			sndRain.localVolume = 1 * (intensity / IntensityMax);
			sndRain.audio.volume = MySound.volume * sndRain.localVolume;
	      
			emission.rate = intensity;
			
	
		  if ((!rain) && (!roof))
		  {
		  	sndRain.play(0);
		  	rain = true;
	      	StartCoroutine(RoofCheck());
		  }
	      
		}
		else
		{
		  // Under a roof the sound and the roof check keep running, so the check can notice when
		  // the player leaves the shelter.
		  if (rain && !roof)
		  {
		  	sndRain.localVolume = 0;
	      	sndRain.stop();
		  	rain = false;
	      	StopAllCoroutines();
		  }
		  
		  emission.rate = 0;
		 }
    }


	private float ChechRoofDist = 15.5f;

	
	
	private System.Collections.IEnumerator RoofCheck()
    {
        while(true)
        {
            // Casts straight up for 15.5 units from one unit above the player's position.
            roof = Physics.Raycast(SceneIsland.instance.player.position + Vector3.up, Vector3.up, ChechRoofDist);
			
			if(!roof)
            {
				roof = UserControlPerson.instance.m_Character.inWater;
			}
			
            yield return new WaitForSeconds(1);
        }
    }
}
