/*
 * Removes near-duplicate children: in each pair closer than 1 unit the later child is destroyed,
 * and the total is logged.
 */
using UnityEngine;

public class ChechPosition : MonoBehaviour {

	[ContextMenu( "Check" )]
	public void Check()
	{
        int count = 0;
		for ( int i = 0; i < transform.childCount; i++ )
		{
			var pos = transform.GetChild(i).position;
			for ( int j = i + 1; j < transform.childCount; j++ )
			{
				var child = transform.GetChild(j);
				var posChild = child.position;
				var dist = Vector3.Distance(pos, posChild);
				if (dist<1)
				{
					count++;
					Object.DestroyImmediate( child.gameObject );
					// DestroyImmediate shifts later children down one index, so the same index is
					// checked again.
					j--;
				}
			}
		}
        Debug.Log("Check end. Destroy: " + count);
	}

}
