/*
 * Marks a group whose Type SetUniqueIdResources assigns to child resources.
 */
using SurvivalClient.EditorHelper;
using UnityEngine;


namespace SurvivalClient.EditorHelper
{
	public class UniqueIdGroupResources : MonoBehaviour
	{
		public int Type;
	}
}
