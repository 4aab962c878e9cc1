/*
 * Keeps its GameObject alive across scene loads and reports app pause, resume and quit to the
 * Umeng analytics library.
 */
using UnityEngine;
using Umeng;

public class UmengAndroidLifeCycleCallBack : MonoBehaviour {

	void Awake(){
		DontDestroyOnLoad (transform.gameObject);
	}

	void OnApplicationPause(bool isPause){
		if (isPause) {
			Analytics.onPause();
		} else {
            Analytics.onResume();
		}
	}

	void OnApplicationQuit(){
        Analytics.onKillProcess();
	}
}
