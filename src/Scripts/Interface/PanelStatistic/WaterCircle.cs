/*
 * On each physics step keeps this particle effect under the player at height 35, playing it while
 * that height is at or below 39 and stopping it above.
 */
using UnityEngine;

public class WaterCircle : MonoBehaviour {
	public Transform player;
	public Transform water;
	Transform tr;
	ParticleSystem ps;
	Vector3 pos;

    void Start(){
		// The inspector value is replaced by the object tagged Player, so such an object must
		// exist when Start runs.
		player = GameObject.FindGameObjectWithTag ("Player").transform;
		tr = transform;
		ps = GetComponent<ParticleSystem> ();
    }

    void FixedUpdate () {
		pos = player.position;
		tr.position = new Vector3(player.position.x, 35, player.position.z);
		if(tr.position.y <= 39 && !ps.isPlaying){
			ps.Play ();
		}
		else if(tr.position.y > 39 && ps.isPlaying){
			ps.Stop ();
		}
	}
}
