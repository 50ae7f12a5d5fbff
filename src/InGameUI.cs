/*
 * Drives the in-game overlay: a pause menu with slide-in confirmation panels, the hostage and life
 * counters on the HUD, a win panel, a level name caption and a camera shake. Pause state is shared
 * through isPaused, myCurrentDisplay and Time.timeScale. PauseGame and ResumeGame swap the time
 * scale and start LerpingFunction coroutines, which deactivate the menu panels when they finish if
 * the game is no longer paused. Level entries are read once in Awake from a JSON-lines file in
 * StreamingAssets, then used both for the caption and for finding the next scene in NextLevel.
 * Scene changes go through the SceneTransitionSystem found by tag.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;


public class InGameUI : MonoBehaviour
{
   //SceneTransitionManager 
    private SceneTransitionSystem transitionSystem;
    
    public GameObject panel_GreyOverlay;
    public GameObject panel_HUD;

    public RectTransform panel_ButtonsPanel;
    public RectTransform panel_PauseDefault;
    public RectTransform panel_RestartConfirm;
    public RectTransform panel_LevelSelectConfirm;
    public RectTransform panel_QuitConfirm;

    public GameObject panel_PlayerWin;

    public enum DisplayingElements { Default, Restart, LevelSelect, Quit }
    /// <summary>
    /// Records which menu panel is on screen. LerpsUnneededPanelsAway reads it to know which panel
    /// to slide out, so callers change it only after that call.
    /// </summary>
    private DisplayingElements myCurrentDisplay;
    
    //pause related
    public bool isPaused;
    /// <summary>
    /// Time scale in effect when the pause began; ResumeGame restores this value instead of forcing
    /// 1.
    /// </summary>
    private float previousTimeScale;
    private const float pauseTimeScale = 0;
    private const float normalTimeScale = 1;

    //position of elements
    private Vector2 posDisplay_AllElements = new Vector2(0, 0);
    /// <summary>
    /// The display and hidden anchored positions for the button column; the hidden one lies 545
    /// units above the displayed one.
    /// </summary>
    private Vector2 posDisplay_ButtonsPanel = new Vector2(20, 0);
    private Vector2 posHide_ButtonsPanel = new Vector2(20, 545);
    /// <summary>
    /// Hidden spot for the pause and confirmation panels, 924 units below their display spot at (0,
    /// 0).
    /// </summary>
    private Vector2 posHide_Panels = new Vector2(0, -924);

    private uint hostageLeftCount;
    public Text hostageHUD;
    private Animator hostageAnim;

    private int lifeLeftCount;
    public Text lifesHUD;
    private Animator lifesAnim;

    public AudioClip clickSound;
    public AudioClip laughingSound;
    private AudioSource myAudioSource;

    public uint hostageLowerLimit;
    public uint LifeLowerLimit;
    public Animator titleFeedback_Life;
    public Animator titleFeedback_Hostage;

    //if player won, do not allow pause
    private bool isDisplayWinDisplayed;

    //from reading level data
    public Text levelName;
    public Text levelStage;
    private List<LevelData> loadedLevelData;
    /// <summary>
    /// Read with one JSON object per line, the same file name LevelSelectionLogic reads.
    /// </summary>
    private const string jsonFileName = "data.json";

    public EventSystem eventsystem;
    public GameObject button_Resume;
    /// <summary>
    /// The button that had focus when a confirmation panel opened; focus returns to it when the
    /// panel is dismissed.
    /// </summary>
    private GameObject button_PrevSelected;
    public GameObject button_RestartNo;
    public GameObject button_LevelNo;
    public GameObject button_QuitNo;
    public GameObject button_Win;

    private void Awake()
    {
        //set up transition system
        transitionSystem = GameObject.FindWithTag("SceneTransitionSystem").GetComponent<SceneTransitionSystem>();

        myAudioSource = gameObject.GetComponent<AudioSource>();

        //hostage hud
        hostageAnim = hostageHUD.gameObject.GetComponent<Animator>();
        lifesAnim = lifesHUD.gameObject.GetComponent<Animator>();

        // Must run before DisplayLevelnfo, which searches the loaded list.
        LoadLevelData();
        //setup pause stuff
        isPaused = false;
        panel_GreyOverlay.SetActive(false);

        // Every menu panel starts at its hidden position, so the first pause slides it in from
        // there.
        panel_ButtonsPanel.anchoredPosition = posHide_ButtonsPanel;
        panel_PauseDefault.anchoredPosition = posHide_Panels;
        panel_RestartConfirm.anchoredPosition = posHide_Panels;
        panel_LevelSelectConfirm.anchoredPosition = posHide_Panels;
        panel_QuitConfirm.anchoredPosition = posHide_Panels;
        panel_PlayerWin.SetActive(false);
        isDisplayWinDisplayed = false;

        DisplayLevelnfo();

        // With isPaused false, this deactivates all menu panels until the first pause.
        SetActive_Panels(isPaused);

        // Allows the first camera shake.
        canShake = true;
    }

    private void Update()
    {
        //pause input
        if (Input.GetButtonDown("Cancel"))
        {
            // The Cancel button toggles the pause: pressed while paused it resumes, otherwise it
            // pauses.
            if (isPaused == true)
            {
                ResumeGame();
            }
            else
            {
                PauseGame();
            }
        }
    }

    public int GetLifeCount()
    {
        return lifeLeftCount;
    }

    public uint GetHostageLeftCount()
    {
        return hostageLeftCount;
    }

    /// <summary>
    /// Shows or hides every pause-menu object at once. It is called with true on pause, and with
    /// false from Awake and when a slide ends while unpaused.
    /// </summary>
    private void SetActive_Panels(bool state)
    {
        panel_ButtonsPanel.gameObject.SetActive(state);
        panel_GreyOverlay.gameObject.SetActive(state);
        panel_LevelSelectConfirm.gameObject.SetActive(state);
        panel_RestartConfirm.gameObject.SetActive(state);
        panel_QuitConfirm.gameObject.SetActive(state);
        panel_PauseDefault.gameObject.SetActive(state);

    }

    private void PauseGame()
    {
        // Once the win panel is up, pausing is refused.
        if (isDisplayWinDisplayed)
            return;
        else
        {
            isPaused = true;
            SetActive_Panels(isPaused);

            // Saved before zeroing so ResumeGame can restore it; with timeScale at 0, the slide
            // coroutines depend on unscaled time.
            previousTimeScale = Time.timeScale;
            Time.timeScale = pauseTimeScale;
            panel_GreyOverlay.SetActive(true);
            // The HUD is hidden while the menu shows and is re-enabled in ResumeGame.
            panel_HUD.SetActive(false);
            StartCoroutine(LerpingFunction(panel_ButtonsPanel, posHide_ButtonsPanel, posDisplay_ButtonsPanel));
            StartCoroutine(LerpingFunction(panel_PauseDefault, posHide_Panels, posDisplay_AllElements));

            myCurrentDisplay = DisplayingElements.Default;
            // Gives keyboard or controller navigation a starting button.
            eventsystem.SetSelectedGameObject(button_Resume);
        }
    }
    /// <summary>
    /// Slides the panel named by myCurrentDisplay from its display position to its hidden one; the
    /// default branch catches no value of the four defined ones.
    /// </summary>
    private void LerpsUnneededPanelsAway()
    {
        switch (myCurrentDisplay)
        {
            default:
                break;

            case DisplayingElements.Default:
                StartCoroutine(LerpingFunction(panel_PauseDefault, posDisplay_AllElements, posHide_Panels));
                break;
            case DisplayingElements.Restart:
                StartCoroutine(LerpingFunction(panel_RestartConfirm, posDisplay_AllElements, posHide_Panels));
                break;
            case DisplayingElements.LevelSelect:
                StartCoroutine(LerpingFunction(panel_LevelSelectConfirm, posDisplay_AllElements, posHide_Panels));
                break;
            case DisplayingElements.Quit:
                StartCoroutine(LerpingFunction(panel_QuitConfirm, posDisplay_AllElements, posHide_Panels));
                break;
        }
    }

    /// <summary>
    /// Flags the win so PauseGame refuses, resets timeScale to 1 whatever it was before, plays the
    /// laughing clip and clears focus.
    /// </summary>
    public void DisplayWinPanel()
    {
        isDisplayWinDisplayed = true;
        panel_HUD.SetActive(false);
        Time.timeScale = normalTimeScale;
        myAudioSource.clip = laughingSound;
        myAudioSource.Play();
        panel_PlayerWin.SetActive(true);
        eventsystem.SetSelectedGameObject(null);
    }

    /// <summary>
    /// Reads data.json from StreamingAssets line by line and parses each line with JsonUtility into
    /// a LevelData. A missing file leaves the list empty and logs an error, so the caption and
    /// NextLevel then find no match.
    /// </summary>
    private void LoadLevelData()
    {
        string filePath = Path.Combine(Application.streamingAssetsPath, jsonFileName);
        loadedLevelData = new List<LevelData>();

        if (File.Exists(filePath))
        {
            string[] dataAsJson = File.ReadAllLines(filePath);

            foreach (string levelDataProper in dataAsJson)
            {
                LevelData levelData = JsonUtility.FromJson<LevelData>(levelDataProper);

                loadedLevelData.Add(levelData);
            }
        }
        else
        {
            Debug.LogError("Error! File Do not exist. Call MelteFen for Information");
        }
    }

    public void SetHostageCount(uint num)
    {
        hostageLeftCount = num;
        SetHUD_Hostage(hostageLeftCount);
        
    }

    public void HostageCount_Minus(uint num)
    {
        // After subtracting, a count at or below hostageLowerLimit switches the HUD counter and
        // the title feedback to their Finisher animation. For example, with a limit of 2 and a
        // count of 3, subtracting 1 gives 2 and triggers Finisher.
        hostageLeftCount -= num;
        SetHUD_Hostage(hostageLeftCount, true);
        if (hostageLeftCount <= hostageLowerLimit)
        {
            hostageAnim.SetBool("Finisher", true);
            titleFeedback_Hostage.SetTrigger("Finisher");
        }
    }

    public void HostageCount_Plus(uint num)
    {
        hostageLeftCount += num;
        SetHUD_Hostage(hostageLeftCount, true);
    }

    /// <summary>
    /// Writes the number; the countFeedback animation fires only for changes, not for the initial
    /// SetHostageCount.
    /// </summary>
    private void SetHUD_Hostage(uint value, bool fb = false)
    {
        hostageHUD.text = value.ToString();
        if(fb == true)
        {
            hostageAnim.SetTrigger("countFeedback");
        }
    }

    public void SetLifeCount(int num)
    {
        lifeLeftCount = num;
        // The HUD shows one more than the stored count, so a lifeLeftCount of 2 is displayed as 3.
        // The lower-limit check uses the stored value, not the displayed one.
        SetHUD_Lifes(lifeLeftCount + 1);
        // Unlike SetHostageCount, setting lives can already trigger the Finisher state.
        if(lifeLeftCount <= LifeLowerLimit)
        {
            lifesAnim.SetBool("Finisher", true);
            titleFeedback_Life.SetTrigger("Finisher");
        }
    }

    public void LifeCount_Minus(int num)
    {
        lifeLeftCount-= num;
        SetHUD_Lifes(lifeLeftCount + 1, true);
        if (lifeLeftCount <= LifeLowerLimit)
        {
            lifesAnim.SetBool("Finisher",true);
            titleFeedback_Life.SetTrigger("Finisher");
        }
    }

    public void LifeCount_Plus(int num)
    {
        lifeLeftCount += num;
        // Raising lives never clears a Finisher state set earlier.
        SetHUD_Lifes(lifeLeftCount + 1, true);

    }

    private void SetHUD_Lifes(int value, bool fb = false)
    {
        lifesHUD.text = value.ToString();
        if (fb == true)
        {
            lifesAnim.SetTrigger("countFeedback");
        }
    }

    /// <summary>
    /// Restores the saved time scale and slides out the showing panel and the button column. When
    /// those slides end with isPaused still false, LerpingFunction deactivates the panels.
    /// </summary>
    public void ResumeGame()
    {
        isPaused = false;
        Time.timeScale = previousTimeScale;
        LerpsUnneededPanelsAway();
        myAudioSource.clip = clickSound;
        myAudioSource.Play();
        StartCoroutine(LerpingFunction(panel_ButtonsPanel, posDisplay_ButtonsPanel, posHide_ButtonsPanel));

        panel_GreyOverlay.SetActive(false);
        panel_HUD.SetActive(true);
        eventsystem.SetSelectedGameObject(null);
    }

    /// <summary>
    /// Finds the active scene in the level list and loads the entry after it, or "MainMenu" when
    /// the scene is last or not listed. With entries A, B and C, scene B loads C and scene C loads
    /// MainMenu. The loop never breaks, so for a duplicated scene the last match decides.
    /// </summary>
    public void NextLevel()
    {
        int count = loadedLevelData.Count;
        string ifNone = "MainMenu";

        myAudioSource.clip = clickSound;
        myAudioSource.Play();

        for(int i = 0; i < count; i++)
        {
            if(loadedLevelData[i].level_ActualLoadingName == SceneManager.GetActiveScene().name)
            {
                //this means this level is not the last level in JSON
                if(i + 1 < count)
                {
                    ifNone = loadedLevelData[i + 1].level_ActualLoadingName;
                }
            }
        }
        ChangeScene(ifNone);
    }

    /// <summary>
    /// Fills the caption from the first entry whose loading name matches the active scene, then
    /// hides it after 1.8 seconds through Invoke, which calls TurnOff_DisplayLevelInfo by name.
    /// </summary>
    private void DisplayLevelnfo()
    {
        int count = loadedLevelData.Count;

        for (int i = 0; i < count; i++)
        {
            if (loadedLevelData[i].level_ActualLoadingName == SceneManager.GetActiveScene().name)
            {
                levelName.text = loadedLevelData[i].level_Name;
                levelStage.text = loadedLevelData[i].level_Stage;
                break;
            }
        }
        Invoke("TurnOff_DisplayLevelInfo", 1.8f);
    }

    private void TurnOff_DisplayLevelInfo()
    {
        levelName.gameObject.SetActive(false);
        levelStage.gameObject.SetActive(false);
    }

    /// <summary>
    /// With true, slides out the current panel, slides in the restart confirmation, remembers the
    /// focused button and focuses No. With false, it returns to the default pause panel and
    /// refocuses the remembered button. The level select and quit versions below follow the same
    /// pattern.
    /// </summary>
    public void DisplayRestartConfirmPanel(bool state)
    {
        myAudioSource.clip = clickSound;
        myAudioSource.Play();
        if (state == true)
        {
            LerpsUnneededPanelsAway();
            myCurrentDisplay = DisplayingElements.Restart;
            StartCoroutine(LerpingFunction(panel_RestartConfirm, posHide_Panels, posDisplay_AllElements));
            button_PrevSelected = eventsystem.currentSelectedGameObject;
            eventsystem.SetSelectedGameObject(button_RestartNo);
        }
        else
        {
            LerpsUnneededPanelsAway();
            myCurrentDisplay = DisplayingElements.Default;
            StartCoroutine(LerpingFunction(panel_PauseDefault, posHide_Panels, posDisplay_AllElements));
            eventsystem.SetSelectedGameObject(button_PrevSelected);
        }
    }

    public void DisplayLevelSelectConfirmPanel(bool state)
    {
        myAudioSource.clip = clickSound;
        myAudioSource.Play();
        if (state == true)
        {
            LerpsUnneededPanelsAway();
            myCurrentDisplay = DisplayingElements.LevelSelect;
            StartCoroutine(LerpingFunction(panel_LevelSelectConfirm, posHide_Panels, posDisplay_AllElements));
            button_PrevSelected = eventsystem.currentSelectedGameObject;
            eventsystem.SetSelectedGameObject(button_LevelNo);
        }
        else
        {
            LerpsUnneededPanelsAway();
            myCurrentDisplay = DisplayingElements.Default;
            StartCoroutine(LerpingFunction(panel_PauseDefault, posHide_Panels, posDisplay_AllElements));
            eventsystem.SetSelectedGameObject(button_PrevSelected);
        }
    }

    public void DisplayQuitConfirmPanel(bool state)
    {
        myAudioSource.clip = clickSound;
        myAudioSource.Play();
        if (state == true)
        {
            LerpsUnneededPanelsAway();
            myCurrentDisplay = DisplayingElements.Quit;
            StartCoroutine(LerpingFunction(panel_QuitConfirm, posHide_Panels, posDisplay_AllElements));
            button_PrevSelected = eventsystem.currentSelectedGameObject;
            eventsystem.SetSelectedGameObject(button_QuitNo);
        }
        else
        {
            LerpsUnneededPanelsAway();
            myCurrentDisplay = DisplayingElements.Default;
            StartCoroutine(LerpingFunction(panel_PauseDefault, posHide_Panels, posDisplay_AllElements));
            eventsystem.SetSelectedGameObject(button_PrevSelected);
        }
    }

    /// <summary>
    /// Resets timeScale to 1 first, because the transition's fill advances with Time.deltaTime,
    /// which stays zero while paused.
    /// </summary>
    public void ChangeScene(string levelName)
    {
        Time.timeScale = normalTimeScale;
        myAudioSource.clip = clickSound;
        myAudioSource.Play();
        transitionSystem.StartTransition(false, levelName);
    }

    public void RestartCurrentStage()
    {
        Time.timeScale = normalTimeScale;
        myAudioSource.clip = clickSound;
        myAudioSource.Play();

        // "null" is the value SceneTransitionSystem replaces with the active scene's name, so this
        // reloads the current stage.
        transitionSystem.StartTransition(false, "null");
    }

    public void QuitGame()
    {
        Time.timeScale = normalTimeScale;
        myAudioSource.clip = clickSound;
        myAudioSource.Play();

        Application.Quit();
    }

    /// <summary>
    /// Slides the element from pointA to pointB with an ease-out curve on unscaled time, so it runs
    /// while timeScale is 0. The raw time goes through sin(t·π·0.99): at t = 0.25 s that gives
    /// about 0.70, putting the element 70% of the way. Once the value reaches 0.99, at about 0.46
    /// s, the element snaps to pointB and the loop ends.
    /// </summary>
    IEnumerator LerpingFunction(RectTransform element, Vector2 pointA, Vector2 pointB)
    {
        bool isStillLerping = true;
        float currentLerpTime = 0;
        while (isStillLerping == true)
        {
            currentLerpTime += Time.unscaledDeltaTime;
            float timeLapse = currentLerpTime / 1;

            timeLapse = Mathf.Sin(timeLapse * Mathf.PI * 0.99f); // ease out.

            if (timeLapse < 0.99f)
            {
                element.anchoredPosition = Vector2.Lerp(pointA, pointB, timeLapse);
            }
            else
            {
                element.anchoredPosition = pointB;
                isStillLerping = false;
            }
            yield return null;

        }//end of while

        // After any slide ends while unpaused, all menu panels are deactivated; during a pause
        // they stay active.
        if (isPaused == false)
        {
            SetActive_Panels(isPaused);
        }
    }

    /// <summary>
    /// Cleared while a shake runs, so a second request is dropped rather than overlapping.
    /// </summary>
    bool canShake;
    public void Camera_Shake(float duration, float magnitute)
    {
        StartCoroutine(CameraShake_ActualShake(duration, magnitute));
    }

    /// <summary>
    /// Each frame offsets the main camera's x and y by up to ±shakeStrength from its starting
    /// position, keeping z, until duration seconds of scaled time have passed, then puts the camera
    /// back. A strength of 0.5 gives offsets within [-0.5, 0.5]. Because time is scaled, the shake
    /// makes no progress while paused.
    /// </summary>
    IEnumerator CameraShake_ActualShake(float duration, float shakeStrength)
    {
        if (!canShake)
            yield break;

        canShake = false;

        Vector3 cameraOriginalPos = Camera.main.transform.position;
        float elapsedTimer = 0.0f;

        while (elapsedTimer < duration)
        {
            float xPos = cameraOriginalPos.x + UnityEngine.Random.Range(-1.0f, 1f) * shakeStrength;
            float yPos = cameraOriginalPos.y + UnityEngine.Random.Range(-1.0f, 1f) * shakeStrength;

            Camera.main.transform.position = new Vector3(xPos, yPos, cameraOriginalPos.z);

            elapsedTimer += Time.deltaTime;

            yield return null;
        }
        Camera.main.transform.position = cameraOriginalPos;
        canShake = true;
    }
}
