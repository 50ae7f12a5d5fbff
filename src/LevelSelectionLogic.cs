/*
 * Runs the level select screen: a scrolling column of level buttons moved through with the
 * vertical axis, and an information panel that slides in once a level is chosen and holds the Play
 * and main menu buttons. Update switches on isScrolling between two modes, stepping through the
 * list or focusing the panel's buttons, and the horizontal axis crosses between them. Level
 * details come from the same JSON-lines data file as the in-game UI, matched by stage string. The
 * chosen scene name is passed to SceneTransitionSystem, while MouseScrollHelper sets
 * mouseOverPanel from pointer events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.IO;

public class LevelSelectionLogic : MonoBehaviour
{
    //transition system
    SceneTransitionSystem transitionSystem;
    
    
    //overlay follow markmer
    public RectTransform overlay_SelectedLevel;
    /// <summary>
    /// Places the overlay 15 units left of and 15 units above the anchor of the button it follows.
    /// </summary>
    private Vector2 offSet = new Vector2(-15, 15);

    //need a black back drop to signal the switch from dsiplayed to not display
    public RectTransform panel_LevelInformationBackDrop;
    //need a main panel 
    public RectTransform panel_LevelInformation;

    private Vector2 displayPos = new Vector2(0, 0);
    /// <summary>
    /// Off screen to the left; panels slide from here to displayPos.
    /// </summary>
    private Vector2 hiddenPos = new Vector2(-1600, 0);
    /// <summary>
    /// True until the first level is shown. While true the info panel is hidden, so navigation
    /// sends focus to the main menu button instead of Play.
    /// </summary>
    private bool isFirstTimeLoaded;

    //fill the panel with proper info
    public Text title_LevelTitle;
    public Text title_LevelDifficulty;
    public Text title_LevelNumber;
    public Text title_LevelDescription;
    /// <summary>
    /// Scene name of the last level filled in; null until then, which PlayGame checks.
    /// </summary>
    private string levelToLoad;

    //a list of level data
    private List<LevelData> loadedLevelData;
    private const string jsonFileName = "data.json";

    //sounds.
    public AudioClip clickSound;
    public AudioClip clickSound2;
    private AudioSource myAudioSource;

    private float lerpTime;
    public ScrollRect myScrollRect;
    public Button[] myButtons;

    /// <summary>
    /// Index into myButtons; it starts at 0.
    /// </summary>
    private int currentSelectedButtonIndex;
    private float newVerticalPosition;
    private float verticalAxis;
    private float horizontalAxis; const float axisTreshold = 0.1f;

    public bool mouseOverPanel;
    public bool isScrolling;

    public EventSystem eventSystem;
    public Button button_Play;
    public Button button_Main;

    private Button button_PrevScrollButton;

    private float scrollTimer;
    /// <summary>
    /// Minimum time between two list steps while the axis is held; at 0.15 s, holding down moves
    /// about six or seven buttons per second.
    /// </summary>
    private const float scrollTimerMax = 0.15f;
    private bool canNextButton;

    public GameObject stampFB;

    // Start is called before the first frame update
    void Start()
    { //bg music
        AudioManager.ChangeBgMusic("GameplayBGM");

        transitionSystem = GameObject.FindWithTag("SceneTransitionSystem").GetComponent<SceneTransitionSystem>();
        
        myAudioSource = this.gameObject.GetComponent<AudioSource>();
        //overlay
        overlay_SelectedLevel.anchoredPosition = new Vector2(1000, 1000);
        isFirstTimeLoaded = true;

        //panel setup
        panel_LevelInformationBackDrop.anchoredPosition = hiddenPos;
        panel_LevelInformation.anchoredPosition = hiddenPos;

        LoadLevelData();

        //for smooth scrolling
        isScrolling = true;
        mouseOverPanel = false;
        canNextButton = true;
        // Remembered so that moving left from the panel returns focus to this button.
        button_PrevScrollButton = myButtons[currentSelectedButtonIndex];
        myButtons[currentSelectedButtonIndex].Select();
        // Maps the index to a ScrollRect position where 1 is the top: with 5 buttons, index 0
        // gives 1, index 2 gives 0.5 and index 4 gives 0.
        newVerticalPosition = 1f - ((float)currentSelectedButtonIndex / ((float)myButtons.Length - 1f));
    }

    private void LoadLevelData()
    {
        string filePath = Path.Combine(Application.streamingAssetsPath, jsonFileName);
        loadedLevelData = new List<LevelData>();

        if (File.Exists(filePath))
        {
            string[] dataAsJson = File.ReadAllLines(filePath);

            foreach(string levelDataProper in dataAsJson)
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

    /// <summary>
    /// Copies the entry whose level_Stage equals stageNum into the panel texts and levelToLoad. The
    /// loop does not stop, so the last match wins, and no match leaves the previous values.
    /// </summary>
    private void InformationPanelFill(string stageNum)
    {
        foreach(LevelData levelData in loadedLevelData)
        {
            if(levelData.level_Stage == stageNum)
            {
                title_LevelTitle.text = levelData.level_Name;
                title_LevelDifficulty.text = levelData.level_Difficulty;
                title_LevelNumber.text = levelData.level_Stage;
                title_LevelDescription.text = levelData.level_Description;
                levelToLoad = levelData.level_ActualLoadingName;
            } 
        }
    }


    public void Update()
    {
        verticalAxis = Input.GetAxis("Vertical");
        horizontalAxis = Input.GetAxis("Horizontal");
        //control via key stroke
        if (isScrolling == true)
        {
            // While the pointer is over the list, both keyboard stepping and the scroll pull are
            // skipped.
            if (mouseOverPanel == false)
            {
                
                // Moves one button per axis push past the threshold, clamped to the ends of the
                // list, then blocks further steps until scrollTimer reaches scrollTimerMax.
                if ((verticalAxis > axisTreshold ^ verticalAxis < -axisTreshold) && canNextButton == true)
                {
                    //Up was pressed
                    if (verticalAxis > axisTreshold)
                    {
                        currentSelectedButtonIndex = Mathf.Clamp(currentSelectedButtonIndex - 1, 0, myButtons.Length - 1);
                    }
                    //Down was pressed
                    else if (verticalAxis < -axisTreshold)
                    {
                        currentSelectedButtonIndex = Mathf.Clamp(currentSelectedButtonIndex + 1, 0, myButtons.Length -1);
                    }
                    myButtons[currentSelectedButtonIndex].Select();
                    newVerticalPosition = 1 - ((float)currentSelectedButtonIndex / ((float)myButtons.Length - 1.0f));

                    canNextButton = false;
                }

                // Eases the scroll position toward the selected button's target every frame.
                myScrollRect.verticalNormalizedPosition = Mathf.Lerp(myScrollRect.verticalNormalizedPosition, newVerticalPosition, Time.deltaTime / lerpTime);
 
            }

            if(canNextButton == false)
            {
                scrollTimer += Time.deltaTime;
                if(scrollTimer >= scrollTimerMax)
                {
                    canNextButton = true;
                    scrollTimer = 0;
                }
            }

            // Moving right leaves the list, remembers the current button, and focuses Main before
            // any level is shown or Play afterwards.
            if (horizontalAxis > axisTreshold)
            {
                if (isFirstTimeLoaded == true)
                {
                    isScrolling = false;
                    button_PrevScrollButton = myButtons[currentSelectedButtonIndex];
                    button_Main.Select();
                }
                else
                {
                    isScrolling = false;
                    button_PrevScrollButton = myButtons[currentSelectedButtonIndex];
                    button_Play.Select();
                }
            }
        }
        else
        {
            //check if left was pressed
            if(horizontalAxis < -axisTreshold)
            {
                // Moving left returns focus to the remembered list button.
                button_PrevScrollButton.Select();
                isScrolling = true;
            }

            // Up and down switch between Main and Play, only once the panel has been shown.
            if(isFirstTimeLoaded == false)
            {
                if (verticalAxis > axisTreshold)
                {
                    button_Main.Select();
                }
                else if (verticalAxis < -axisTreshold)
                {
                    button_Play.Select();
                }
            }
        }
    }

    /// <summary>
    /// The first call also slides in the backdrop. Every call refills the panel and replays its
    /// slide from hiddenPos, so picking another level animates it in again.
    /// </summary>
    public void ShowLevelInformation(string stageNum)
    {
        myAudioSource.clip = clickSound;
        myAudioSource.Play();

        if (isFirstTimeLoaded == true)
        {
            isFirstTimeLoaded = false;
            StartCoroutine(LerpingFunction(panel_LevelInformationBackDrop, hiddenPos, displayPos));
            InformationPanelFill(stageNum);
            StartCoroutine(LerpingFunction(panel_LevelInformation, hiddenPos, displayPos));
        }
        else
        {
            InformationPanelFill(stageNum);
            StartCoroutine(LerpingFunction(panel_LevelInformation, hiddenPos, displayPos));
        }
    }

    /// <summary>
    /// Sets the selection from a button's own index, as on a click, and jumps the scroll straight
    /// there instead of easing.
    /// </summary>
    public void SetButtonNumber(int buttonIndex)
    {
        currentSelectedButtonIndex = buttonIndex;
        myButtons[currentSelectedButtonIndex].Select();
        newVerticalPosition = 1 - ((float)currentSelectedButtonIndex / ((float)myButtons.Length - 1.0f));
        myScrollRect.verticalNormalizedPosition = newVerticalPosition;
    }

    public void ChangeScene()
    {
        myAudioSource.clip = clickSound2;
        myAudioSource.Play();
        transitionSystem.StartTransition(false, levelToLoad);
    }

    public void ChangeSceneViaString(string levelToLoad)
    {
        myAudioSource.clip = clickSound2;
        myAudioSource.Play();
        transitionSystem.StartTransition(false, levelToLoad);
    }

    /// <summary>
    /// Does nothing until a level has been shown; then it shows the stamp and calls ChangeScene by
    /// name one second later.
    /// </summary>
    public void PlayGame()
    {
       
        myAudioSource.clip = clickSound;
        myAudioSource.Play();
        
        if (levelToLoad != null)
        {
            stampFB.SetActive(true);
            Invoke("ChangeScene", 1f);
        }
    }

    /// <summary>
    /// Reparents the overlay under the given marker so it moves with it, offset by offSet.
    /// </summary>
    public void SetOverlayFollowMarker( RectTransform reference)
    {
        overlay_SelectedLevel.SetParent(reference);
        overlay_SelectedLevel.anchoredPosition = new Vector2(0 , 0) + offSet;
    }

    //Animation related
    IEnumerator LerpingFunction(RectTransform element, Vector2 pointA, Vector2 pointB)
    {

        // The same sin-based ease-out slide as the in-game menu, finishing after about 0.46 s, but
        // measured in scaled Time.deltaTime.
        bool isStillLerping = true;
        float currentLerpTime = 0;
        while (isStillLerping == true)
        {
            currentLerpTime += Time.deltaTime;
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

        }
    }
}
