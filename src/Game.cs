/*
 * Holds the shared state and settings for one match, exposed through the static Manager that other
 * scripts read and write: faction, colour, tech level, map size, the planet list, and the pause
 * and finish flags. Awake claims Manager and caches the two tagged cameras. Start runs the license
 * coroutine and, 0.3 s later, restores language and music from ZPlayerPrefs. While the game is
 * neither paused nor finished, Update adds real time to timePlayed and lowers Time.timeScale when
 * the frame rate drops. FactionUpdate detects defeat or victory and, five seconds later, fills
 * pages[5] with end-of-game figures and hands over to PageControl.EndGame.
 */
using UnityEngine;
using UnityEngine.UI;
public class Game : MonoBehaviour
{
    public delegate void FocusOnPlanet();
    public delegate void ShowQuickinfo();
    public delegate void TechLevelUpdate();
    public delegate void PlayerUpdate();

    /// <summary>
    /// Set by the first Awake and cleared in OnDestroy only while it still points at this instance.
    /// </summary>
    public static Game Manager;
    public FocusOnPlanet focusOnPlanet;
    /// <summary>
    /// The QuickInfoEnable setter calls this, so a handler must be attached before that setter
    /// runs.
    /// </summary>
    public ShowQuickinfo showQuickInfo;
    public TechLevelUpdate techLevelUpdate;
    public PlayerUpdate playerUpdate;
    
    public DatabaseHolder data;
    public bool lvcheck;

    public static Camera ingameCamera;
    public static Camera mainCamera;

    public Faction[] factions;
    public Sprite[] planetTypeSprites;
    public Sprite[] shipSprites;
    public GameObject[] shipPrefabs;
    public GameObject planetPrefab;
    public GameObject borderPrefab;
    public PageControl pageControl;
    public System.Collections.Generic.List<Planet> planets = new System.Collections.Generic.List<Planet>();
    private GameObject planetsHolder, shipsHolder;
    private const float mapHeight = 3000.0f;

    public GameObject PlanetsHolder
    {
        get { return planetsHolder; }
        set { planetsHolder = value; }
    }

    public GameObject ShipsHolder { get { return shipsHolder; } set { shipsHolder = value; } }

    /// <summary>
    /// Indexed by Faction.colorId. The player's faction gets SelectedColorIndex, the other factions
    /// get values from 0 to 5 by InitializeFactions' arithmetic, and faction 3 gets index 6, white,
    /// when it is not the player.
    /// </summary>
    private readonly Color[] colorSelection = new Color[]
    {
        Color.red,
        Color.yellow,
        Color.green,
        Color.cyan,
        Color.blue,
        Color.magenta,
        Color.white
    };

    public Color[] ColorSelection { get { return colorSelection; } }

    private int selectedFactionIndex;
    private int selectedColorIndex;
    private int selectedTechnologyLevel = 1;
    private int selectedMapsize = 1;

    private bool quickInfoEnable;
    public int planetOwnershipUpdateCount;
    public bool planetOwnershipUpdate;

    public int SelectedFactionIndex
    {
        get { return selectedFactionIndex; }
        set { selectedFactionIndex = value; }
    }

    /// <summary>
    /// The float setter truncates toward zero, so assigning 2.7 stores 2; the two properties below
    /// behave the same way.
    /// </summary>
    public float SelectedColorIndex
    {
        get { return selectedColorIndex; }
        set { selectedColorIndex = (int)value; }
    }

    public float SelectedTechnologyLevel
    {
        get { return selectedTechnologyLevel; }
        set { selectedTechnologyLevel = (int)value; }
    }

    public float SelectedMapsize
    {
        get { return selectedMapsize; }
        set { selectedMapsize = (int)value; }
    }

    public bool QuickInfoEnable
    {
        get { return quickInfoEnable; }
        set { quickInfoEnable = !quickInfoEnable; showQuickInfo(); }
    }

    private bool researchPage;
    public bool ResearchPage { get { return researchPage; } set { researchPage = value; } }

    /// <summary>
    /// Grows with map size: size 1 gives 3000 and size 2 gives 6000. Initialization uses this as
    /// the half-height of the play area and twice it as the half-width.
    /// </summary>
    public float MapHeight { get { return mapHeight * selectedMapsize; } }

    /// <summary>
    /// isPaused starts true, so Update does nothing until PageControl.StartGame or ContinueGame
    /// clears it.
    /// </summary>
    private bool isPaused = true; bool isFinish = false, inProgress;
    bool aggresiveNeutral, armedPlanets, advantageAI, persistentAI, fleetLocatorHeld;

    public bool Pause { get { return isPaused; } set { isPaused = value; } }
    public bool Finish { get { return isFinish; } set { isFinish = value; } }
    public bool InProgress { get { return inProgress; } set { inProgress = value; } }
    public bool AggresiveNeutral { get { return aggresiveNeutral; } set { aggresiveNeutral = value; } }
    public bool ArmedPlanets { get { return armedPlanets; } set { armedPlanets = value; } }
    public bool AdvantageAI { get { return advantageAI; } set { advantageAI = value; } }
    public bool PersistentAI { get { return persistentAI; } set { persistentAI = value; } }
    public bool FleetLocatorHeld { get { return fleetLocatorHeld; } set { fleetLocatorHeld = value; } }

    private Planet selectedPlanet;
    public Planet SelectedPlanet { get { return selectedPlanet; } set { selectedPlanet = value; } }

    public float timePlayed; private bool licenseCheckFail;
    public bool battleSituation;

    /// <summary>
    /// Keeps the first instance as Manager and destroys the GameObject of any later one. The
    /// cameras are found by tag and stored in static fields; if a tag is missing, g is null and the
    /// GetComponent call throws.
    /// </summary>
    private void Awake()
    {
        if (Manager == null) { Manager = this; }
        else if (Manager != this) { Destroy(this.gameObject); }

        GameObject g = GameObject.FindGameObjectWithTag("IngameCamera");
        ingameCamera = g.GetComponent<Camera>();
        g = GameObject.FindGameObjectWithTag("MainCamera");
        mainCamera = g.GetComponent<Camera>();
    }

    private void Start()
    {
        licenseCheckFail = false;
        // Started by name, so the coroutine must remain an IEnumerator method called
        // RoutineLicenseCheck on this class.
        StartCoroutine("RoutineLicenseCheck");
        Invoke("LoadLanguage", 0.3f);
    }

    public AutoChangeFlag countryFlag;
    private int languageIndex;
    /// <summary>
    /// The setter saves the index under "lang" and switches localization and the flag at once.
    /// LoadLanguage writes the field directly instead, so nothing is saved again.
    /// </summary>
    public int LanguageIndex
    {
        get { return languageIndex; }
        set
        {
            languageIndex = value;

            ZPlayerPrefs.SetInt("lang", value);
            ZPlayerPrefs.Save();

            CPLocalization.Locale.ChangeLanguage(value);
            countryFlag.ChangeFlag(value);
        }
    }

    private void LoadLanguage()
    {
        ZPlayerPrefs.Initialize("YOUR_PREFS_PASSWORD", "YOUR_PREFS_SALT");

        // Music is restored only when a language was saved earlier. On a first run neither setting
        // is applied, and the music toggle keeps its scene state.
        if (ZPlayerPrefs.HasKey("lang"))
        {
            languageIndex = ZPlayerPrefs.GetInt("lang");
            CPLocalization.Locale.ChangeLanguage(languageIndex);
            countryFlag.ChangeFlag(languageIndex);

            AudioControl audio = GetComponent<AudioControl>();
            if(ZPlayerPrefs.GetInt("music") == 1)
            {
                music = true;
                musicToggle.isOn = true;
                audio.MusicOn();
            }
            else
            {
                music = false;
                musicToggle.isOn = false;
                audio.MusicOff();
            }
        }
    }

    bool music;
    public Toggle musicToggle;
    /// <summary>
    /// Write-only. It saves 1 or 0 under "music" and switches the AudioControl on this GameObject;
    /// LoadLanguage reads the value back on the next run.
    /// </summary>
    public bool Music
    {
        set
        {
            music = value;

            AudioControl a = GetComponent<AudioControl>();
            if (music)
            {
                ZPlayerPrefs.SetInt("music", 1);
                a.MusicOn();
            }
            else
            {
                ZPlayerPrefs.SetInt("music", 0);
                a.MusicOff();
            }
            ZPlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Sends at most once per Start, because repeat stops the loop at 1, and only while lvcheck is
    /// set. The 60 s wait follows the single send, and then the loop ends. RequireReceiver logs an
    /// error if no component on this GameObject handles LicenseCheck.
    /// </summary>
    System.Collections.IEnumerator RoutineLicenseCheck() {
        int repeat = 0; // initialize counter
        while (repeat < 1 && lvcheck) {
            // schedule a new license verification
            SendMessage("LicenseCheck", SendMessageOptions.RequireReceiver);
            repeat++; // increment counter
            yield return new WaitForSeconds(60); // wait a minute
        }
  }

    /// <summary>
    /// Its only effect is that EndGameInfo quits the application 3 s after it shows the results.
    /// </summary>
    public void LVLFail() {licenseCheckFail = true;}

    private void OnDestroy()
    {
        if (Manager == this) { Manager = null; }
    }

    private float deltaTime;
    public float fps;
    void Update()
    {
        if (isPaused || isFinish) { return; }

        // Uses unscaled time, so the slowdown below does not shorten the recorded play time.
        timePlayed += Time.unscaledDeltaTime;
        // Exponential moving average of real frame time with factor 0.1, so one slow frame barely
        // moves fps.
        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;
        // deltaTime starts at 0, so the first readings are high: a first 0.02 s frame gives
        // deltaTime 0.002 and fps 500, which then settles toward 50 over the following frames.
        fps = 1.0f / deltaTime;

        // Steps game speed down as the frame rate falls: fps 22 gives timeScale 0.6. Anything from
        // 35 upward still runs at 0.9, never full speed.
        if (fps < 20) { Time.timeScale = 0.5f; }
        else if (fps < 25) { Time.timeScale = 0.6f; }
        else if (fps < 30) { Time.timeScale = 0.7f; }
        else if (fps < 35) { Time.timeScale = 0.8f; }
        else { Time.timeScale = 0.9f; }
    }

    /// <summary>
    /// The player's faction counts as gone when it has no planets and maxFleetsStrength is 0; that
    /// schedules defeat in 5 s. Otherwise, if 3 factions are gone while the player's is not,
    /// victory is scheduled in 5 s.
    /// </summary>
    public void FactionUpdate()
    {
        if(isFinish) { return; }

        int eliminated = 0;
        if(factions[SelectedFactionIndex].history.planetCount == 0 && factions[SelectedFactionIndex].maxFleetsStrength == 0) { Invoke("EndGameDefeat", 5.0f); }
        else
        {
            foreach(Faction f in factions) { if (f.history.planetCount == 0 && f.maxFleetsStrength == 0) { eliminated++; } }
            if (eliminated == 3) { Invoke("EndGameVictory", 5.0f); }
        }
    }

    void EndGameDefeat()
    {
        AudioControl audio = GetComponent<AudioControl>();
        audio.Defeat();
        pageControl.pages[5].SendMessage("Vicord", 97);
        EndGameInfo();
    }

    void EndGameVictory()
    {
        AudioControl audio = GetComponent<AudioControl>();
        audio.Victory();
        pageControl.pages[5].SendMessage("Vicord", 96);
        EndGameInfo();
    }

    /// <summary>
    /// Sends each figure by message name to the component on pages[5], then calls
    /// PageControl.EndGame, which sets Finish so that Update stops.
    /// </summary>
    void EndGameInfo()
    {
        pageControl.pages[5].SendMessage("FactionName", FactionLongName());

        // Splits seconds into hours, minutes and seconds. For 3725 s, h is 1.0347 so hour is 1;
        // the remaining 0.0347 h is 2.08 min, so minute is 2; the remaining 0.08 min is 5 s,
        // giving 01:02:05. Each "0#" field pads to two digits but does not cut longer values.
        float t = timePlayed;
        float m = t / 60, h = m / 60;
        int hour = Mathf.FloorToInt(h); m = (h - hour) * 60;
        int minute = Mathf.FloorToInt(m); t = (m - minute) * 60;
        int second = Mathf.FloorToInt(t);

        string time = "" + hour.ToString("0#") + ":" + minute.ToString("0#") + ":" + second.ToString("0#");

        pageControl.pages[5].SendMessage("TimePlayed", time);

        // "#,##0" groups thousands with the current culture's separator, so 12345 shows as 12,345.
        string score = factions[SelectedFactionIndex].history.scores.ToString("#,##0");
        pageControl.pages[5].SendMessage("Score", score);

        // Indices 0 to 3 of builtShipsCount go out under the corvette, frigate, destroyer and
        // cruiser message names, in that order.
        string corvCount = factions[SelectedFactionIndex].history.builtShipsCount[0].ToString("#,##0");
        pageControl.pages[5].SendMessage("CorvettesBuilt", corvCount);

        string frigCount = factions[SelectedFactionIndex].history.builtShipsCount[1].ToString("#,##0");
        pageControl.pages[5].SendMessage("FrigatesBuilt", frigCount);

        string destCount = factions[SelectedFactionIndex].history.builtShipsCount[2].ToString("#,##0");
        pageControl.pages[5].SendMessage("DestroyersBuilt", destCount);

        string cruiCount = factions[SelectedFactionIndex].history.builtShipsCount[3].ToString("#,##0");
        pageControl.pages[5].SendMessage("CruisersBuilt", cruiCount);

        pageControl.EndGame();
        if (licenseCheckFail) { Invoke("DelayedQuit", 3f); }
    }

    private void DelayedQuit() { Application.Quit(); }

    /// <summary>
    /// Returns an integer offset by the selected faction index; EndGameInfo passes it to pages[5]
    /// as FactionName.
    /// </summary>
    private int FactionLongName()
    { return 57 + selectedFactionIndex; }

    public void QuitGame() { Application.Quit(); }
}
