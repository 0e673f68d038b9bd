using UnityEngine;

namespace Survival.Building {
public class WallBeam : MonoBehaviour
{
	public GameObject goAngle;
	public GameObject goBeam;
	private float dist = 1f;
	private WallBeam collBeam;
	BoxCollider BC;
	
	int Res1;
	int Res2;
	int Res3;
	
	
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
		
	    Res1 = ChechRay(origin, transform.right, dist, Color.green);			
	    Res2 = ChechRay(origin, -(transform.right), dist, Color.red);			
	    Res3 = ChechRay(origin + transform.forward* dist/3, -(transform.forward), dist* 1.5f, Color.white);	
		SetActiveBeam(0);
	    if (Res1 == 2 || Res2 == 2 || Res3 == 2 )
	    {
	    	SetActiveBeam(0);
	    	BC.enabled = false;
			collBeam.UpdateBeam();
	    }
	    else if (Res1 != 0 || Res2 != 0 || Res3 != 0)
	    {
			if(!collBeam)
			{
			    if (Res1 == 1 && Res2 == 0 && Res3 == 0)
		    	{
			    	
			    	SetActiveBeam(2);
					goAngle.transform.localRotation = Quaternion.Euler(0, 0, 0);
					
		    	}
		    	else if (Res1 == 0 && Res2 == 1 && Res3 == 0)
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
		foreach(RaycastHit hit in hits)
		{
			if(hit.collider.tag.CompareTo("House") == 0)
			{
				string ss = hit.collider.name;
				if(ss.Contains("Wall"))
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
