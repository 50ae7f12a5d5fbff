/*
 * Keeps one transition object alive across scenes. A radial fill on an image covers the screen
 * before a scene loads and uncovers it after each load. StartTransition ignores calls while a
 * transition runs, and passing "null" as the scene reloads the active one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


//turned into generalised class, can be used for any kind of general transition;making it a singleton.
public class SceneTransitionSystem : MonoBehaviour
{
    private bool canCallTransition = true;

    public float totalTransitionTime;
    public Image transitionalCircle;

    private void Awake()
    {
        // A second copy arriving with a new scene destroys itself, keeping the first one and its
        // sceneLoaded handler.
        if (FindObjectsOfType(GetType()).Length > 1)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            SceneManager.sceneLoaded += ReInitialiseMe;
        }
    }

    public void ReInitialiseMe(Scene scene, LoadSceneMode load)
    {
        var canvas = GetComponent<Canvas>();

        canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        // Every scene load starts the uncovering fill.
        StartTransition(true);
    }

    public void StartTransition(bool isLoadingIn, string sceneName = "null")
    {
        if (canCallTransition == true)
        {
            canCallTransition = false;
            StartCoroutine(Transition(isLoadingIn, sceneName));
        }
    }

    IEnumerator Transition(bool loadingIn, string sceneToLoad)
    {
        float timer = 0;
        float lerpValue = 0;
        transitionalCircle.fillAmount = loadingIn ? 1 : 0;
        while (timer < totalTransitionTime)
        {
            timer += Time.deltaTime;
            lerpValue = timer / totalTransitionTime;

            // Loading in runs the fill from 1 to 0, loading out from 0 to 1; with
            // totalTransitionTime 0.5 s, a timer at 0.25 gives 0.5 either way.
            lerpValue = loadingIn ? 1 - lerpValue : lerpValue;
            transitionalCircle.fillAmount = lerpValue;

            yield return null;
        }

        // Re-enabled before LoadScene, so the next scene's uncovering transition can start.
        canCallTransition = true;

        //load scene only when not loading in
        if (!loadingIn)
        {
            sceneToLoad = sceneToLoad == "null" ? SceneManager.GetActiveScene().name : sceneToLoad;
            SceneManager.LoadScene(sceneToLoad);
        }
    }
}
