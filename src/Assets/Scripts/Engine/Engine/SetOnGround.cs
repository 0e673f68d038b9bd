/*
 * Moves objects straight down onto whatever a downward ray from them hits first, then sinks them
 * by coeff, changing only the y coordinate. Set handles every child, SetThis the object itself.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SetOnGround : MonoBehaviour {

    public float coeff = 0.5f;

	[ContextMenu( "Set" )]
	public void Set()
    {
        for ( int i = 0; i < transform.childCount; i++ )
        {
            var child = transform.GetChild(i);
            RaycastHit hit;
            // Children with nothing below them are left unchanged.
            if ( !Physics.Raycast( child.position, Vector3.down, out hit, Mathf.Infinity ) ) continue;
            Debug.Log( hit.transform.name + " " + hit.transform.position.y );
            // Example: a hit at y 12 with coeff 0.5 puts the child at y 11.5.
            child.position = new Vector3( child.position.x, hit.point.y - coeff, child.position.z );
        }
	}

	[ContextMenu( "SetThis" )]
	public void SetThis()
	{
		RaycastHit hit;
		if ( !Physics.Raycast( transform.position, Vector3.down, out hit, Mathf.Infinity ) ) return;
		Debug.Log( hit.transform.name + " " + hit.transform.position.y );
		transform.position = new Vector3( transform.position.x, hit.point.y - coeff, transform.position.z );
	}

}
