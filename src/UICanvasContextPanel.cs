/*
 * Positions a fading panel over a tracked world object each frame and fills it with a localized
 * title, a sprite chosen by index, a progress fill and tutorial text. ShowContextMenu sets the
 * tracked object and starts the DoText coroutine. DoText uses ProcessIcon to rewrite {ACTION}
 * placeholders into either key text or a run of spaces, waits a frame for the text layout to
 * refresh, then finds each space gap and places a glyph object over it. The _icons list persists
 * between runs, so each run destroys the previous glyphs. Update moves the panel and eases its
 * alpha; HideContextMenu lets it fade out and release the object, while ForceHide does so at once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public class UICanvasContextPanel : MonoBehaviour {
    public Text contextTitle;
    public Image progressBar;
    public CanvasGroup group;
    public Image icon;

    private Camera trackingCamera;
    public RectTransform rectTransform;
    public RectTransform canvasRect;

    private Transform m_trackedObject;
    private bool bShow = false;

    public GameController controller;
    public Sprite[] icons;

    public GameObject gObjTutorial;

    private bool _bAlreadyProcessed = false;
    public Text tTutorialText;

    [Range(-10, 10)]
    public float ContextGlyphOffset;
    public float magicNum = 0;

    private List<GameObject> _icons;

    /// <summary>
    /// The camera is fetched here, and Update only uses it once this method has set a tracked
    /// object.
    /// </summary>
    public void ShowContextMenu(int iIcon, string sText, string sTutorialText, Transform trackedObject) {
        trackingCamera = controller.cameraObject.GetComponent<Camera>();

        contextTitle.text = LanguagesDatabase.GetLanguageValue(sText);

        // Null or empty tutorial text hides the tutorial block and skips the coroutine entirely.
        bool bActive = !string.IsNullOrEmpty(sTutorialText);

        gObjTutorial.SetActive(bActive);
        if (bActive) {
            StartCoroutine(DoText(sTutorialText));
        }

        m_trackedObject = trackedObject;
        bShow = true;

        SetIcon(iIcon);
    }


    /// <summary>
    /// Works in two passes over the text generator's lines: the first replaces placeholders and
    /// records which ones became space gaps, the second measures the width up to each gap and
    /// places a glyph there.
    /// </summary>
    IEnumerator DoText(string sTutorialText) {
        Canvas canvas = GameObject.Find("Canvas").GetComponent<Canvas>();

        tTutorialText.text = sTutorialText;

        //we need to wait at least one frame to ensure the pregenerator has all the correct info
        yield return null;

        if (_icons == null) {
            _icons = new List<GameObject>();
        }

        int lastIndex = 0;
        string textcache = sTutorialText;


        // Glyphs from a previous run are destroyed before new ones are made, so repeated calls do
        // not stack icons.
        foreach (var go in _icons) {
            Destroy(go);
        }
        _icons.Clear();

        List<string> markers = new List<string>();
        
        var info = tTutorialText.cachedTextGenerator;
        var cacheLineCount = info.lineCount;

        // Lines are walked from last to first so that a replacement, which changes the text
        // length, does not shift the start index of lines still to be read; cachedTextGenerator is
        // read again because ProcessIcon forces a canvas update.
        for(int i = info.lineCount-1; i >= 0; i--) {

            info = tTutorialText.cachedTextGenerator;
            string sliceText;
            if (i < info.lineCount - 1)
                sliceText = textcache.Substring(info.lines[i].startCharIdx, info.lines[i + 1].startCharIdx - info.lines[i].startCharIdx);
            else
                sliceText = textcache.Substring(info.lines[i].startCharIdx);

            // Only upper-case letters inside braces count, so {JUMP} matches while {Jump} or
            // {JUMP_1} are left as they are.
            MatchCollection matches = Regex.Matches(sliceText, "{[A-Z]+}");
            int lineMarkers = markers.Count;

            foreach (Match match in matches) {
                // Only placeholders turned into a space gap are recorded, since only those need a
                // glyph in the second pass; each goes before the ones already met on its line, so
                // reading the list from its end gives a line's markers in reading order.
                if(ProcessIcon(match.Value, ref textcache, ref sliceText)){
                    markers.Insert(lineMarkers, match.Value);
                }
                info = tTutorialText.cachedTextGenerator;
                if (info.lineCount != cacheLineCount)
                    i++; //compensate for extra line due to splitting of text
            }
        }

        tTutorialText.text = textcache;

        //we need to wait at least one frame to ensure the pregenerator has all the correct info
        yield return null;

        int mPointer = 0;
        info = tTutorialText.cachedTextGenerator;
        textcache = tTutorialText.text;

        float estLength = 0;

        int markerIndex = 0;

        //add markers to the text
        for (int i = 0; i < info.lineCount; i++) {

            string sliceText;
            if (i < info.lineCount - 1 )
                sliceText = textcache.Substring(info.lines[i].startCharIdx, info.lines[i+1].startCharIdx - info.lines[i].startCharIdx);
            else
                sliceText = textcache.Substring(info.lines[i].startCharIdx);

            // ProcessIcon inserts seven spaces, so searching for six finds the start of each gap.
            var index = sliceText.IndexOf("      ");

            if (index != -1) {
                markerIndex = info.lines[i].startCharIdx + index;
                estLength = 0;
                //get the width of the current text until th marker
                for (int ii = info.lines[i].startCharIdx; ii < markerIndex; ii++) {          
                    // Generator character widths are in screen pixels; dividing by the canvas
                    // scale factor gives canvas units to match localPosition.
                    estLength += info.characters[ii].charWidth / canvas.scaleFactor;
                }

                // markers was filled while walking lines backwards, so it is read from its end as
                // gaps are met from the top line down.
                var glyph = ProgressionManager.GetSpriteForAction(markers[markers.Count - 1 - mPointer]);

                if (glyph != null) {
                    glyph.transform.parent = tTutorialText.transform;
                    // Each text line is taken as 20 units tall, so the third line (i = 2) sits at
                    // y = -9 - 40 = -49.
                    glyph.transform.localPosition = new Vector3(estLength + 12 + 4, -9 + (-i * 20f), 0);
                    // The existing scale is multiplied, not replaced; at a screen height of 800
                    // the factor is 0.8 / 1.09, about 0.73.
                    glyph.transform.localScale *= (Screen.height / 800f / 1.09f) * .8f;

                    _icons.Add(glyph);
                }

                mPointer++;

                //check if the marker is in the string here
                index = sliceText.IndexOf("      ", index + 6);
                if (index != -1) {
                    markerIndex = info.lines[i].startCharIdx + index;
                    estLength = 0;
                    //get the width of the current text until th marker
                    for (int ii = info.lines[i].startCharIdx; ii < markerIndex; ii++) {
                        estLength += info.characters[ii].charWidth / canvas.scaleFactor;
                    }

                    var secondGlyph = ProgressionManager.GetSpriteForAction(markers[markers.Count - 1 - mPointer]);

                    if (secondGlyph != null) {
                        secondGlyph.transform.parent = tTutorialText.transform;
                        secondGlyph.transform.localPosition = new Vector3(estLength + 12, -9 + (-i * 20f), 0);
                        secondGlyph.transform.localScale *= (Screen.height / 800f / 1.09f) * .8f;

                        _icons.Add(secondGlyph);
                    }
                    mPointer++;
                }
            
            }
        }

        yield return null;
    }

    /// <summary>
    /// On keyboard and mouse, a mouse-bound action becomes a space gap and returns true, while any
    /// other action becomes key text and returns false; on a gamepad every placeholder becomes a
    /// gap. string.Replace swaps every copy of the line slice in the whole text, the slice becomes
    /// its replacement for the next placeholder on the line, and the forced canvas update
    /// refreshes the layout that DoText reads next.
    /// </summary>
    bool ProcessIcon(string rep, ref string strBase, ref string strChunk) {
        if (!ProgressionManager.GamePadActive) {

            if (ProgressionManager.IsActionBoundToMouse(rep)) {

                string repl = strChunk.Replace(rep, "       ");
                strBase = strBase.Replace(strChunk, repl);
                strChunk = repl;
                tTutorialText.text = strBase;
                Canvas.ForceUpdateCanvases();
                return true;
            } else {
                string repl = strChunk.Replace(rep, ProgressionManager.GetKBActionForThing(rep));
                strBase = strBase.Replace(strChunk, repl);
                strChunk = repl;
                tTutorialText.text = strBase;
                Canvas.ForceUpdateCanvases();
                return false;
            }
        } else {

            string repl = strChunk.Replace(rep, "       ");

            strBase = strBase.Replace(strChunk, repl);
            strChunk = repl;
            tTutorialText.text = strBase;
            Canvas.ForceUpdateCanvases();
            return true;
        }
    }

    private void SetIcon(int iIcon) {
        // iIcon must be a valid index into icons.
        icon.sprite = icons[iIcon]; 
    }


    public void HideContextMenu() {
        bShow = false;
    }

    /// <summary>
    /// Unlike HideContextMenu, alpha drops to zero at once and the panel stops following
    /// immediately.
    /// </summary>
    public void ForceHide() {
        bShow = false;
        m_trackedObject = null;
        group.alpha = 0.0f;
    }

    public void SetProgressBar(float fAmount) {
        progressBar.fillAmount = fAmount;
    }


    void Update() {
        if (m_trackedObject != null) {
            // Example: viewport (0.75, 0.5) on a 1600 by 900 canvas gives (1200 - 800, 450 - 450)
            // = (400, 0), an offset from the canvas centre.
            Vector3 viewportPosition = trackingCamera.WorldToViewportPoint(m_trackedObject.position);
            Vector2 WorldObject_ScreenPosition = new Vector2(((viewportPosition.x * canvasRect.sizeDelta.x) - (canvasRect.sizeDelta.x * 0.5f)),
                                                             ((viewportPosition.y * canvasRect.sizeDelta.y) - (canvasRect.sizeDelta.y * 0.5f)));

            //now you can set the position of the ui element
            rectTransform.anchoredPosition = WorldObject_ScreenPosition;

        }

        // Each frame alpha moves Time.deltaTime * 5 of the remaining way to its target, about 8
        // percent at 60 frames per second.
        if (bShow)
            group.alpha = Mathf.Lerp(group.alpha, 1.0f, Time.deltaTime * 5.0f);
        else {
            group.alpha = Mathf.Lerp(group.alpha, 0.0f, Time.deltaTime * 5.0f);

            // Once nearly invisible, the tracked object is released so Update stops projecting it.
            if (group.alpha <= 0.01f)
                m_trackedObject = null;
        }


    }

}
