/*
 * Runs the game as a state machine stepped once per frame. Peace fades the ambient light toward
 * ambientPeace for timeBetweenWaves, and Prewave fades it back toward ambientPreWave for
 * timePrewave. Wave switches on a growing number of lights for waveTime. PostWave switches them
 * off and resets their controllers, then the wave number rises by one. Each state zeroes its own
 * timer when it hands over.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class GameManager : MonoBehaviour
{
    public enum GameState { Peace, Prewave, Wave, PostWave, Death}

    /// <summary>
    /// Fade factor for Color.Lerp, shared by Peace and Prewave; it rises by deltaTime/1.5, so a
    /// fade takes about 1.5 seconds, and it is zeroed on each handover so the next fade starts from
    /// its first color.
    /// </summary>
    float t;
    public GameObject lightA;
    LightController controllerLightA;

    public GameObject lightB;
    LightController controllerLightB;

    public GameObject lightC;
    LightController controllerLightC;

    public GameObject lightD;
    LightController controllerLightD;

    /// <summary>
    /// Lights picked by index 0 to 3 during a wave; lightA to lightD are the ones switched off and
    /// reset between waves.
    /// </summary>
    public GameObject[] lights;

    public Color ambientPeace;
    public Color ambientPreWave;

    public float waveTime;
    float currentWaveTime;

    private bool justStarted;


    float currentTimePrewave;
    public float timePrewave;

    public float timeBetweenWaves;
    float currentTimeBetweenWaves;

    public float timePostWave;
    float currentTimePostWave;

    public int currentWave = 1;
    /// <summary>
    /// 1000 lies outside 0 to 3, so the first pick of a wave is never rejected as a repeat.
    /// </summary>
    int lastIndex = 1000;
    /// <summary>
    /// Persists across frames while activation is retried and is zeroed only when PostWave ends.
    /// </summary>
    int lightsActivated = 0;

    public float TimeToRestart;
    public AudioSource[] audioList;

    public GameObject MainCam;

    public GameState currentState;
    // Use this for initialization
    void Start()
    {
        SetCurrentState(GameState.Peace);
        audioList[0].Play();

        controllerLightA = lightA.GetComponent<LightController>();
        controllerLightB = lightB.GetComponent<LightController>();
        controllerLightC = lightC.GetComponent<LightController>();
        controllerLightD = lightD.GetComponent<LightController>();

        justStarted = true;
    }

    // Update is called once per frame
    void Update()
    {
        switch (currentState)
        {
            case GameState.Peace:
                if (!audioList[1].isPlaying)
                    audioList[1].Play();
                // apaga todas las luces
                lightA.SetActive(false);
                lightB.SetActive(false);
                lightC.SetActive(false);
                lightD.SetActive(false);
                RenderSettings.ambientLight = Color.Lerp(ambientPreWave, ambientPeace, t);
                if (t < 1)
                    t += Time.deltaTime / 1.5f;


                currentTimeBetweenWaves += Time.deltaTime;

                if (currentTimeBetweenWaves >= timeBetweenWaves)
                {
                    SetCurrentState(GameState.Prewave);
                    currentTimeBetweenWaves = 0;
                    t = 0;
                }

                break;
            case GameState.Prewave:
                // Apaga luces
                lightA.SetActive(false);
                lightB.SetActive(false);
                lightC.SetActive(false);
                lightD.SetActive(false);

                RenderSettings.ambientLight = Color.Lerp(ambientPeace, ambientPreWave, t);
                if (t < 1)
                    t += Time.deltaTime / 1.5f;

                currentTimePrewave += Time.deltaTime;
                if (currentTimePrewave >= timePrewave)
                {
                    SetCurrentState(GameState.Wave);
                    currentTimePrewave = 0;
                    t = 0;
                }
                break;

            case GameState.Wave:
                // justStarted stays true until all the wave's lights are activated, so activation
                // is retried on following frames.
                if (justStarted == true)
                {
                    // Wave n asks for n distinct lights, capped by the array size: wave 3 stops
                    // after three, and from wave 5 on with four lights all of them light.
                    while(lightsActivated < currentWave && lightsActivated < lights.Length)
                    {
                        // Luces que se activan por wave
                        int indexLight = Random.Range(0, 4);

                        // A light already on is rejected, so each wave lights distinct lights,
                        // at most all four.
                        if (indexLight != lastIndex && !lights[indexLight].activeSelf)
                        {
                            lights[indexLight].SetActive(true);
                            // The hit counter is cleared before OnActivation, so each area starts
                            // the wave with no hits.
                            lights[indexLight].GetComponentInChildren<FixLightArea>().currentHits = 0;
                            lights[indexLight].GetComponentInChildren<FixLightArea>().OnActivation();
                            lightsActivated++;
                            lastIndex = indexLight;
                        }
                        else
                        {
                            // On a repeat pick the whole Update returns, skipping the wave timer
                            // this frame; the loop resumes next frame, lightsActivated unchanged.
                            return;
                        }
                        

                    }
                    justStarted = false;

                   
                }

                // Frames that hit a repeat pick return before this line, so the wave timer only
                // counts once every light of the wave is on.
                currentWaveTime += Time.deltaTime;
                if (currentWaveTime >= waveTime)
                {
                    SetCurrentState(GameState.PostWave);
                    currentWaveTime = 0;
                    justStarted = true;
                }

                break;

            case GameState.PostWave:
                // Apagar luces
                lightA.SetActive(false);
                lightB.SetActive(false);
                lightC.SetActive(false);
                lightD.SetActive(false);

                // Runs every PostWave frame, so the four controllers hold their initial intensity
                // and flicker intervals when the next wave starts.
                controllerLightA.ResetValues();
                controllerLightB.ResetValues();
                controllerLightC.ResetValues();
                controllerLightD.ResetValues();


                currentTimePostWave += Time.deltaTime;

                if (currentTimePostWave >= timePostWave)
                {
                    SetCurrentState(GameState.Peace);
                    currentTimePostWave = 0;
                    // The next Wave asks for one more light, and clearing lastIndex and
                    // lightsActivated lets selection start afresh.
                    currentWave++;
                    lastIndex = 1000;
                    lightsActivated = 0;
                }

                break;

            case GameState.Death:
                if (!audioList[2].isPlaying)
                    audioList[2].Play();
                // Counted down in place, so its inspector value is the delay in seconds before the
                // intro scene loads.
                TimeToRestart -= Time.deltaTime;
                if (TimeToRestart <= 0)
                {
                    SceneManager.LoadScene("RealIntro");
                }
                Debug.Log("You die");
                break;
        }
        
    }
    /// <summary>
    /// Only assigns the state; timers are left as they are.
    /// </summary>
    public void SetCurrentState(GameState state)
    {
        currentState = state;
    }
}
