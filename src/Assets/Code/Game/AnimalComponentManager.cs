/*
 * Holds an animal's child parts and refreshes its overhead indicators every frame from the
 * wild-animal controller and the player's distance. It also turns a wild animal into the player's
 * pet. Init fills the references once, whether it is called from Awake or from SetPet. SetPet
 * clears npc, so Update stops refreshing the indicators from then on.
 */
using UnityEngine;

// Части животного: звук, радар целей, точка посадки, ватерлиния, значки над головой; дикое животное -> питомец
public class AnimalComponentManager : MonoBehaviour
{
	public NPCSound snd;
	public AnimalsAutoTarget autoTarget;
	public Transform SwimWaterLine;
	public Transform ridePositions;
	public Vector3 CameraOffset = new Vector3(0f, 2f, -6f);
	private PanelAnimalIndicators indicators;
	private NPCAnimalController npc;
	/// <summary>
	/// A value of -1 means the collider's original radius has not been stored yet.
	/// </summary>
	private float ccRadius = -1f;
	private bool isInit;

	void Awake()
	{
		Init();
	}

	void Init()
	{
		if (isInit)
		{
			return;
		}
		isInit = true;
		// A reference set in the inspector is kept unless a child has its own component, which
		// replaces it.
		NPCSound ownSnd = GetComponentInChildren<NPCSound>(true);
		if (ownSnd != null)
		{
			snd = ownSnd;
		}
		AnimalsAutoTarget ownTarget = GetComponentInChildren<AnimalsAutoTarget>(true);
		if (ownTarget != null)
		{
			autoTarget = ownTarget;
		}
		indicators = GetComponentInChildren<PanelAnimalIndicators>(true);
		npc = GetComponent<NPCAnimalController>();
	}

	void Update()
	{
		// The frame is skipped if any piece is missing, if the controller is disabled, or if the
		// island has no player.
		if (indicators == null || npc == null || !npc.enabled || npc.template == null || npc.animalObject == null
		    || SceneIsland.instance == null || SceneIsland.instance.player == null)
		{
			return;
		}
		float distance = Vector3.Distance(SceneIsland.instance.player.position, transform.position);
		indicators.SetIndicatorState(distance, npc.state, npc.template.ai.type, npc.animalObject, (int)npc.template.stats.max_hp);
	}

	public void DecreaseCharacterControllerRadius(int divider)
	{
		CharacterController cc = GetComponent<CharacterController>();
		if (cc == null || divider <= 0)
		{
			return;
		}
		// The original radius is saved once, so every call divides that original. A radius of 0.6
		// with divider 3 gives 0.2; a later call with divider 2 gives 0.3, not 0.1.
		if (ccRadius < 0f)
		{
			ccRadius = cc.radius;
		}
		cc.radius = ccRadius / divider;
	}

	// Дикое животное становится питомцем игрока: мозг дикого снимается, цели - дикие животные
	public PetController SetPet()
	{
		// Init is called here in case SetPet runs before Awake.
		Init();
		foreach (NPCAnimalController wild in GetComponents<NPCAnimalController>())
		{
			wild.enabled = false;
			// The controller is disabled first so that it stops at once, because Destroy takes
			// effect only at the end of the frame.
			Destroy(wild);
		}
		npc = null;
		AnimalObject animalObject = GetComponent<AnimalObject>();
		if (animalObject != null)
		{
			Destroy(animalObject);
		}
		AnimalFlying flying = GetComponent<AnimalFlying>();
		if (flying != null)
		{
			flying.enabled = false;
		}
		if (indicators != null)
		{
			indicators.gameObject.SetActive(false);
		}
		gameObject.tag = "PlayerPet";
		if (autoTarget != null)
		{
			// The pet's targets become Animals only, and its resource list is emptied.
			autoTarget.Targets = new string[] { "Animals" };
			autoTarget.Resources.Clear();
		}
		if (GetComponent<CharacterController>() == null)
		{
			gameObject.AddComponent<CharacterController>();
		}
		if (GetComponent<Rigidbody>() == null)
		{
			gameObject.AddComponent<Rigidbody>().useGravity = false;
		}
		PetController pet = GetComponent<PetController>();
		if (pet == null)
		{
			pet = gameObject.AddComponent<PetController>();
		}
		pet.enabled = true;
		// The template is read from MyPlayer.instance.pet, so that must be set before SetPet is
		// called.
		pet.SetTemplate(MyPlayer.instance.pet.template);
		return pet;
	}
}
