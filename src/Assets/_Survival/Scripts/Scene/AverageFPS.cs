/*
 * Tracks a smoothed frame rate and applies the camera view distance to the far clip plane, the
 * shadow distance and weather-dependent fog. SetCameraDistance stores the clamped distance both
 * locally and in MyGameManager. UpdateFog then reads the local copy to size clear-weather fog.
 */
using UnityEngine;

public class AverageFPS : MonoBehaviour
{

	private const float CHECK_FPS_DELAY = 1f;
	private const float TARGET_FPS = 15f;
	private const int STEP_CAMERA = 5;

	public TOD_Weather weater;
	public CameraClipLayer cameraClipLayer;
	private float deltaTime = 0.0f;
	public float RangeFog;

	private int cameraDistance;
	private Camera mainCamera;
	private Camera skyCamera;
	/// <summary>
	/// Seeded with TARGET_FPS so the first averages start from 15 rather than 0.
	/// </summary>
	private float averageValue = TARGET_FPS;

	void Start()
	{
		cameraDistance = MyGameManager.cameraDistance;
	}

	void Update()
	{

		if (Time.deltaTime > 0)
		{
			// Exponential moving average of frame time. With deltaTime 0.02 and a 0.03 s frame it
			// becomes 0.021, about 47.6 fps, and averageValue then moves halfway there, from 15 to
			// about 31.3.
			deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
			float fps = 1.0f / deltaTime;
			averageValue = (averageValue + fps) / 2;
		}

	}

	private void ChechFPSRepeating()
	{
		UpdateFog();
	}


	public void SetCameraDistance(int camDistance)
	{
		cameraDistance = Mathf.Clamp(camDistance, MyGameManager.MinCameraDistance, MyGameManager.MaxCameraDistance);
		MyGameManager.cameraDistance = cameraDistance;
		SetMainCameraFarClipPlane(cameraDistance);

		// Shadows reach a quarter of the view distance, capped at 1.5 times the minimum: distance
		// 400 with minimum 100 gives min(100, 150) = 100.
		float shadowDist = Mathf.Min((float)cameraDistance / 4, (MyGameManager.MinCameraDistance * 1.5f));
		QualitySettings.shadowDistance = shadowDist;
		WorldEvents.UpdateCameraDistance(cameraDistance);
	}

	public void UpdateFog()
	{
		if (!MyGameManager.fog)
		{
			if (RenderSettings.fog)
			{
				RenderSettings.fog = false;
			}
			return;
		}

		float FogStart = 0f; ;
		float FogEnd = 0f;



		if (weater.Weather == TOD_WeatherType.Clear)
		{
			// Clear-weather fog scales with view distance: distance 500 and RangeFog 1 give 300 to
			// 600. Weather types not listed keep targets of 0.
			FogStart = cameraDistance * RangeFog * 0.6f;
			FogEnd = cameraDistance * RangeFog * 1.2f;
		}
		else if (weater.Weather == TOD_WeatherType.Dust)
		{
			FogStart = 150f;
			FogEnd = 400f;
		}
		else if (weater.Weather == TOD_WeatherType.Fog)
		{
			FogStart = 50f;
			FogEnd = 300f;
		}

		if (RenderSettings.fogStartDistance != FogStart)
		{
			// Mathf.Lerp clamps its factor to 0..1, so each call moves FadeTime of the way toward
			// the target, and a FadeTime of 1 or more jumps straight there.
			RenderSettings.fogStartDistance = Mathf.Lerp(RenderSettings.fogStartDistance, FogStart, weater.FadeTime);
		}
		if (RenderSettings.fogEndDistance != FogEnd)
		{
			RenderSettings.fogEndDistance = Mathf.Lerp(RenderSettings.fogEndDistance, FogEnd, weater.FadeTime);
		}

	}

	public void SetMainCameraFarClipPlane(float cameraDistance)
	{
		// Camera.main is looked up again when the cached camera is gone or inactive, so a replaced
		// main camera is picked up.
		if (mainCamera == null || !mainCamera.gameObject.activeSelf)
		{
			mainCamera = Camera.main;
		}
		if (mainCamera)
		{
			mainCamera.farClipPlane = Mathf.Min(cameraDistance, MyGameManager.MaxCameraSKY);
		}
	}

}
