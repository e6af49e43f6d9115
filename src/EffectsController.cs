/*
 * Gathers the game's visual and haptic feedback in one place: camera filter effects, a full-screen
 * flash canvas, blend-mode overlay and underlay images, a hit flash, shake and tremble on the
 * GameScreen, and the black-circle transition. initialize must run before the other methods,
 * because it fetches the GameScreen, builds the effect-to-filter map, hides the flash canvases and
 * disables every filter. Camera filters are switched on and off by enabling their components
 * through the map. Circle transitions are passed on to m_transitionController, and hit stop pauses
 * GameTime for a set time while shaking.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using BlendModes;
using UnityEngine.UI;

public class EffectsController : CnCController {
		
	#region screen effects params

	public class ScreenEffectParams {
		public float amount;
		public Vector2 point;
	}

	public enum ScreenEffect{
		HEAT,
		BLUR_FOCUS,
		PIXELATION,
	}
#endregion

	/// <summary>
	/// Scales every ScreenShake force before it reaches GameScreen and before the haptic thresholds
	/// are checked.
	/// </summary>
	public float screenShakeMultiplier;
	public CanvasGroup flashCanvas;
	public Image flashImage;
	public CanvasGroup blendCanvas;
	public Image blendImage;
	public CanvasGroup blendCanvasUnderlay;
	public Image blendImageUnderlay;
	public CanvasGroup flashCanvasHitEffect;

	#region Screen effects
	[Header("Screen Effects")]
	[Space]
	public CameraFilterPack_Distortion_Wave_Horizontal heat;
	public CameraFilterPack_Pixel_Pixelisation pixelation;
	public CameraFilterPack_Blur_Focus blurFocus;
	#endregion

	private GameScreen m_gameScreen;
	/// <summary>
	/// Maps each ScreenEffect value to its camera filter component. It is built in initialize, so
	/// lookups before that fail.
	/// </summary>
	private Dictionary<ScreenEffect, MonoBehaviour> m_cameraFilterEffects;
	/// <summary>
	/// Last flash tween, kept so the next ScreenFlash can end it first.
	/// </summary>
	private Tweener m_flashTween;

	public override void initialize ()
	{
		base.initialize ();
		m_gameScreen = m_controller.getController<GameScreen>();
		m_cameraFilterEffects = new Dictionary<ScreenEffect, MonoBehaviour> ();
		m_cameraFilterEffects.Add (ScreenEffect.HEAT, heat);
		m_cameraFilterEffects.Add (ScreenEffect.BLUR_FOCUS, blurFocus);
		m_cameraFilterEffects.Add (ScreenEffect.PIXELATION, pixelation);
		
		flashCanvas.alpha = 0f;
		flashCanvasHitEffect.alpha = 0;
		StopAllScreenEffects ();

	}

	/// <summary>
	/// Subscribes to the room's destroyed-entity event; removeRoom with the same room unsubscribes.
	/// </summary>
	public void setRoom(Room p_room) {
		p_room.OnRoomDestroyedEntity += EntityDestroyedHandler;
	}

	public void removeRoom(Room p_room) {
		p_room.OnRoomDestroyedEntity -= EntityDestroyedHandler;
	}

	public void EntityDestroyedHandler(Entity p_entity)
	{

	}

	public void ScreenTremble(int p_maxPixelDisplacement = 2, float p_timeUntilDecay = 1f)
	{
		m_gameScreen.tremble (p_maxPixelDisplacement,p_timeUntilDecay);
	}

	public void ScreenShake(float p_force = 1f) {
		// Haptic thresholds use the scaled force. With a multiplier of 2, a call with 0.5 becomes
		// 1.0 and triggers a medium impact; anything below 0.5 after scaling triggers none.
		p_force *= screenShakeMultiplier;
		m_gameScreen.shake (p_force);

		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			if (p_force >= 2.0f) {
				iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactHeavy);
			} else if (p_force >= 1.0f) {
				iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactMedium);
			} else if (p_force >= 0.5f) {
				iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.ImpactLight);
			}
		}
	}

	public void ButtonDown() {
		iOSHapticFeedback.Instance.Trigger(iOSHapticFeedback.iOSFeedbackType.Success);
	}

	/// <summary>
	/// Enables the filter for p_effect. Only BLUR_FOCUS reads param, using its point as the blur
	/// centre.
	/// </summary>
	public void PlayScreenEffect(ScreenEffect p_effect, ScreenEffectParams param = null) {
		if (m_cameraFilterEffects.ContainsKey (p_effect)) {
			m_cameraFilterEffects [p_effect].enabled = true;
		}

		if (param != null) {
			switch (p_effect) {
			case ScreenEffect.BLUR_FOCUS:
				// initialize stores blurFocus under BLUR_FOCUS, so this cast matches the mapped
				// component.
				CameraFilterPack_Blur_Focus _blur_focus = m_cameraFilterEffects [p_effect] as CameraFilterPack_Blur_Focus;
				_blur_focus.CenterX = param.point.x;
				_blur_focus.CenterY = param.point.y;
				break;
			}
		}
	}

	public void StopScreenEffect(ScreenEffect p_effect) {
		if (m_cameraFilterEffects.ContainsKey (p_effect)) {
			m_cameraFilterEffects [p_effect].enabled = false;
		}
	}
	
	/// <summary>
	/// Returns the mapped filter cast to T, or null for an unmapped effect. A T that doesn't match
	/// the component's type throws InvalidCastException.
	/// </summary>
	public T GetScreenEffect<T>(ScreenEffect p_effect) where T : UnityEngine.MonoBehaviour
	{
		if (m_cameraFilterEffects.ContainsKey (p_effect)) {
			return (T)m_cameraFilterEffects [p_effect];
		}
		
		return null;
	}

	public void ScreenFlash(int times = 3, Color color = default(Color)) {
		// Kill(true) completes the old tween first, so its fade ends before the new flash resets
		// alpha.
		if (m_flashTween != null && m_flashTween.IsActive ()) {
			m_flashTween.Kill (true);
		}

		// default(Color) is fully transparent black, so passing transparent black explicitly also
		// turns into white.
		if (color == default(Color)) {
			color = Color.white;
		}
		flashCanvas.alpha = 1f;
		flashImage.color = color;
		// Each loop restarts at alpha 1 and fades to 0 over 0.2 s, e.g. the default three loops
		// give three pulses in 0.6 s.
		m_flashTween = flashCanvas.DOFade(0, 0.2f).SetLoops(times);
	}

	/// <summary>
	/// Moves the flash canvas's Canvas to another sorting layer and order; ResetScreenFadeSorting
	/// restores "UI" and 0.
	/// </summary>
	public void SetScreenFadeSorting(string p_sortingLayer, int p_sortingOrder)
	{
		flashCanvas.GetComponent<Canvas>().sortingLayerName = p_sortingLayer;
		flashCanvas.GetComponent<Canvas>().sortingOrder = p_sortingOrder;
	}

	public void ResetScreenFadeSorting()
	{
		SetScreenFadeSorting("UI", 0);
	}

	/// <summary>
	/// The tween is not kept in m_flashTween, and the canvas stays at the target alpha until
	/// StopScreenFlash or another flash changes it.
	/// </summary>
	public void ScreenFade(Color color, float alpha = 1, float duration = 1f)
	{
		flashImage.color = color;
		flashCanvas.DOFade (alpha, duration);
	}

	/// <summary>
	/// Shows the underlay at once in Normal blend mode; RemoveBlendModeFadeUnderlay hides it again.
	/// </summary>
	public void ScreenFlashInstantUnderlay(Color color)
	{
		blendCanvasUnderlay.alpha = 1f;
		blendImageUnderlay.color = color;
		BlendModeEffect blendmode = blendImageUnderlay.GetComponent<BlendModeEffect>();
		blendmode.BlendMode = BlendModes.BlendMode.Normal;
	}

	public void ScreenFlashInstant(Color color)
	{
		flashImage.color = color;
		flashCanvas.alpha = 1f;
	}

	public void StopScreenFlash()
	{
		flashCanvas.alpha = 0f;
	}

	public void ScreenFlashHitEffect()
	{
		flashCanvasHitEffect.alpha = 1f;
		flashCanvasHitEffect.DOFade (0f, 0.18f);
	}

	public void StopScreenFlashHitEffect()
	{
		flashCanvasHitEffect.alpha = 0f;
	}

	/// <summary>
	/// Disables every mapped filter and clears both blend images. The flash canvases are left as
	/// they are.
	/// </summary>
	public void StopAllScreenEffects() {
		foreach (KeyValuePair<ScreenEffect, MonoBehaviour> pair in m_cameraFilterEffects) {
			pair.Value.enabled = false;
		}
		RemoveBlendMode ();
		RemoveBlendModeFadeUnderlay ();
	}

	public void CloseBlackCircle(Vector2 p_point, float p_duration)
	{
		m_transitionController.close(p_point, p_duration);
	}

	public void CloseBlackCircleInRadius(Vector2 p_point, float p_duration, float p_radius)
	{
		m_transitionController.close(p_point, p_duration, p_radius);
	}

	public void CloseBlackCircleNoReset(Vector2 p_point, float p_duration, Ease p_ease) {
		// Shrinks the cutout to zero from its current position and size, without resetting the
		// overlay.
		m_transitionController.closeNoReset (p_point, p_duration, 0, p_ease);
	}

	public void OpenBlackCircle (Vector2 p_point, float p_duration)
	{
		m_transitionController.open (p_point, p_duration);
	}

	public void EnableBlackOverlay ()
	{
		m_transitionController.setupOverlay ();
	}

	public void DisableBlackOverlay ()
	{
		m_transitionController.deactivateOverlay ();
	}

	/// <summary>
	/// The overlay fade runs on the image colour's alpha, starting at p_fadeFrom.
	/// BlendModeFadeUnderlay instead fades its CanvasGroup and keeps the colour's own alpha.
	/// </summary>
	public void BlendModeFade(Color color, BlendModes.BlendMode blendMode, float p_fadeFrom, float p_fadeTo, float p_duration)
	{
		color.a = p_fadeFrom;
		blendImage.color = color;
		BlendModeEffect blendmode = blendImage.GetComponent<BlendModeEffect>();
		blendmode.BlendMode = blendMode;
		blendImage.DOFade (p_fadeTo, p_duration);
	}

	public void RemoveBlendMode()
	{
		// Color.clear zeroes alpha; the blend mode stays as last set.
		blendImage.color = Color.clear;
	}

	public void BlendModeFadeUnderlay(Color color, BlendModes.BlendMode blendMode, float p_fadeFrom, float p_fadeTo, float p_duration)
	{
		blendImageUnderlay.color = color;
		BlendModeEffect blendmode = blendImageUnderlay.GetComponent<BlendModeEffect>();
		blendmode.BlendMode = blendMode;
		blendCanvasUnderlay.alpha = p_fadeFrom;
		blendCanvasUnderlay.DOFade (p_fadeTo, p_duration);
	}

	public void RemoveBlendModeFadeUnderlay()
	{
		blendCanvasUnderlay.alpha = 0;
	}

	public void HitStopWithScreenShake(float m_stopDuration, float m_shakeForce)
	{
		StartCoroutine (DoHitStopWithScreenShake (m_stopDuration, m_shakeForce));
	}

	/// <summary>
	/// Shakes, then holds GameTime.timeScale at 0 for m_stopDuration seconds. It then restores the
	/// scale to 1, not to whatever value it had before.
	/// </summary>
	private IEnumerator DoHitStopWithScreenShake(float m_stopDuration, float m_shakeForce)
	{
		ScreenShake (m_shakeForce);
		GameTime.timeScale = 0f;
		yield return new WaitForSeconds(m_stopDuration);
		GameTime.timeScale = 1f;
	}
}
