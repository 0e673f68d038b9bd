/*
 * Replaces objects with Template instances that copy world position, rotation and local scale.
 * Swap works on this object's children and carries over their UniqueObject typeId and uniqueId.
 * SwapFromParent renames the existing children to OLD, then builds copies under this object from
 * the children of Parent. DeltaScale logs the children's average local scale.
 */
using SurvivalClient.EditorHelper;
using UnityEngine;


namespace WelneTo.Helper
{
	public class SwapOnPrefab : MonoBehaviour
	{

		public GameObject Template;
		public Transform Parent;

		[ContextMenu( "Swap" )]
		public void Swap()
		{
			// The count is read once, so instances appended under the same parent are skipped;
			// walking backwards keeps lower indices valid after a child is destroyed.
			var maxI = transform.childCount;
			for ( var i = maxI - 1;
				i >= 0;
				i-- )
			{
				var child = transform.GetChild( i );
				var go = Instantiate( Template );
				go.transform.parent = child.transform.parent;
				go.transform.position = child.transform.position;
				go.transform.rotation = child.transform.rotation;
				go.transform.localScale = child.transform.localScale;

				var unqId = child.GetComponent <UniqueObject>( );
				var unqIdNew = go.GetComponent <UniqueObject>( );
				if ( unqId != null && unqIdNew != null )
				{
					unqIdNew.typeId = unqId.typeId;
					unqIdNew.uniqueId = unqId.uniqueId;
				}

				// In the Windows editor the originals stay beside the new objects. Elsewhere the
				// copy takes the template's name, dropping "(Clone)", and the original is
				// destroyed.
				if ( Application.platform != RuntimePlatform.WindowsEditor )
				{
					go.name = Template.name;
					DestroyImmediate( child.gameObject );
				}
			}
		}


		[ContextMenu( "SwapFromParent" )]
		public void SwapFromParent()
		{
			var maxI = transform.childCount;
			for ( var j = 0;
				j < maxI;
				j++ )
			{
				// Existing children are only renamed, not removed, so they can be told apart from
				// the new instances added below.
				transform.GetChild( j ).name = "OLD";
			}

			maxI = Parent.childCount;


			for ( var i = maxI - 1;
				i >= 0;
				i-- )
			{
				var child = Parent.GetChild( i );
				var go = Instantiate( Template );
				go.transform.parent = this.transform;
				go.transform.position = child.transform.position;
				go.transform.rotation = child.transform.rotation;
				go.transform.localScale = child.transform.localScale;
			}
		}
        [ContextMenu("Delta Scale")]
        public void DeltaScale()
        {
            var maxI = transform.childCount;
            var scale = Vector3.zero;
            for (var i = maxI - 1;
                i >= 0;
                i--)
            {
                var child = transform.GetChild(i);
                scale += child.transform.localScale;
            }
            // Average of the children's local scales; for example, scales 1 and 3 give 2.
            scale /= maxI;

            Debug.Log(this.name + " " + maxI + " " + scale);
        }
	}
}
