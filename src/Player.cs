/*
 * Moves the player from the input axes and, while canFixWindow is set, shows the prompt and counts
 * each Jump press as a hit on area.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    private Rigidbody rb;
    public bool canFixWindow;
    [SerializeField]
    private float speed;
    
    private float rotateSpeed;
    private CharacterController characterCon;

    public FixLightArea area;

   
    public GameObject UIButtonA;

    private AudioSource audioPlayer;
    public bool dead;
	// Use this for initialization
	void Start ()
    {
        audioPlayer = GetComponent<AudioSource>();
        characterCon = GetComponent<CharacterController>();
    }
	
	// Update is called once per frame
	void Update ()
    {
        if(canFixWindow == true)
        {
            UIButtonA.SetActive(true);
        }else if(canFixWindow == false)
        {
            UIButtonA.SetActive(false);
        }
        // Negated axes mean pressing right moves toward negative x; SimpleMove takes units per
        // second and applies gravity.
        float moveHorizontal = -Input.GetAxis("Horizontal");
        float moveVertical = -Input.GetAxis("Vertical");
        Vector3 movement = new Vector3(moveHorizontal, 0.0f, moveVertical);
        characterCon.SimpleMove(movement * speed);
        if (canFixWindow == true && Input.GetButtonDown("Jump"))
        {
            area.currentHits++;
            audioPlayer.Play();
        }
    }
}
