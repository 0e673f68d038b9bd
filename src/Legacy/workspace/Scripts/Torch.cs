/*
 * Drives a torch light's intensity from an animation curve over a repeating 3-second cycle and
 * keeps the parent's third child active. Start derives durability per second from the Torch item
 * template over 300 seconds.
 */
using UnityEngine;

public class Torch : MonoBehaviour {

    private Light point;
    private GameObject ps;
    public AnimationCurve ac;
    private float timer;
    private const float torchMaxTime = 300f;
    private float torchMaxDurability;
    private float DurabilityInSecond;

    private void Start()
    {
        torchMaxDurability = ParseObjects.instance.items.GetTemplate("Torch").durability;
        // A template durability of 150 gives 0.5 per second.
        DurabilityInSecond = torchMaxDurability / torchMaxTime;
        point = GetComponent<Light>();
        ps = transform.parent.GetChild(2).gameObject;
    }

    void FixedUpdate()
    {
        if (!ps.activeSelf)
            ps.SetActive(true);
        timer += Time.fixedDeltaTime;
        if (timer >= 3f)
        {
            timer = 0;
        }
        point.intensity = ac.Evaluate(timer);
    }

}
