/*
 * Shows a UI marker for a world target. Each fixed step it projects the target into canvas space.
 * On screen, it hides the marker and plays a looping sprite animation on a world object placed
 * just in front of the target. Off screen or behind the camera, it pins an arrow to the screen
 * edge, rotated toward the target. The marker shrinks with camera distance and a label shows the
 * player's distance divided by ten. Once the player comes within MIN_DIST, it raises TargetFind
 * and disables itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TargetUI : MonoBehaviour
{
	public static float MIN_DIST = 3f;
	public float minSize = 2.5f;
	public float maxSize = 5f;
	public float down_scale = 1f;

	public RectTransform mainCanvas;
	public RectTransform marker;
	public RectTransform textParent;
	public Image AxeTarget;
    public Text textDist;
    public Sprite arrowSprite;
    public Sprite upDownSprite;
    public Sprite targetSprite;

    Vector3 targetPosition;
    public Image markerIcon;

    private Camera _camera;
    
    public GameObject AxeTargetPrefab;
    public List<Sprite> AxeAnimationSprites;
    public List<Sprite> LeafAnimationSprites;
    public List<Sprite> SpearAnimationSprites;
    
    private Vector3 newPos;
    private float upDown;
    private float textParentAngle;

    private float width, height;
    private float canvasScale;

    private GameObject _axeTarget = null;
    private SpriteRenderer _axeSpriteRenderer;

    private Rect rect;
    /// <summary>
    /// Hides Component.transform behind the RectTransform so sizeDelta and anchoredPosition can be
    /// set directly.
    /// </summary>
    private new RectTransform transform;
    
    public enum TargetAnimationType {Axe, Leaf, Spear};

    private TargetAnimationType _animationType;

    private Coroutine _lastRoutine;

    void Start()
    {
	    canvasScale = mainCanvas.transform.localScale.x;
	    width = mainCanvas.sizeDelta.x;
	    height = mainCanvas.sizeDelta.y;
        transform = GetComponent<RectTransform>();	    
	    rect = new Rect(0, 0, width, height);
	    AxeTarget.gameObject.SetActive(false);
	    _camera = Camera.main;
	    // Starts hidden until SetTargetPosition activates it.
	    Disable();
	}

    /// <summary>
    /// Creates the world sprite object on first use and places it 0.5 units from the target toward
    /// the player, aligned with the camera's forward vector so it faces the screen.
    /// </summary>
    public void SetTargetPosition(Vector3 position, TargetAnimationType animationType)
    {
	    if (_axeTarget == null)
	    {
		    _axeTarget = Instantiate(AxeTargetPrefab);
		    _axeSpriteRenderer = _axeTarget.GetComponent<SpriteRenderer>();
	    }
	    _axeTarget.transform.forward = Camera.main.transform.forward;

	    var dirVec = SceneIsland.instance.player.position - position;
	    
	    _axeTarget.transform.position = position + dirVec.normalized * 0.5f;
	    
	    targetPosition = position;
	    gameObject.SetActive(true);
	    _animationType = animationType;
    }

    public void Disable()
    {
    	gameObject.SetActive(false);
    }

	void FixedUpdate()
	{
        // Dividing by the canvas scale turns pixel coordinates into canvas units that match width
        // and height.
        Vector3 screenPos = _camera.WorldToScreenPoint(targetPosition) / canvasScale;
        
        newPos = screenPos;
        upDown = 1;
        // A point behind the camera projects mirrored, so screenPos is negated. The marker is
        // pinned to the bottom edge (y 0) when the camera is above the target; otherwise it goes
        // to the top edge with upDown set to -1.
        if (Behind(targetPosition))
        {
            textParentAngle = -90;
            screenPos *= -1;

            if (_camera.transform.position.y > targetPosition.y)
	            newPos = new Vector3(screenPos.x, 0, 0);
            else
            {
                upDown = -1;
                newPos = new Vector3(screenPos.x, height, 0f);
            }
            
            markerIcon.sprite = upDownSprite;
        }
        else
        {
	        if (rect.Contains(screenPos))
	        {
		        marker.gameObject.SetActive(false);
		        _axeTarget.gameObject.SetActive(true);
		        _axeTarget.transform.forward = Camera.main.transform.forward;

		        var dirVec = SceneIsland.instance.player.position - targetPosition;
		        _axeTarget.transform.position = targetPosition + dirVec.normalized * 0.5f;

		        // The animation starts once and keeps running while the target stays on screen;
		        // the handle is cleared when the target leaves the screen or the object is
		        // disabled.
		        if (_lastRoutine == null)
		        {
			        switch (_animationType)
			        {
				        case TargetAnimationType.Axe:
					        _lastRoutine = StartCoroutine(AxeAnimation(4));
					        break;
				        case TargetAnimationType.Leaf:
					        _lastRoutine = StartCoroutine(LeafAnimation(4));
					        break;
				        case TargetAnimationType.Spear:
					        _lastRoutine = StartCoroutine(SpearAnimation(4));
					        break;
			        }
		        }
	        }
	        else
	        {
		        if (_lastRoutine != null)
		        {
			        StopCoroutine(_lastRoutine);
			        _lastRoutine = null;
		        }
		        _axeTarget.transform.localScale = Vector3.one * 3;
		        _axeTarget.gameObject.SetActive(false);
		        marker.gameObject.SetActive(true);
		        textParentAngle = -90;
		        markerIcon.sprite = arrowSprite;
	        }
        }
        
        // halfSize comes from the size set on the previous step. Clamping by it keeps the marker
        // inside the canvas: a width of 1920, size 5 and down_scale 1 limit x to 2.5..1917.5.
        float halfSize = transform.sizeDelta.x / 2;
        
        newPos.x = Mathf.Clamp(newPos.x, halfSize * down_scale, width - halfSize * down_scale);
        newPos.y = Mathf.Clamp(newPos.y, halfSize * down_scale, height - halfSize * down_scale);
        
        float distance = Vector3.Distance(_camera.transform.position, targetPosition);
        // Shrinks by one unit per 4 units of distance: 8 units away gives 3, while 20 units gives
        // 0, which is clamped to minSize 2.5.
        float size = maxSize - (distance / 4);
        size = Mathf.Clamp(size, minSize, maxSize);

        transform.sizeDelta = new Vector2(size, size);

        // rotate the arrow image in the direction of the quest marker or quest giver
        Vector3 diff = screenPos - newPos;
        // The angle points from the clamped position to the true screen position; upDown -1
        // mirrors it for the top-edge case.
        var angleZ = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.AngleAxis((angleZ) * upDown, Vector3.forward);
        
        if (rect.Contains(screenPos))
        {
	        transform.rotation = Quaternion.identity;
        }

        var playerDistance = Vector3.Distance(SceneIsland.instance.player.position, targetPosition);
        // A player 25 units away reads "2.50".
        textDist.text = (playerDistance / 10).ToString("F2");
        textParent.transform.localRotation = Quaternion.Euler(0f, 0f, textParentAngle);
        textDist.transform.rotation = Quaternion.Euler(0,0,0);
        
        transform.anchoredPosition = newPos;
        
        if (playerDistance < MIN_DIST)
        {
	        WorldEvents.TargetFind();
            Disable();
        }
	}
	
    /// <summary>
    /// A point counts as behind when the vector to it has a negative dot product with the camera's
    /// forward direction.
    /// </summary>
    bool Behind(Vector3 point)
    {
        bool behind = false;
        Vector3 forward = _camera.transform.TransformDirection(Vector3.forward);
        Vector3 toOther = point - _camera.transform.position;

        if (Vector3.Dot(forward, toOther) < 0) behind = true;

        return behind;
    }

    /// <summary>
    /// Cycles the sprites at 0.03 s each with a 0.1 s pause between cycles, in unscaled real time.
    /// It loops until FixedUpdate stops it or the object is disabled; each animation sets its own
    /// scale first.
    /// </summary>
    public IEnumerator AxeAnimation(int iterations)
    {
	    _axeTarget.transform.localScale = Vector3.one * 0.6f;

	    while (true)
        {
	        foreach (Sprite _sprite in AxeAnimationSprites)
	        {
		        _axeSpriteRenderer.sprite = _sprite;
		        yield return new WaitForSecondsRealtime(0.03f);
	        }

	        yield return new WaitForSecondsRealtime(0.1f);
	        iterations--;
        }   
    }

    public IEnumerator LeafAnimation(int iterations)
    {
	    _axeTarget.transform.localScale = Vector3.one * 5;
	    
	    while (true)
	    {
		    foreach (Sprite _sprite in LeafAnimationSprites)
		    {
			    _axeSpriteRenderer.sprite = _sprite;
			    yield return new WaitForSecondsRealtime(0.03f);
		    }

		    yield return new WaitForSecondsRealtime(0.1f);
		    iterations--;
	    }   
    }
    
    public IEnumerator SpearAnimation(int iterations)
    {
	    _axeTarget.transform.localScale = Vector3.one * 3;
	    while (true)
	    {
		    foreach (Sprite _sprite in SpearAnimationSprites)
		    {
			    _axeSpriteRenderer.sprite = _sprite;
			    yield return new WaitForSecondsRealtime(0.03f);
		    }

		    yield return new WaitForSecondsRealtime(0.1f);
		    iterations--;
	    }   
    }

    /// <summary>
    /// Unity stops coroutines when the object is deactivated, so dropping the handle lets the next
    /// on-screen step start a fresh animation.
    /// </summary>
    private void OnDisable()
    {
	    if (_axeTarget)
		    _axeTarget.gameObject.SetActive(false);
	    
	    _lastRoutine = null;
    }
}
