/*
 * Shows one cutscene display at a time inside a fading canvas group, places or pans it by anchor
 * mode, and types dialogue onto a label paragraph by paragraph. initialize must run first: it
 * caches the canvas rect, makes the canvas transparent and deactivates every display. setScene
 * records an index and runs a transition, which unloads the current display and loads the new one
 * through unloadCurrentScene and loadScene. startTypingDialogue stores the typing options and
 * types the first paragraph. After that, updateDialogue is polled each frame to move through pages
 * and paragraphs, using one shared pause timer, until finishedDialogue turns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class Cutscene : ViewComponent {
    public const float FADE_IN_TIME = 1f;
    public const float FADE_OUT_TIME = 2f;
    /// <summary>
    /// PAUSE_TIME is the wait after each finished paragraph when paragraph pauses are on;
    /// PAUSE_BEFORE_EXIT_TIME is the extra wait after the last one before finishedDialogue turns
    /// true.
    /// </summary>
    public const float PAUSE_TIME = 1f;
    public const float PAUSE_BEFORE_EXIT_TIME = 1f;

    /// <summary>
    /// getAnchor maps MIDDLE_CENTER, and any value it does not list, to (0, 0).
    /// </summary>
    public enum AnchorMode {
        MIDDLE_CENTER = 0,
        LOWER_CENTER,
        UPPER_CENTER,
        LOWER_LEFT,
        LOWER_RIGHT
    }

    public enum Transition {
        NONE = 0,
        FADE_IN,
        FADE_OUT_IN,
        FADE_OUT
    }

    public CanvasGroup m_sceneCanvas;
    public TextAnimation m_dialogueLabel;
    // Store all the cutscenes prefabs in this list
    public List<CutsceneDisplay> m_displays;

    /// <summary>
    /// Stays -1 until setScene is called; an index outside m_displays hides or fades out the canvas
    /// instead of loading a display.
    /// </summary>
    int m_currentDisplayIndex;
    CutsceneDisplay m_currentDisplay;
    RectTransform m_sceneCanvasRect;
    GameDataEditor.GDEDialogueData m_currentDialogue;
    string[] m_currentParagraphs;
    int m_currentParagraph;
    bool m_finishedDialogue;
    bool m_pauseBetweenParagraphs;
    bool m_pauseBeforeExit;
    bool m_keepPreviousText;
    /// <summary>
    /// Shared by the page, paragraph and exit waits; each wait zeroes it when it ends, so the next
    /// wait starts from 0.
    /// </summary>
    float m_pauseTimer;
    float m_currentPrintDelay;

    public bool finishedDialogue {
        get { return m_finishedDialogue; }
    }

    public CutsceneDisplay currentDisplay {
        get { return m_currentDisplay; }
    }

    /// <summary>
    /// Reads the rect cached by initialize, so it is only usable after that call.
    /// </summary>
    public Vector2 displaySize {
        get { return m_sceneCanvasRect.sizeDelta; }
    }

    public override void initialize () {
        m_currentDisplayIndex = -1;
        m_sceneCanvasRect = m_sceneCanvas.getRect ();
        m_sceneCanvas.alpha = 0f;

        // Initialize all the cutscenes
        for (int i = 0; i < m_displays.Count; i++) {
            m_displays[i].initialize ();
        }

        unloadScenes ();
    }

    /// <summary>
    /// The index is stored in a field because the FADE_OUT_IN completion callback reads it later,
    /// when the fade-out ends.
    /// </summary>
    public void setScene (int m_cutsceneIndex, AnchorMode p_anchor, Transition p_transition) {
        m_currentDisplayIndex = m_cutsceneIndex;

        setSceneTransition (p_anchor, p_transition);
    }

    public void resetText () {
        m_dialogueLabel.SetText (string.Empty, false);
    }

    /// <summary>
    /// The options are kept in fields because updateDialogue reads them on every frame until the
    /// dialogue ends.
    /// </summary>
    public void startTypingDialogue (GameDataEditor.GDEDialogueData p_dialogue, float p_printDelay = -1f, bool p_pauseBetweenParagraphs = true, bool p_pauseBeforeExit = true, bool keepPreviousText = false) {
        m_finishedDialogue = false;
        m_keepPreviousText = keepPreviousText;
        m_currentDialogue = p_dialogue;
        m_pauseTimer = 0f;
        m_pauseBetweenParagraphs = p_pauseBetweenParagraphs;
        m_pauseBeforeExit = p_pauseBeforeExit;
        m_currentPrintDelay = p_printDelay;

        startDialogue();
    }

    // Explicitly set the anchor of the current cutscene
    void setAnchor (AnchorMode p_anchor) {
        m_currentDisplay.getRect ().anchoredPosition = getAnchor (p_anchor);
    }

    void setSceneTransition (AnchorMode p_anchor, Transition p_transition) {
        switch (p_transition) {
        case Transition.FADE_IN:
            if (m_currentDisplayIndex >= 0 && m_currentDisplayIndex < m_displays.Count) {
                // The swap happens at once, so the new display fades in along with the canvas;
                // loadScene must come before setAnchor because anchoring reads m_currentDisplay's
                // size.
                unloadCurrentScene ();
                loadScene (m_currentDisplayIndex);
                m_sceneCanvas.DOFade (1f, 1f);

                setAnchor (p_anchor);
            } else {
                // An out-of-range index hides the canvas immediately, with no fade.
                m_sceneCanvas.alpha = 0f;
            }

            break;
        case Transition.FADE_OUT_IN:
            // The old display stays visible through the 2 s fade-out and is swapped only when it
            // completes, using whatever index the field holds at that moment.
            m_sceneCanvas.DOFade (0f, 2f).OnComplete (() => {
                if (m_currentDisplayIndex >= 0 && m_currentDisplayIndex < m_displays.Count) {
                    unloadCurrentScene ();
                    loadScene (m_currentDisplayIndex);

                    setAnchor (p_anchor);
                }
            });

            if (m_currentDisplayIndex >= 0 && m_currentDisplayIndex < m_displays.Count) {
                // The 2 s delay starts the 1 s fade-in when the fade-out ends, so the canvas is
                // fully visible again at 3 s; with an out-of-range index it stays faded out.
                m_sceneCanvas.DOFade (1f, 1f).SetDelay (2f);
            }

            break;
        case Transition.FADE_OUT:
            // The current display stays active underneath and is only unloaded by the next FADE_IN
            // or FADE_OUT_IN.
            m_sceneCanvas.DOFade (0f, 2f);
            break;
        default:
            break;
        }
    }

    /// <summary>
    /// Tweens the loaded display to an anchor plus an offset; for example, LOWER_CENTER with offset
    /// (0, -50) targets y = getLowerY() - 50.
    /// </summary>
    public void panScene (AnchorMode p_anchor, float p_duration, Ease p_ease, Vector2 p_offset = default (Vector2)) {
        RectTransform rect = m_currentDisplay.getRect ();

        rect.DOAnchorPos (getAnchor (p_anchor) + p_offset, p_duration).SetEase (p_ease);
    }

    /// <summary>
    /// Does nothing while the label is typing, and advances at most one step per call.
    /// </summary>
    public void updateDialogue () {
        if (m_currentDialogue != null) {
            // Currently showing the paragraph
            if (!m_dialogueLabel.IsTyping) {
                // Show the next page of dialogue
                if (m_dialogueLabel.m_textMeshPro.pageToDisplay < m_dialogueLabel.m_textMeshPro.textInfo.pageCount) {
                    // Pause the text for a bit after each page
                    m_pauseTimer += Time.deltaTime;

                    // For example, a paragraph that spans 3 pages is typed on page 1, then after
                    // 0.5 s the page becomes 2 and the same text is typed again. This wait applies
                    // even when paragraph pauses are off.
                    if (m_pauseTimer < 0.5f) {
                        return;
                    }

                    m_pauseTimer = 0f;

                    m_dialogueLabel.m_textMeshPro.pageToDisplay++;

                    m_dialogueLabel.TypeText (m_currentParagraphs[m_currentParagraph], m_currentPrintDelay);
                }
                // Show the next paragraph
                else if (m_currentParagraph < m_currentParagraphs.Length - 1) {
                    // Pause the text for a bit after each paragraph
                    if (m_pauseBetweenParagraphs) {
                        m_pauseTimer += Time.deltaTime;

                        if (m_pauseTimer < Cutscene.PAUSE_TIME) {
                            return;
                        }

                        m_pauseTimer = 0f;
                    }

                    m_currentParagraph++;
                    // Each new paragraph starts on its first page, and only the first paragraph
                    // carries any kept text.
                    m_dialogueLabel.m_textMeshPro.pageToDisplay = 1;

                    m_dialogueLabel.TypeText (m_currentParagraphs[m_currentParagraph], m_currentPrintDelay);
                }
                // Mark the dialogue as completed
                else {
                    // Pause the text for a bit after each paragraph
                    if (m_pauseBetweenParagraphs) {
                        m_pauseTimer += Time.deltaTime;

                        if (m_pauseTimer < Cutscene.PAUSE_TIME) {
                            return;
                        }

                        m_pauseTimer = 0f;
                    }

                    // Clearing the dialogue sends later calls to the exit branch below; with both
                    // pauses on, finishedDialogue turns true 1 s plus 1 s after the last paragraph
                    // is typed.
                    m_currentDialogue = null;

                    if (!m_pauseBeforeExit) {
                        m_finishedDialogue = true;
                    }
                }
            }
        } else if (m_pauseBeforeExit) {
            m_pauseTimer += Time.deltaTime;

            if (m_pauseTimer >= Cutscene.PAUSE_BEFORE_EXIT_TIME) {
                m_pauseTimer = 0f;
                m_finishedDialogue = true;
            }
        }
    }

    public void startDialogue () {
        // Only Environment.NewLine sequences are removed. For example, "Hi;;There;" then splits
        // into "Hi", "", "There", "", and the empty parts are dropped. At least one non-empty
        // segment is needed, because the first paragraph is indexed right away.
        string dialogue = m_currentDialogue.dialogue.Replace (Environment.NewLine, string.Empty);

        m_currentParagraph = 0;
        List<string> paragraphs = dialogue.Split (';').ToList ();
        paragraphs.RemoveAll (string.IsNullOrEmpty);
        m_currentParagraphs = paragraphs.ToArray ();
        // Reset paragraphs
        m_dialogueLabel.m_textMeshPro.pageToDisplay = 1;
        // Kept text stays on the label, and the first paragraph is typed on after it.
        string previousText = m_keepPreviousText && m_dialogueLabel.m_textMeshPro.text.Length > 0 ? m_dialogueLabel.m_textMeshPro.text + "\n" : string.Empty;
        // With kept text "Hi", the label gets "Hi\n" followed by the first paragraph, and the
        // prefix length 3 is passed as the last argument.
        m_dialogueLabel.TypeText (previousText + m_currentParagraphs[m_currentParagraph], m_currentPrintDelay, previousText.Length);
    }

    void unloadScenes () {
        for (int i = 0; i < m_displays.Count; i++) {
            m_displays[i].gameObject.SetActive (false);
        }
    }

    void unloadCurrentScene () {
        // Unity's object test skips a display that is null, as on the first load, or that has been
        // destroyed.
        if (m_currentDisplay) {
            m_currentDisplay.close ();
            m_currentDisplay.gameObject.SetActive (false);
        }
    }

    void loadScene (int p_index) {
        m_currentDisplay = m_displays[p_index];
        m_currentDisplay.gameObject.SetActive (true);
        m_currentDisplay.open ();
    }

    Vector2 getAnchor (AnchorMode p_anchor) {
        Vector2 anchor = Vector2.zero;

        switch (p_anchor) {
        case AnchorMode.LOWER_LEFT:
            anchor = new Vector2 (getLeftX (), getLowerY ());
            break;

        case AnchorMode.LOWER_CENTER:
            anchor = new Vector2 (0f, getLowerY ());
            break;

        case AnchorMode.LOWER_RIGHT:
            anchor = new Vector2 (getRightX (), getLowerY ());
            break;

        case AnchorMode.UPPER_CENTER:
            anchor = new Vector2 (0f, getUpperY ());
            break;

        default:
            break;
        }

        return anchor;
    }

    float getLowerY () {
        // Half the height difference, never negative: a display 1500 high in a 1000-high canvas
        // gives 250, and so does one 500 high.
        float scenicSpotSnap = m_currentDisplay.getRect ().sizeDelta.y;
        float uiCanvasSnap = m_sceneCanvasRect.sizeDelta.y;

        return Mathf.Abs ((scenicSpotSnap - uiCanvasSnap) * 0.5f);
    }

    float getUpperY () {
        float scenicSpotSnap = m_currentDisplay.getRect ().sizeDelta.y;
        float uiCanvasSnap = m_sceneCanvasRect.sizeDelta.y;

        // The same size as getLowerY but negated, for example -250 for heights 1500 and 1000.
        return -Mathf.Abs ((scenicSpotSnap - uiCanvasSnap) * 0.5f);
    }

    float getLeftX () {
        // Half the width difference, negated: widths 2000 and 1200 give halves of 1000 and 600, so
        // -400; getRightX returns +400 for the same sizes.
        float scenicSpotSnap = m_currentDisplay.getRect ().sizeDelta.x * 0.5f;
        float uiCanvasSnap = m_sceneCanvasRect.sizeDelta.x * 0.5f;

        return -Mathf.Abs (scenicSpotSnap - uiCanvasSnap);
    }

    float getRightX () {
        float scenicSpotSnap = m_currentDisplay.getRect ().sizeDelta.x * 0.5f;
        float uiCanvasSnap = m_sceneCanvasRect.sizeDelta.x * 0.5f;

        return Mathf.Abs (scenicSpotSnap - uiCanvasSnap);
    }
}
