/*
 * Moves every child of this object whose name contains strPrefix under the Groupe transform; other
 * children stay where they are.
 */
using System.Linq;
using UnityEngine;


namespace WelneTo.Helper
{
	public class SortToGrope : MonoBehaviour
	{
		public string strPrefix;
		public Transform Groupe;

		[ContextMenu( "Sort" )]
		public void Sort()
		{
			// Walking from the last index down keeps the remaining indices valid as moved children
			// leave this transform.
			var maxI = transform.childCount;
			for ( var i = maxI - 1;
				i >= 0;
				i-- )
			{
				var child = transform.GetChild( i );
				var par = GetParent( child );

				if ( par != null ) child.transform.parent = par;
			}
		}

		Transform GetParent( Transform child )
		{
			if ( child.name.Contains( strPrefix ) )
			{
					return Groupe;
			}
			return null;
		}
	}
}
