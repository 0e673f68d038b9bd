/*
 * Each physics step, points this object's forward along the camera's forward, using the main
 * camera cached in Start.
 */
using UnityEngine;

public class LookAtCamera : MonoBehaviour
{
	private bool _isVisible;
	public bool FollowY;
    private Transform _cameraTransform;

	private float _modeDistance = 350;

	void Start()
	{
		_cameraTransform = Camera.main.transform;
    }

	void FixedUpdate()
	{
		if (_cameraTransform == null)
		{
			return;
		}

		var cameraPosition = _cameraTransform.position;
		cameraPosition.y = transform.position.y;

		var lookAtCameraPos = Vector3.zero;
		if (FollowY)
		{
			lookAtCameraPos = _cameraTransform.forward;
		}
		else
		{
			// Without FollowY the object keeps its own vertical forward component and takes only
			// the camera's horizontal direction.
			lookAtCameraPos = new Vector3(_cameraTransform.forward.x, transform.forward.y, _cameraTransform.forward.z);
		}
		transform.forward = lookAtCameraPos;
	}

	void OnBecameVisible()
	{
		_isVisible = true;
	}

	void OnBecameInvisible()
	{
		_isVisible = false;
	}
}
