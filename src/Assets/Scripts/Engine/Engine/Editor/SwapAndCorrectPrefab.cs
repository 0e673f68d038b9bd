/*
 * Places a copy of newTemplate beside every child, shifted by the offset between oldTemplate and
 * newTemplate, and leaves the originals in place.
 */
using MSystem.Utility;
using UnityEngine;


namespace WelneTo.Helper
{
	public class SwapAndCorrectPrefab : MonoBehaviour
	{
		public GameObject newTemplate;
		public GameObject oldTemplate;

		[ContextMenu( "Swap" )]
		public void Swap()
		{
			// Example: old at (0,1,0) and new at (0,0,0) give dif (0,1,0), so a child at (5,3,2)
			// gets a copy at (5,2,2).
			var dif = oldTemplate.transform.position - newTemplate.transform.position;
			// Read once, so copies appended under the same parent are not visited.
			var maxI = transform.childCount;

			for ( var i = maxI - 1;
				i >= 0;
				i-- )
			{
				var child = transform.GetChild( i );
				var go = Instantiate( newTemplate );
				go.transform.parent = child.transform.parent;
				go.transform.localScale = child.transform.localScale;
				go.transform.position = child.transform.position - dif;
				go.transform.rotation = child.transform.rotation;
			}
		}
	}
}
