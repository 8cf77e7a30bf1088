/*
 * Pulses this renderer's alpha up and down. When IsChnageScene is set, it also loads the
 * ModeSelection scene after a short random delay.
 */
using System;
using System.Collections;
using UnityEngine;

public class LoadingGameplay : MonoBehaviour
{
	private void Start()
	{
		if (this.IsChnageScene)
		{
			base.StartCoroutine(this.LoadGamePlay());
		}
	}

	private IEnumerator LoadGamePlay()
	{
		// The int overload of Random.Range excludes its maximum, so the wait is 1 or 2 seconds.
		yield return new WaitForSeconds(UnityEngine.Random.Range(1, 3));
		Application.LoadLevel("ModeSelection");
		yield break;
	}

	private void Update()
	{
		// Alpha moves by 2 per second, so each fade between 0 and 1 takes half a second.
		this.alpha += Time.deltaTime * this.dir * 2f;
		// Alpha is held at 0 or 1 when it passes them, and the direction flips.
		if (this.alpha > 1f || this.alpha < 0f)
		{
			this.alpha = Mathf.Clamp(this.alpha, 0f, 1f);
			this.dir *= -1f;
		}
		this.white.a = this.alpha;
		base.renderer.material.SetColor("_Color", this.white);
	}

	private float alpha;

	public bool IsChnageScene;

	private float dir = 1f;

	private Color white = Color.white;
}
