/*
 * Runs scene changes with a black screen wipe and a music fade, kept alive across scenes as a
 * single instance. GoToScene locks input, clears the localization text cache, stops any running
 * transition and starts GoToScene_Delayed. That coroutine slides the black panel in, loads the
 * scene, starts its music, slides the panel out and then restores input. The static inProcess flag
 * is set while a fade runs and cleared when the reveal finishes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class NavigationController : MonoBehaviour
{
    public static bool inProcess;

    public float fadeSpeed = 0.4f;
    public GameObject fadeOutCanvasPrefab;
    public float mapDelay = 0.1f;
    public float clearLevelDelay = 2.5f;
    GameObject fadeOutCanvas;
    Image blackSquare;

    public static NavigationController instance = null;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(this.gameObject);
            return;
        }

        DontDestroyOnLoad(this.gameObject);
    }

    private void Start()
    {
        CreateFadeOutCanvas();
        StartCoroutine(FadeIn());

        // FadeIn runs to its first yield inside StartCoroutine and sets inProcess to true; this
        // line then clears it, so the opening fade does not hold the flag.
        inProcess = false;
    }

    //LOADING SCENES / LEVELS
    public void GoToScene(string name)
    {
        DisableEventSystem(false);

        // The cached components belong to the scene being left, so the map starts empty for the
        // next one.
        Localization.instance.textMap.Clear();

        // Stopping any transition already under way keeps two wipes from driving the same panel at
        // once.
        StopAllCoroutines();
        StartCoroutine(GoToScene_Delayed(name));
    }

    void CreateFadeOutCanvas()
    {
        fadeOutCanvas = Instantiate(fadeOutCanvasPrefab, transform);
        blackSquare = fadeOutCanvas.GetComponentInChildren<Image>();
    }

    IEnumerator FadeOut()
    {
        float fadeLevel = 0;
        inProcess = true;

        fadeOutCanvas.SetActive(true);

        while (fadeLevel < 1)
        {
            blackSquare.material.SetFloat("_Fade", fadeLevel);
            // The level rises by elapsed time over fadeSpeed, so the fade takes about fadeSpeed
            // seconds.
            fadeLevel += Time.deltaTime / fadeSpeed;
            yield return new WaitForFixedUpdate();
        }
        blackSquare.material.SetFloat("_Fade", 1);
    }

    IEnumerator FadeOutEnter()
    {
        inProcess = true;

        blackSquare.material.SetFloat("_Fade", 1);
        fadeOutCanvas.SetActive(true);

        RectTransform myRect = blackSquare.GetComponent<RectTransform>();
        // The extra 20 units place the panel fully past the right edge at the start.
        float screenWidth = blackSquare.transform.parent.GetComponent<RectTransform>().rect.width + 20;

        myRect.offsetMin = new Vector2(screenWidth, 0);
        myRect.offsetMax = new Vector2(0, 0);

        float t;
        float timer = fadeSpeed;
        float GoTo = Time.time;

        float levelFade = 0;
        while (timer > 0)
        {
            // levelFade is the time left over fadeSpeed, running from 1 to 0. With fadeSpeed 0.4,
            // after 0.1 s it is 0.75, so the panel's left edge sits at 75% of screenWidth and the
            // music fade level is 0.75.
            levelFade = timer / fadeSpeed;
            myRect.offsetMin = new Vector2(levelFade * screenWidth, 0);



            SoundController.instance.SetMusicFadeLevel(levelFade);

            yield return new WaitForFixedUpdate();

            t = Time.time;
            timer = fadeSpeed - (t - GoTo);
        }

        myRect.offsetMin = new Vector2(0, 0);

        //stop the current music after the effect
        if (SoundController.instance.activeMusicChannel != null)
        {
            // Once the screen is covered, the current music is silenced and paused.
            SoundController.instance.activeMusicChannel.volume = 0;
            SoundController.instance.activeMusicChannel.Pause();
        }
    }

    IEnumerator FadeIn()
    {
        float fadeLevel = 1;
        inProcess = true;

        fadeOutCanvas.SetActive(true);

        while (fadeLevel > 0)
        {
            blackSquare.material.SetFloat("_Fade", fadeLevel);
            fadeLevel -= Time.deltaTime / fadeSpeed;
            yield return new WaitForFixedUpdate();
        }

        blackSquare.material.SetFloat("_Fade", 0);
        fadeOutCanvas.SetActive(false);
    }

    IEnumerator FadeInEnter()
    {
        inProcess = true;
        blackSquare.material.SetFloat("_Fade", 1);
        fadeOutCanvas.SetActive(true);

        RectTransform rect = blackSquare.GetComponent<RectTransform>();
        blackSquare.transform.localScale = new Vector3(1, 1, 1);


        rect.offsetMin = new Vector2(0, 0);
        rect.offsetMax = new Vector2(0, 0);

        float screenWidth = blackSquare.transform.parent.GetComponent<RectTransform>().rect.width + 20;


        StartCoroutine(SoundController.instance.FadeIn());

        float t;
        float timer = 0;
        float GoTo = Time.time;

        float levelFade = 0;
        while (timer < fadeSpeed)
        {
            levelFade = timer / fadeSpeed;
            // The right edge moves left from 0 to -screenWidth, uncovering the scene from the
            // right while the sound fades in alongside.
            rect.offsetMax = new Vector2(-levelFade * screenWidth, 0);
            yield return new WaitForFixedUpdate();

            t = Time.time;
            timer = t - GoTo;
        }

        rect.offsetMax = new Vector2(-screenWidth, 0);

        blackSquare.material.SetFloat("_Fade", 0);
        fadeOutCanvas.SetActive(false);
    }

    IEnumerator GoToScene_Delayed(string name)
    {
        if (name == "Level" || name == "EndingScene")
        {
            yield return new WaitForSeconds(mapDelay);
        }
        yield return FadeOutEnter();

        // The death and clear flags are reset while the screen is covered, before the next scene
        // loads.
        EventsHandler.deathProcessUnderway = false;
        EventsHandler.clearProcessUnderway = false;

        yield return SceneManager.LoadSceneAsync(name);
        // The new scene brings its own EventSystem, which stays off until the reveal ends.
        DisableEventSystem(false);

        //start the music
        yield return new WaitForFixedUpdate();//allow the transition scene to play
        if (SoundController.instance != null)
        {
            // The music is chosen by the scene name.
            SoundController.instance.PlayMusic(name);
        }

        yield return FadeInEnter();

        inProcess = false;

        // Input returns only after the reveal has finished.
        DisableEventSystem(true);
    }

    public static void DisableEventSystem(bool state = false)
    {
        // Called with no argument, this disables both key input and the first EventSystem found;
        // passing true turns them back on.
        GameController.keysActive = state;

        EventSystem ev = GameObject.FindObjectOfType<EventSystem>();
        if (ev != null)
        {
            ev.enabled = state;
        }
    }

    public void OpenGameUrl()
    {
        Utilities.OpenGameInStore();
    }

    public void DestroyBuyGameObject(GameObject obj)
    {
        // Does what BuyGame_UI.DestroyCanvas does, for any object passed in: restore the HUD,
        // clear isOn and destroy the object.
        var hud = GameObject.FindObjectOfType<HUD>();
        if (hud != null)
        {
            hud.SetHUDMode(HUD.HUDMode.Normal);
        }

        BuyGame_UI.isOn = false;

        Destroy(obj);
    }
}
