/*
 * Waits four seconds after this bootstrap object starts, then asks the game's SceneManager to load
 * the Startup scene, passing Bootstrap as the second scene argument.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;
using BountyStars;

public class BootStrapScene : MonoBehaviour {

	// Use this for initialization
	void Start () {
    Debug.Log("BootstrapScene Start Time is: " + DateTime.Now.ToLongTimeString());
    StartCoroutine(StartupAfterSeconds(4));
	}
	
  private IEnumerator StartupAfterSeconds(float delay)
  {
    yield return new WaitForSeconds(delay);

    SceneManager.LoadScene(SceneManager.SceneName.Startup, SceneManager.SceneName.Bootstrap);
  }
}
