/*
 * Flickers a Light, on for timeOn and off for timeOff, while ramping its intensity toward
 * MaxLightIntensity; both intervals shrink over time, so the flicker speeds up. Setting isFixed
 * clears its area's flag and deactivates the object.
 */
using UnityEngine;

public class LightController : MonoBehaviour
{
    private float changeTime;

    public float initialTimeOn = .1f;
    public float initialTimeOff = .5f;

    public float timeOn = .1f;
    public float timeOff = .5f;

    public float InitialLightIntensity;
    [SerializeField]
    float currentLightIntensity;
    public float MaxLightIntensity;
    public FixLightArea thisArea;
    Shader thisShader;

    Light thisLight;

    public bool isFixed;
    // Use this for initialization
    void Start()
    {
        thisLight = GetComponent<Light>();
        thisLight.intensity = InitialLightIntensity;
        timeOff = initialTimeOff ;
        timeOn = initialTimeOn ;
    }

    // Update is called once per frame
    void Update()
    {
        if (currentLightIntensity < MaxLightIntensity)
        {
            // Intensity rises by one unit per second.
            currentLightIntensity += Time.deltaTime;
            thisLight.intensity = currentLightIntensity;
        }

        // Each interval shrinks by 0.1 per second: timeOff of 0.5 reaches zero after 5 seconds,
        // after which changeTime is always past and the light toggles every frame.
        timeOff -= Time.deltaTime/10.0f;
        timeOn -= Time.deltaTime / 10.0f;
        if (isFixed == false)
        {
            if (Time.time > changeTime)
            {
                thisLight.enabled = !thisLight.enabled;
                if (thisLight.enabled == true)
                    changeTime = Time.time + timeOn;
                else
                    changeTime = Time.time + timeOff;
            }
        }
        else if (isFixed == true)
        {
            Debug.Log("Hola");
            thisArea.isFixed = false;
            isFixed = false;
            this.gameObject.SetActive(false);
        }
        
    }

    public void ResetValues()
    {
        currentLightIntensity = InitialLightIntensity;
        timeOff = initialTimeOff;
        timeOn = initialTimeOn;
    }

   
}
