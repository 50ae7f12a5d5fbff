/*
 * Runs the main menu, which swaps the title panel with a quit confirmation or a credits panel by
 * sliding them between two positions set in the inspector. After each swap it moves focus to the
 * matching button, and it hands scene changes to SceneTransitionSystem. The first selection is
 * cleared at start, so nothing is highlighted until horizontal input gives Play the focus.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;


public class MainMenuLogic : MonoBehaviour
{
    //scene transition system
    SceneTransitionSystem transitionSystem;
    
    
    public RectTransform panel_MainTitle;
    public RectTransform panel_QuitConfirm;
    public RectTransform panel_Credits;

    /// <summary>
    /// Shared by every panel, so one panel occupies displayPos while the others wait at hiddenPos.
    /// </summary>
    public Vector2 displayPos;
    public Vector2 hiddenPos;

    //misc
    public AudioClip clickSound;
    private AudioSource myAudioSource;

    //control
    public EventSystem eventSystem;
    private const float axisTreshold = 0.2f;
    public GameObject button_Play;
    public GameObject button_Quit;
    public GameObject button_QuitNo;
    public GameObject button_Credit;
    public GameObject button_CreditBack;

    // Start is called before the first frame update
    void Start()
    {   //bg music
        AudioManager.ChangeBgMusic("GameplayBGM");

        transitionSystem = GameObject.FindWithTag("SceneTransitionSystem").GetComponent<SceneTransitionSystem>();

        myAudioSource = gameObject.GetComponent<AudioSource>();
        panel_MainTitle.anchoredPosition = displayPos;
        panel_QuitConfirm.anchoredPosition = hiddenPos;

        //remove selected
        eventSystem.firstSelectedGameObject = null;
    }

    /// <summary>
    /// With true, slides the title out and the quit panel in, then focuses No; with false, both
    /// slides run the other way and focus returns to Quit. The two slides run at the same time.
    /// </summary>
    public void DisplayQuitPanel(bool isDisplay)
    {
        myAudioSource.clip = clickSound;
        myAudioSource.Play();
        if (isDisplay == true)
        {
            StartCoroutine(LerpingFunction(panel_MainTitle, displayPos, hiddenPos));
            StartCoroutine(LerpingFunction(panel_QuitConfirm, hiddenPos, displayPos));
            eventSystem.SetSelectedGameObject(button_QuitNo);
        }
        else
        {
            StartCoroutine(LerpingFunction(panel_QuitConfirm, displayPos, hiddenPos));
            StartCoroutine(LerpingFunction(panel_MainTitle, hiddenPos, displayPos));
            eventSystem.SetSelectedGameObject(button_Quit);
        }
    }

    /// <summary>
    /// The same swap with the credits panel, focusing its Back button, or Credit on the way back.
    /// </summary>
    public void DisplayCreditsPanel(bool display)
    {
        myAudioSource.clip = clickSound;
        myAudioSource.Play();

        if(display == true)
        {
            StartCoroutine(LerpingFunction(panel_MainTitle, displayPos, hiddenPos));
            StartCoroutine(LerpingFunction(panel_Credits, hiddenPos, displayPos));
            eventSystem.SetSelectedGameObject(button_CreditBack);
        }
        else
        {
            StartCoroutine(LerpingFunction(panel_Credits, displayPos, hiddenPos));
            StartCoroutine(LerpingFunction(panel_MainTitle, hiddenPos, displayPos));
            eventSystem.SetSelectedGameObject(button_Credit);
        }
    }

    public void ChangeScene(string levelName)
    {
        myAudioSource.clip = clickSound;
        myAudioSource.Play();
        transitionSystem.StartTransition(false, levelName);
    }

    public void QuitGame()
    {
        myAudioSource.clip = clickSound;
        myAudioSource.Play();
        Application.Quit();
    }

    /// <summary>
    /// A horizontal push past 0.2 in either direction gives focus to Play only when nothing is
    /// selected; it never moves an existing selection.
    /// </summary>
    public void Update()
    {
        if (Input.GetAxis("Horizontal") > axisTreshold)
        {
            Axis_ActivateRight();
        }
        else if(Input.GetAxis("Horizontal") < -axisTreshold)
        {
            Axis_ActivateLeft();
        }
    }

    private void Axis_ActivateRight()
    {
        //when none is active
        if (eventSystem.currentSelectedGameObject == null)
        {
            eventSystem.SetSelectedGameObject(button_Play);
        }
    }

    private void Axis_ActivateLeft()
    {
        if (eventSystem.currentSelectedGameObject == null)
        {
            eventSystem.SetSelectedGameObject(button_Play);
        }
    }
    //Animation related
    IEnumerator LerpingFunction(RectTransform element, Vector2 pointA, Vector2 pointB)
    {

        // The same sin-based ease-out slide as the other menu scripts, on scaled time; the element
        // reaches pointB after about 0.46 s.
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
