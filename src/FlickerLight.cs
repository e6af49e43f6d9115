/*
 * Toggles the flickerLight object on or off each time a counter fed by GameTime.delta reaches a
 * random interval drawn between minFlickerSpeed and maxFlickerSpeed.
 */
using System;
using UnityEngine;

public class FlickerLight : SpriteLight {

	public GameObject flickerLight;

	public float minFlickerSpeed = 0.1f;
	public float maxFlickerSpeed = 1f;

	private float flickerSpeed;
	private float flickerTime;

	void Update () {
		flickerSpeed += GameTime.delta;

		if (flickerSpeed >= flickerTime) {
			flickerTime = UnityEngine.Random.Range(minFlickerSpeed, maxFlickerSpeed);

			flickerSpeed = 0f;
			flickerLight.SetActive(!flickerLight.activeSelf);
		}
	}
}
