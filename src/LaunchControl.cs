/*
 * Launch screen whose dismiss button appears only after two seconds; pressing it hides the whole
 * screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LaunchControl : MonoBehaviour {
    public Button knowButton;

	void Start () {
        knowButton.onClick.AddListener(() => {
            gameObject.SetActive(false);
        });
        knowButton.gameObject.SetActive(false);
        StartCoroutine(ShowButton());
    }
	
	void Update () {
		
	}

    /// <summary>
    /// Realtime wait, so the delay still runs when Time.timeScale is zero.
    /// </summary>
    IEnumerator ShowButton() {
        yield return new WaitForSecondsRealtime(2);
        knowButton.gameObject.SetActive(true);
    }
}
