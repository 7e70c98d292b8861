/*
 * Plays the MovieTexture on this object's RawImage, with its audio track going through the
 * attached AudioSource, and ends the cutscene once the movie stops. StartCutscene launches
 * _Activate, which waits until the movie is ready and then starts both video and audio. After
 * that, Update checks the movie every frame and calls EndCutscene when it is no longer playing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(RawImage))]
public class CutsceneController : MonoBehaviour {
	public Camera CutsceneCamera;
	
	private const int AUDIO_CLIP_FREQUENCY = 48000;
	private float _skipTime;
	private MovieTexture _movTexture;
	private AudioSource _audioSource;
	private bool _bPlayingCutscene = false;
	
	/// <summary>
	/// Converts the sample position to seconds. For example, 96000 samples divided by 48000 gives
	/// 2.0 seconds.
	/// </summary>
	public float AudioTimestamp { get { return _audioSource.timeSamples * (1.0f / AUDIO_CLIP_FREQUENCY); } }
	public AudioSource AudioRef { get { return _audioSource; } }

	private bool _bEndingCutscene = false;
	
	public string SceneReference;
	
	public void SwitchToCutsceneCamera()
	{
	}
	
	public void StartCutscene()
	{
		StartCoroutine(_Activate());
		Messenger<UIScreens>.Broadcast(UIEvents.SHOW_SCREEN, UIScreens.Cutscene);
		ui.SetActive(true);
		ui.SendMessage("Setup", this);
	}

	private RawImage _image;
	private IEnumerator _Activate()
	{
		_image = GetComponent<RawImage>();
		// Without a MovieTexture the coroutine yields once and does nothing. _bPlayingCutscene
		// then stays false, so Update never ends the cutscene.
		if (_image.mainTexture != null && (_image.mainTexture is MovieTexture))
		{
			_movTexture = _image.mainTexture as MovieTexture;
			_movTexture.Stop();
	
			_audioSource = GetComponent<AudioSource>();
			_audioSource.clip = _movTexture.audioClip;

			// Wait until movie texture is ready to play
			while (!_movTexture.isReadyToPlay)
			{
				yield return null;
			}
			
			// Setup
			_image.enabled = true;
			_movTexture.loop = false;	
			_audioSource.Play();
			_movTexture.Play();
	
			_bPlayingCutscene = true;
			_bEndingCutscene = false;
			_skipTime = Time.time;
		}
		else
		{
			yield return 0;
		}
	}
	
	public void EndCutscene()
	{
		// Update keeps calling this on every frame after the movie stops, so the flag makes sure
		// the stop and end steps run only once.
		if (!_bEndingCutscene)
		{
			_bEndingCutscene = true;
			_movTexture.Stop();
			_audioSource.Stop();
			ProgressionManager.EndCutscene();
			_image.enabled = false;
		}
	}

	public GameObject ui;
	
	// Update is called once per frame
	void Update () 
	{
		if (_bPlayingCutscene)
		{
			if(!_movTexture.isPlaying)
			{
				EndCutscene();
			}
		}
	}
}
