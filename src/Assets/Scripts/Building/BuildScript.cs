/*
 * Runs an in-game building mode. A placement preview comes from an object pool and follows the
 * point under the screen centre each frame. The player can rotate it in 90-degree steps, then
 * either send it to the player as a build request or discard it. In delete mode, a pointer press
 * selects a "House"-tagged block instead. The byte BuildType holds the mode: 0–7 are placeable
 * categories taken from substrings of the item name, 254 is move and 255 is delete. SetBuildType
 * is the entry point that switches modes, and BuildingSpawn separately rebuilds saved buildings
 * from templates.
 */
using UnityEngine;
using UnityEngine.UI;
using Survival.Building;
using WelneTo;

public class BuildScript : MonoBehaviour
{
	/// <summary>
	/// Maximum ray length for placement and delete picking. It is also the starting minimum in
	/// GetMinHit, so hits farther than 8 units are never chosen.
	/// </summary>
	const float RAY_DIST = 8;
	public Button btnAccept;
	public Button btnRotate;
	public Button btnDelete;
	/// <summary>
	/// The pooled preview block that follows the screen centre, or null when nothing is being
	/// placed.
	/// </summary>
	BuildBlock moveObjects = null;
	/// <summary>
	/// Set two ways: by placement raycasts to the block under the preview, or by delete mode to the
	/// selected block.
	/// </summary>
	BuildBlock clickObject = null;
	/// <summary>
	/// Starts at 1, but OnEnable switches straight to move mode (254).
	/// </summary>
	private byte BuildType = 1;
	private string selectItemName = string.Empty;
	/// <summary>
	/// Enabling and disabling both reset to move mode, which returns any preview to the pool and
	/// clears the selection.
	/// </summary>
	private void OnEnable()
	{
		SetBuildTypeMove();
	}
	private void OnDisable()
	{
		SetBuildTypeMove();
	}
	private void Update()
	{
		// The preview is not moved in delete mode (255). Otherwise it snaps every frame to the
		// cell found under the screen centre.
		if(BuildType >= 0 && BuildType <= 254 && moveObjects != null)
		{
			moveObjects.transform.position = FindSetPos();
		}
	}
	/// <summary>
	/// Only delete mode reacts to a press, using the press position to pick which block is
	/// selected.
	/// </summary>
	public void OnPointerDown(UnityEngine.EventSystems.PointerEventData eventData)
	{
		if(BuildType == 255)
		{
			FindDestroyObj(Input.mousePosition);
		}
	}
	public void SetBuildType(string str)
	{
		// Choosing "delete" again while a block is already selected in delete mode goes back to
		// move mode, and that call clears the selection.
		if(BuildType == 255 && str.CompareTo("delete") == 0 && clickObject != null)
		{
			SetBuildTypeMove();
			return;
		}
		// Any existing preview is returned before the new mode is set, so at most one preview
		// exists at a time.
		CencleMoveObject();
		selectItemName = str;
		
		BuildType = FindBuildType(selectItemName);
		if(clickObject)
		{
			clickObject.Select(false);
			clickObject = null;
		}
		
		if(moveObjects)
		{
			moveObjects.Select(false);
		}
		// Placeable categories turn on all three buttons and spawn a preview. Move and delete
		// leave only the delete button usable.
		if(BuildType >= 0 && BuildType < 254)
		{
			btnAccept.interactable = true;
			btnDelete.interactable = true;
			btnRotate.interactable = true;
			InstantiateObject();
		}
		else
		{
			btnAccept.interactable = false;
			btnDelete.interactable = true;
			btnRotate.interactable = false;
		}
	}
	
	public void SetBuildTypeMove()
	{
		SetBuildType("move");
	}
	private void InstantiateObject()
	{
		if(moveObjects)
		{
			moveObjects.Select(false);
		}
		GameObject go = PullObjects.Get(selectItemName);
		go.SetActive(true);
		moveObjects = go.GetComponent<BuildBlock>();
		// The third argument is a random int in [0, int.MaxValue).
		moveObjects.MyInit(BuildType, selectItemName, Random.Range(0, int.MaxValue));
		moveObjects.transform.position = FindPointOnMap(Camera.main.transform.forward);
		// Flagged invalid here. The next Update raycast clears the flag if it hits House or Map
		// geometry.
		moveObjects.isInvalidPos = true;
	}
	public void AcceptMoveObject()
	{
		// TouchEnd runs first, so the preview is parented and BuildObject is called before the
		// build request reads its position and host.
		TouchEnd();
		if(moveObjects)
		{
			AcceptMoveObjectBuild();
			BuildType = 254;
		}
	}
	void TouchEnd()
	{
		if(moveObjects)
		{
			// Category 2 (names containing "Window" or "Door") is attached as a child of the block
			// it was placed on.
			if(BuildType == 2 && clickObject)
			{
				moveObjects.transform.parent = clickObject.transform;
			}
			clickObject = null;
			moveObjects.BuildObject();
		}
	}
	void AcceptMoveObjectBuild()
	{
		// Only a position the block reports as buildable sends a request. The request carries the
		// item id, the host block id, the real position and the yaw truncated to whole degrees.
		if(moveObjects.canBuild)
		{
			int id = ParseObjects.instance.items.GetIdByName(moveObjects.name);
			int clickObjId = moveObjects.GetClickObjectId();
			Vector3 built_pos = moveObjects.GetRealPosition();
			int rotation = (int)moveObjects.GetRotation().eulerAngles.y;
			
			MyPlayer.instance.BuildingSpawn(id, clickObjId, built_pos, rotation);
		}
		// The preview goes back to the pool whether or not a build was requested.
		PullObjects.Return(moveObjects.gameObject, false);
		moveObjects = null;
		SetBuildTypeMove();
	}
	public void CencleMoveObject()
	{
		if(moveObjects)
		{
			PullObjects.Return(moveObjects.gameObject, true);
			moveObjects = null;
		}
		BuildType = 254;
	}
	public void RotateMoveObject()
	{
		if(moveObjects)
		{
			// Manual rotation turns off autorotat, then adds 90° about Y, so four presses return
			// to the starting heading.
			moveObjects.autorotat = false;
			Vector3 v = moveObjects.transform.rotation.eulerAngles;
			v.y += 90;
			moveObjects.transform.rotation = Quaternion.Euler(v);
		}
	}
	/// <summary>
	/// Rebuilds a saved building. The template's buildingId maps to a prefab name, the name is
	/// categorised, and the object is taken from the pool. It is then parented, placed at the
	/// stored position and heading, activated and loaded.
	/// </summary>
	public BuildBlock BuildingSpawn(BuildingTemplate buildTemp, Transform parent)
	{
		string prefabName = ParseObjects.instance.items.GetNameById(buildTemp.buildingId);
		byte bt = FindBuildType(prefabName);
		if(bt >= 0)
		{
			GameObject creation = PullObjects.Get(prefabName);
			creation.transform.parent = parent;
			
			creation.transform.position = buildTemp.pos;
			creation.transform.rotation = Quaternion.Euler(0, buildTemp.heading, 0);
			
			creation.SetActive(true);
			BuildBlock bl = creation.GetComponent<BuildBlock>();
			bl.LoadObject(bt, prefabName, buildTemp);
			return bl;
		}
		MyDebug.LogError("BuildingSpawn " + prefabName + " " + buildTemp.buildingUniqueId + "  " + buildTemp.buildingId);
		return null;
	}
	/// <summary>
	/// Categories are tested in a fixed order with substring matches, and the first match wins. For
	/// example, "WallDoor" matches the wall list (1) before the window list (2), while
	/// "WallInterior" is kept out of walls and reaches 6. A name that matches no list returns 255.
	/// </summary>
	private byte FindBuildType(string buildingName)
	{
		byte type = 0;
		string[] arrFoundation = {"Foundation", "Stairs", "Firecamp", "Bonfire", "Tannery", "Smeltery", "Sawmill", "ChristmasTree"};
		if(FindInStringArray(buildingName, arrFoundation))
		{
			return type;
		}
		type = 1;
		string[] arrWall = {"Wall", "WallDoor", "WallWindow", "HalfWall", "Fence"};
		if(FindInStringArray(buildingName, arrWall) && !buildingName.Contains("WallInterior"))
		{
			return type;
		}
		type = 2;
		string[] arrWindow = {"Window", "Door"};
		if(FindInStringArray(buildingName, arrWindow))
		{
			return type;
		}
		type = 3;
		string[] arrBlock = {"Floor"};
		if(FindInStringArray(buildingName, arrBlock))
		{
			return type;
		}
		type = 4;
		string[] arrRoof = {"Roof"};
		if(FindInStringArray(buildingName, arrRoof))
		{
			return type;
		}
		type = 5;
		string[] arrBigInterior = {"BigInterior"};
		if(FindInStringArray(buildingName, arrBigInterior))
		{
			return type;
		}
		type = 6;
		string[] arrWallInterior = {"WallInterior"};
		if(FindInStringArray(buildingName, arrWallInterior))
		{
			return type;
		}
		type = 7;
		string[] arrSmallInterior = {"SmallInterior"};
		if(FindInStringArray(buildingName, arrSmallInterior))
		{
			return type;
		}
		type = 255;
		string[] delete = {"delete"};
		if(FindInStringArray(buildingName, delete))
		{
			return type;
		}
		type = 254;
		string[] move = {"move"};
		if(FindInStringArray(buildingName, move))
		{
			return type;
		}
		return 255;
	}
	/// <summary>
	/// True if any term occurs inside findIn as a case-sensitive substring. An empty searchList
	/// gives false.
	/// </summary>
	private bool FindInStringArray(string findIn, string[] searchList)
	{
		foreach(string findTerm in searchList)
		{
			if(findIn.Contains(findTerm))
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// A first House hit selects its block and a hit on the same block reselects it. A different
	/// block moves the selection, and a miss or a non-House hit clears it.
	/// </summary>
	private void FindDestroyObj(Vector3 ClickPos)
	{
		Ray ray = Camera.main.ScreenPointToRay (ClickPos);
		RaycastHit hit;
		if(Physics.Raycast(ray, out hit, RAY_DIST) && hit.collider.CompareTag("House"))
		{
			if(clickObject == null)
			{
				clickObject = GetBuildBlock(hit.collider);
				if(clickObject)
					clickObject.Select(true);
			}
			else if(GetBuildBlock(hit.collider).Equals(clickObject))
			{
				clickObject.Select(true);
			}
			else
			{
				clickObject.Select(false);
				clickObject = GetBuildBlock(hit.collider);
				clickObject.Select(true);
			}
		}
		else if(clickObject)
		{
			clickObject.Select(false);
			clickObject = null;
		}
	}
	private Vector3 FindSetPos()
	{
		// Casts from the screen centre, then lets the block snap the point to its grid through
		// GetCellPos.
		Vector3 pos = FindPointOnMap(MApplication.instance.ScreenCenter);
		BuildBlock bb = moveObjects.GetComponent<BuildBlock>();
		return bb ? bb.GetCellPos(pos) : pos;
	}
	private Vector3 FindPointOnMap(Vector3 ClickPos)
	{
		// Uses the nearest House or Map hit that is not the preview itself. A House hit also
		// records the host block, taken from the collider or its parent, and passes it to the
		// preview. With no usable hit, the preview is flagged invalid and the input vector is
		// returned as the position.
		Ray ray = Camera.main.ScreenPointToRay (ClickPos);
		RaycastHit[] hits;
		hits = Physics.RaycastAll(ray, RAY_DIST);
		RaycastHit ObjHit = GetMinHit(hits);
		if(ObjHit.collider != null)
		{
			if(ObjHit.collider.tag.CompareTo("House") == 0)
			{
				clickObject = ObjHit.collider.GetComponent<BuildBlock>();
				if(clickObject == null)
				{
					clickObject = ObjHit.transform.parent.GetComponent<BuildBlock>();
				}
				moveObjects.SetClickObj(clickObject);
			}
			moveObjects.isInvalidPos = false;
			return ObjHit.point;
		}
		else
		{
			moveObjects.isInvalidPos = true;
			return ClickPos;
		}
	}
	private RaycastHit GetMinHit(RaycastHit[] hits)
	{
		// A default RaycastHit has a null collider, which FindPointOnMap treats as "no hit".
		RaycastHit backHit = new RaycastHit();
		float minDist = RAY_DIST;
		for(int i=0; i<hits.Length; i++)
		{
			string str = hits[i].collider.tag;
			if(str.CompareTo("House") == 0 || str.CompareTo("Map") == 0)
			{
				// The preview's own collider is skipped so it never lands on itself.
				if(!moveObjects || (moveObjects && !hits[i].collider.gameObject.Equals(moveObjects.gameObject)))
				{
					float dist = Vector3.Distance(Camera.main.transform.position, hits[i].point);
					if(dist < minDist)
					{
						minDist = dist;
						backHit = hits[i];
					}
				}
			}
		}
		return backHit;
	}
	/// <summary>
	/// Looks on the collider first, then up its parent chain, and returns null when neither has a
	/// BuildBlock.
	/// </summary>
	BuildBlock GetBuildBlock(Collider collider)
	{
		BuildBlock obj = null;
		obj = collider.GetComponent<BuildBlock>();
		if(obj)
		{
			return obj;
		}
		obj = collider.GetComponentInParent<BuildBlock>();
		if(obj)
		{
			return obj;
		}
		return obj;
	}
}
