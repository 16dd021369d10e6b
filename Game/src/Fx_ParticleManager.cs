/*
 * Turns off or destroys its own object DisableTime seconds after each enable, timed by a coroutine
 * started from OnEnable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class Fx_ParticleManager : MonoBehaviour {

    public float DisableTime= 1.0f;

    [HideInInspector]
    public bool isDestroy;

    
    private GameObject go;

    void OnEnable()
    {
        go = gameObject;
        StartCoroutine(DisableFx());
    }

    IEnumerator DisableFx()
	{
        yield return new WaitForSeconds(DisableTime);

        // When isDestroy is false the object is only deactivated, so a later SetActive(true) calls
        // OnEnable and restarts the timer.
        if (isDestroy)
        {
            Destroy(gameObject);
        }
        else
        {
            go.SetActive(false);
        }
    }
}
