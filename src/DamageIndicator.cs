/*
 * Fades a hit-direction indicator out and removes it. Start begins a linear iTween alpha fade from
 * 1 to 0 over 1.5 seconds after a 0.5-second wait, then unregisters and destroys the object.
 * Disabling the indicator early does the same at once and stops the tween.
 */
using UnityEngine;
using System;

[AddComponentMenu("")]
public class DamageIndicator : MonoBehaviour {
	
	void Start() {
		WaitAndRemove(0.5f);
	}

	void Update () {
	
	}
	
	void OnDisable() {
		UIDamageIndicator.Instance.RemoveIndicator(this.gameObject);
		iTween.Stop(gameObject);
		Destroy(this.gameObject);
	}
	
	void WaitAndRemove(float waitTime)
	{
		float fadeOutDuration = 1.5f;
		iTween.ValueTo(gameObject, iTween.Hash("from", 1.0f, 
			"to", 0.0f, 
			"time", fadeOutDuration, 
			"delay", waitTime, 
			"onupdate", new Action<float>((x) => {
				gameObject.GetComponent<UIPanelAlphaEx>().alpha = x;
			}),
			"oncomplete", new Action<float>((x) => {
				UIDamageIndicator.Instance.RemoveIndicator(this.gameObject);
				Destroy(this.gameObject);
			}),
			"easetype", iTween.EaseType.linear));
	}
}
