/*
 * Drives a full-screen loading overlay reached through a static instance. It shows a random hint,
 * toggles the dialog, indicator and happy or sad faces, and fades through an Animator. Each fade
 * is a coroutine started by name, so calling it again restarts its one-second timer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LoadingPanel : MonoBehaviour {
	/// <summary>
	/// Set in Awake, so Instance is null until this component's object has woken.
	/// </summary>
	private static LoadingPanel instance;
	public static LoadingPanel Instance {
		get {
			return instance;
		}
	}

	private List<string> texts = new List<string> {
		"Tap to shoot. Tap and hold to shoot continually.",
		"Turrets in different color special restraint zombies in corresponding color.",
		"Collocation of turrets and skills will make your life more easier.",
        "Remember to unlock and upgrade turrets and skills in time.",
        "There is one free use for each skill everytime start a new level.",
        "Two ways to use skills：Tap、 Drag the skill icon to an enemy." };

	public Transform Panel;
	public Image PanelBg;
	public Transform Dialog;
	public Text Hint;
	public Transform LoadingIndicator;
	public Animator Fade;
	public Transform Happy;
	public Transform Sad;

	void Awake() {
		instance = this;
		// Random.Range with int bounds excludes the maximum, so any of the six hints can be
		// picked.
		SetText(texts[Random.Range(0, texts.Count)]);
	}
		
	public void ShowPanel() {
		PanelBg.color = Color.black;
		Dialog.gameObject.SetActive(true);
		LoadingIndicator.gameObject.SetActive(true);
		Panel.gameObject.SetActive(true);
		gameObject.SetActive(true);
	}

	public void FadeOutPanel() {
		StopCoroutine("FadeOutPanelRotine");
		StartCoroutine("FadeOutPanelRotine");
	}

	/// <summary>
	/// Holds the Fade bool for one second, then clears it and deactivates both the panel and this
	/// object, so ShowPanel or FadeInPanel is needed to bring it back.
	/// </summary>
	IEnumerator FadeOutPanelRotine() {
		Panel.gameObject.SetActive(true);
		Fade.SetBool("Fade", true);
		yield return new WaitForSeconds(1);
		Fade.SetBool("Fade", false);
		Panel.gameObject.SetActive(false);
		gameObject.SetActive(false);
	}

	public void FadeInPanel() {
		// The objects are activated before the coroutine starts because Unity cannot start a
		// coroutine on an inactive object.
		Panel.gameObject.SetActive(true);
		gameObject.SetActive(true);
		StopCoroutine("FadeInPanelRotine");
		StartCoroutine("FadeInPanelRotine");
	}

	IEnumerator FadeInPanelRotine() {
		Fade.SetBool("FadeIn", true);
		yield return new WaitForSeconds(1);
		Fade.SetBool("FadeIn", false);
	}

	public void HideLoadingIndicator() {
		LoadingIndicator.gameObject.SetActive(false);
	}

	public void ShowLoadingIndicator() {
		LoadingIndicator.gameObject.SetActive(true);
	}

	public void SetText(string text) {
		Hint.text = text;
	}

	public void ShowHappy() {
		Sad.gameObject.SetActive(false);
		Happy.gameObject.SetActive(true);
	}

	public void ShowSad() {
		Happy.gameObject.SetActive(false);
		Sad.gameObject.SetActive(true);
	}
}
