/*
 * Chooses whether a wall shows a straight beam, a corner piece or nothing by casting rays right,
 * left and backward. Each ray returns 0, 1 for a House-tagged collider named with "Wall", or 2 for
 * another beam, which it stores in collBeam. If any ray reaches another beam, this one hides and
 * asks that beam to update. Otherwise a wall only on the right or only on the left gives a corner
 * rotated 0 or -90 degrees, and any other wall combination gives a straight beam. The box collider
 * is on only while a piece is visible.
 */
using UnityEngine;

namespace Survival.Building {
public class WallBeam : MonoBehaviour
{
	public GameObject goAngle;
	public GameObject goBeam;
	/// <summary>
	/// The back ray starts dist/3 ahead and runs 1.5×dist backward, covering about 0.33 in front to
	/// 1.17 behind.
	/// </summary>
	private float dist = 1f;
	private WallBeam collBeam;
	BoxCollider BC;
	
	int rightResult;
	int leftResult;
	int backResult;
	
	
	void Awake()
	{
		BC = GetComponent<BoxCollider>();
	}
	public void DisableBeam()
	{
		SetActiveBeam(0);
		BC.enabled = false;
	}
	public void UpdateBeam()
	{
		Vector3 origin = transform.position;
		
	    rightResult = ChechRay(origin, transform.right, dist, Color.green);			
	    leftResult = ChechRay(origin, -(transform.right), dist, Color.red);			
	    backResult = ChechRay(origin + transform.forward* dist/3, -(transform.forward), dist* 1.5f, Color.white);	
		// Everything is hidden first, so when no ray finds a wall nothing stays shown.
		SetActiveBeam(0);
	    if (rightResult == 2 || leftResult == 2 || backResult == 2 )
	    {
	    	SetActiveBeam(0);
	    	BC.enabled = false;
			collBeam.UpdateBeam();
	    }
	    else if (rightResult != 0 || leftResult != 0 || backResult != 0)
	    {
			// collBeam keeps the beam found in any earlier call, so once another beam has been
			// seen, this branch leaves both pieces hidden.
			if(!collBeam)
			{
			    if (rightResult == 1 && leftResult == 0 && backResult == 0)
		    	{
			    	
			    	SetActiveBeam(2);
					goAngle.transform.localRotation = Quaternion.Euler(0, 0, 0);
					
		    	}
		    	else if (rightResult == 0 && leftResult == 1 && backResult == 0)
		    	{
					SetActiveBeam(2);
					goAngle.transform.localRotation = Quaternion.Euler(0, -90, 0);
					
		    	}
				else
				{
					SetActiveBeam(1);
				}
			}
	    }
		if(goBeam.activeSelf || goAngle.activeSelf)
		{
			BC.enabled = true;
		}
		else
		{
			BC.enabled = false;
		}
	}
	
	/// <summary>
	/// Code 0 hides both pieces, 1 shows the straight beam, and 2 shows the corner, falling back to
	/// the straight beam when goAngle is unset.
	/// </summary>
	void SetActiveBeam(int i)
	{
        switch (i)
        {
            case 0:
                goBeam.SetActive(false);
                goAngle.SetActive(false);
                break;
            case 1:
                goBeam.SetActive(true);
                goAngle.SetActive(false);
                break;
            case 2:
                goBeam.SetActive(false);
                if (goAngle)
                {
                    goAngle.SetActive(true);
                }
                else
                {
                    goBeam.SetActive(true);
                }
                break;
        }
	}
	
	int ChechRay(Vector3 Orig, Vector3 Direct, float dis, Color color)
	{
		Ray r = new Ray(Orig,Direct);
		int back = 0;
		RaycastHit[] hits;
		hits = Physics.RaycastAll(r, dis);
		// A beam hit ends the scan with 2. A wall hit sets 1 but scanning continues, so a beam
		// later in the list still wins.
		foreach(RaycastHit hit in hits)
		{
			if(hit.collider.tag.CompareTo("House") == 0)
			{
				if(hit.collider.name.Contains("Wall"))
				{
					back = 1;
				}
			}
			else if(hit.collider.tag.Contains("HouseWallBean") && !hit.collider.gameObject.Equals(gameObject))
			{
				collBeam = hit.collider.gameObject.GetComponent<WallBeam>();
				back = 2;
				break;
			}
		}
		return back;
	}
}

}
