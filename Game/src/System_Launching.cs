/*
 * Plays a startup logo video and then hands off to the "1_update" scene. If the video has not
 * started within about two seconds, or the player reports an error, a fallback logo sprite fades
 * in and out instead. Control passes through a chain of coroutines: Check_GalsaTraLogo starts
 * either ReStart_GalsaTraLogo or FadeIn_Logo, and ReStart_GalsaTraLogo always ends by starting
 * FadeIn_Logo. FadeIn_Logo waits for the video to stop, fades and slightly enlarges this object's
 * own sprite, then loads the next scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

public class System_Launching : MonoBehaviour
{
    public string[] NotLoad_DB_List = new string[0];
    public VideoPlayer Video_GalsaTraLogo;
    public SpriteRenderer GalsaTraLogo_Texture;
    void Awake()
    {
        // Started by name so that the error handler can stop it by the same string.
        StartCoroutine("Check_GalsaTraLogo");
        Video_GalsaTraLogo.errorReceived += delegate (VideoPlayer source, string message )
        {
            UnityEngine.Debug.Log("System_Launching : " + message);
            // Stops the start-up wait first, so that it cannot start the fallback a second time.
            StopCoroutine("Check_GalsaTraLogo");
            StartCoroutine("ReStart_GalsaTraLogo");
        };
    }

	// Use this for initialization
	void Start ()
    {
	
	}


    IEnumerator Check_GalsaTraLogo()
    {
        float timer = 0.0f;
        // Polls once per frame, adding frame time each pass; at 60 fps this is about 120 frames
        // before passing 2.0 seconds.
        while (Video_GalsaTraLogo.isPlaying == false)
        {
            timer += Time.deltaTime;
            if (timer > 2.0f)
            {
                StartCoroutine("ReStart_GalsaTraLogo");
                yield break;
            }
            yield return null;
        }
        StartCoroutine(FadeIn_Logo());
    }

    IEnumerator ReStart_GalsaTraLogo()
    {
        // If the video is playing by now, the fallback sprite is skipped and FadeIn_Logo waits for
        // the video to finish.
        if (Video_GalsaTraLogo.isPlaying == false)
        {
            Video_GalsaTraLogo.Stop();
            GalsaTraLogo_Texture.gameObject.SetActive(true);
            float timer = 0.0f;
            Color startColor = GalsaTraLogo_Texture.color;
            Color targetColor = Color.white;
            while (timer <= 1.0f)
            {
                // The timer grows by frame time, so the fade-in takes about one second; Color.Lerp
                // clamps t above 1, so the last frame lands on white.
                timer += Time.deltaTime * 1.0f;
                GalsaTraLogo_Texture.color = Color.Lerp(startColor, targetColor, timer);
                yield return null;
            }
            yield return new WaitForSeconds(1.0f);
            timer = 0.0f;
            while (timer <= 1.0f)
            {
                // At double speed the fade back to the start colour takes about half a second.
                timer += Time.deltaTime * 2.0f;
                GalsaTraLogo_Texture.color = Color.Lerp(targetColor, startColor, timer);
                yield return null;
            }
        }
        StartCoroutine(FadeIn_Logo());
    }

    IEnumerator FadeIn_Logo()
    {
        // Blocks until the video stops playing before the closing animation begins.
        while (Video_GalsaTraLogo.isPlaying == true)
            yield return null;

        Video_GalsaTraLogo.enabled = false;

        float timer = 0.0f;
        // Requires a tk2dSprite on this same object.
        tk2dSprite sprite = GetComponent<tk2dSprite>();
        Color startColor = sprite.color;
        Color targetColor = Color.white;
        while (timer <= 1.0f)
        {
            timer += Time.deltaTime * 1.0f;
            sprite.color = Color.Lerp(startColor, targetColor, timer);
            yield return null;
        }

        timer = 0.0f;
        float speed = 0.5f;
        Vector3 startScale = Vector3.one;
        Vector3 targetScale = new Vector3(1.05f, 1.05f, 1.0f);
        Transform target = GetComponent<Transform>();
        while (timer <= 1.0f)
        {
            // At speed 0.5 the scale moves from 1 to 1.05 over about two seconds before the scene
            // changes.
            timer += Time.deltaTime * speed;
            target.localScale = Vector3.Lerp(startScale, targetScale, timer);
            yield return null;
        }

        SceneManager.LoadScene("1_update");
    }
}
