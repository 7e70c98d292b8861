/*
 * Shows one character subtitle with a speaker name, text and portrait. Setup fills in the fields
 * and then picks one of two ways to hide them. With no audio source it is gameplay: a timer hides
 * the subtitle, and FixedUpdate keeps a marker on the player's screen position. With an audio
 * source it is a cutscene: a coroutine watches playback and hides the subtitle when its end time
 * is reached. Hiding turns off the whole object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A UI element that displays the active subtitles 
/// </summary>
public class UISubtitleDisplay : MonoBehaviour
{
    #region Constants

    /// <summary>
    /// Assumed sample rate, used to turn the clip's timeSamples into seconds.
    /// </summary>
    private const int AUDIO_CLIP_FREQUENCY = 48000;

    #endregion

    #region Private members
    private SubtitleData _activeSubtitleData;
    private SubtitleData _previousSubtitleData;
    public Text _headerLabel;
    public Text _contentLabel;
    public Image _subtitleSprite;
    private GameObject _uiMarker;
    public Image _backGround;
    private Transform _playerPos;
    private bool _bIsGameplay;
    RectTransform t;
    #endregion

    #region Public functions
    public void Setup(SubtitleData data, AudioSource audioSource = null)
    {
        // On the first call there is no earlier subtitle, so the new data also becomes the
        // previous one.
        if (_previousSubtitleData == null)
        {
            _previousSubtitleData = data;
        }
        else
        {
            _previousSubtitleData = _activeSubtitleData;
        }

        // remember the handle to the currently prepared subtitle
        _activeSubtitleData = data;
        _headerLabel.text = data.CharacterName;

        _contentLabel.text = data.SubtitleText;

        // The portrait is loaded from Resources by appending SubtitlePicture to this fixed path.
        string subtitleSpritePath = "Portraits/Subtitles/Subs_" + data.SubtitlePicture;
        _subtitleSprite.sprite = Resources.Load<Sprite>(subtitleSpritePath);

        if (audioSource == null)
        {
            // In gameplay show and hide based on duration
            CancelInvoke("Hide");
            // The extra 0.05 seconds keeps the subtitle up just past its stated duration.
            Invoke("Hide", data.SubtitleDuration + 0.05f);
            _bIsGameplay = true;

            _playerPos = ProgressionManager.Instance.CurrentPlayerObject.transform;

            _uiMarker = GameObject.Find("debugMarker");
            t = GetComponent<RectTransform>();
        }
        else
        {
        // In cutscenes start checking for end
        StartCoroutine(CutsceneSubtitle(data, audioSource));
    }
    }

    private void FixedUpdate()
    {

    if (_bIsGameplay)
    {
            if (_playerPos == null)
            {
                _playerPos = ProgressionManager.Instance.CurrentPlayerObject.transform;
            }

            // The player's world position is turned into screen pixels and given to the marker.
            // Then its local z is set to 0 so it stays flat on the canvas plane.
            Vector3 currentPos = Camera.main.WorldToScreenPoint(_playerPos.position);
            _uiMarker.transform.position = currentPos;
            currentPos = _uiMarker.transform.localPosition;
            currentPos.z = 0;
            _uiMarker.transform.localPosition = currentPos;

        }
    }
    #endregion

    #region Private functions
    private IEnumerator CutsceneSubtitle(SubtitleData data, AudioSource audioSource)
    {
        // Polled once a frame. With a start time of 2 and a duration of 3, the loop ends once
        // timeSamples reaches 240000.
        while ((audioSource.timeSamples / (float)AUDIO_CLIP_FREQUENCY) < (data.SubtitleStartTime + data.SubtitleDuration))
        {
            yield return null;
        }

        Hide();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
    #endregion
}
