using UnityEngine;

/// <summary>
/// Repair area of a light, on a child of the light with a trigger collider: each Jump of the player
/// inside it adds a hit, and at hitsToFix hits its light is fixed.
/// </summary>
public class FixLightArea : MonoBehaviour
{
    public int currentHits;
    public int hitsToFix;
    public bool isFixed;
    public LightController lightController;

    Player player;

    // Update is called once per frame
    void Update()
    {
        if (currentHits >= hitsToFix)
        {
            isFixed = true;
            lightController.isFixed = true;
            // Unity sends no exit when the fixed light switches this area off.
            player.canFixWindow = false;
        }
    }

    // Arms the area for a new wave, so a light fixed in its last frame is not switched off at once.
    public void OnActivation()
    {
        isFixed = false;
        lightController.isFixed = false;
    }

    void OnTriggerEnter(Collider other)
    {
        player = other.GetComponent<Player>();
        player.canFixWindow = true;
        player.area = this;
    }

    void OnTriggerExit(Collider other)
    {
        other.GetComponent<Player>().canFixWindow = false;
    }
}
