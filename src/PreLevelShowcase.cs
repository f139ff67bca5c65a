/*
 * Plays a glow and pauses the game, waits four seconds of real time, then unpauses, hides the
 * particles and fades the canvas group out over one second before raising the window-close event.
 * A close click stops the pending wait, unpauses and closes at once.
 */
using System;
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Window;
using UnityEngine;

public class PreLevelShowcase : InfoWindow {

	[SerializeField] private ParticleSystem m_glow;
	[SerializeField] private CanvasGroup 	m_group;
	[SerializeField] private GameObject 	m_particles;

	private Coroutine m_thread;

	public override void Show(Action onFinish)
	{
		base.Show(onFinish);
		m_glow.Play();
		Fade();
	}

	public void OnCloseClick(){

		// Stopping the wait keeps its callback from later unpausing and closing the window a
		// second time; only the wait is tracked, not the fade started inside it.
		StopCoroutine(m_thread);
		Singleton<ApplicationContainer>.Instance.EventHolder.OnSetGamePaused(false, false);
		Singleton<ApplicationContainer>.Instance.EventHolder.OnWindowClose(this, true);
	}

	private void Fade(){
		Singleton<ApplicationContainer>.Instance.EventHolder.OnSetGamePaused(true, false);
		// The handle of the four-second wait is stored in m_thread so OnCloseClick can stop it.
		m_thread = StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.WaitForRealtime(4f, () => {
			Singleton<ApplicationContainer>.Instance.EventHolder.OnSetGamePaused(false, false);
			m_particles.SetActive(false);
			StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.Fade(m_group, 0, 1f, () => {
				Singleton<ApplicationContainer>.Instance.EventHolder.OnWindowClose(this, true);
			}));
		}));
	}
}
