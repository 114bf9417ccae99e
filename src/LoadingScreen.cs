/*
 * Shows a random tip while the chosen level scene loads additively. After the load finishes, plus
 * a one-time 5-second wait if PersistentData asks for it, the loading text is swapped for the play
 * button. Escape tears down the audio and ads and returns to the main menu. Play clears this
 * screen and starts the game control found in the loaded scene.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class LoadingScreen : MonoBehaviour
{
	public UIButton m_playButton;
	public SpriteText m_tipText;
	public Camera m_uiCamera;
	public Camera m_mainCamera;
	public SpriteText m_loadingText;

	public virtual IEnumerator Start()
	{
		float uiWorldToPixelScale = Screen.height / (2 * m_uiCamera.orthographicSize);
		// Divides maxWidth by the screen's pixels per UI unit, which converts it into UI-camera
		// units.
		m_tipText.maxWidth = m_tipText.maxWidth / uiWorldToPixelScale;
		m_tipText.Text = GameTips.GetRandomTip();

		// Untags this screen's camera so that Camera.main no longer returns it. Code such as
		// LifeBar relies on Camera.main.
		Camera.main.tag = String.Empty;

		AsyncOperation asyncOperation = Application.LoadLevelAdditiveAsync(PersistentData.GetInstance().GetSceneIndexToLoad());
		yield return asyncOperation;

		// The flag is set by LevelList when ads are not removed. It is cleared after the wait, so
		// the delay applies to a single load.
		if (PersistentData.GetInstance().GetAddLoadingDelay())
		{
			yield return new WaitForSeconds(5f);
			PersistentData.GetInstance().SetAddLoadingDelay(false);
		}

		m_loadingText.gameObject.SetActiveRecursively(false);
		m_playButton.gameObject.SetActiveRecursively(true);
	}

	public virtual void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			GameObject audioManager = GameObject.FindWithTag("AudioManager");
			if (null != audioManager)
				((AudioManager)audioManager.GetComponent(typeof(AudioManager))).DestroyPersistentAudio();
			AdManager.DestroyAds();
			MainMenuBackgroundAudio.Destroy();
			Application.LoadLevel(UIRouter.GetInstance().GetMainMenuIndex());
		}
	}
	
	public virtual void PlayButton()
	{
		AdManager.DestroyAds();
		m_tipText.Delete();
		m_loadingText.Delete();
		m_playButton.spriteText.Delete();
		MainMenuBackgroundAudio.Destroy();
		// Destroy takes effect at the end of the frame, so the lines below still run. A
		// GameControlProxy-tagged object must exist in the loaded scene, or the lookup fails.
		UnityEngine.Object.Destroy(gameObject);
		GameControlProxy gcp = (GameControlProxy)GameObject.FindWithTag("GameControlProxy").GetComponent(typeof(GameControlProxy));
		gcp.m_gameControl.Init();
	}
}
