/*
 * Runs the charm menu tutorial as one coroutine of steps. Each step waits for a dialogue to finish
 * or for the player to press a highlighted button. startTutorial marks the tutorial finished in
 * player data and then starts the sequence. The sequence shows the overlay, then goes through
 * dialogues, equip-on, purchase, the charm menu's drag tutorial, a hearts hint, equip-off and
 * finally the play button. Each handler sets a bool that the coroutine polls, hides its button and
 * unsubscribes itself, so a step reacts to one click only.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GameDataEditor;
using UnityEngine;

public class TutorialContainer : ViewComponent
{
    public CanvasGroup m_canvas;

    public TutorialButtonDopple m_equipButton;
    public TutorialButtonDopple m_purchaseButton;
    public TutorialButtonDopple m_playButtonDopple;

    public CharmMenu m_charmMenu;

    public RectTransform m_heartsFinger;

    /// <summary>
    /// These step flags are polled once per frame by tutorialSequence. Nothing here resets them, so
    /// on a second run these waits would pass at once.
    /// </summary>
    private bool m_equipButtonIsOn;
    private bool m_equipButtonIsOff;

    private bool m_purchasedCharm;

    private bool m_finishedDragTutorial;

    public override void initialize()
    {
        base.initialize();

        // The overlay starts invisible and lets input pass through until the sequence shows it.
        m_canvas.alpha = 0;
        m_canvas.interactable = false;
        m_canvas.blocksRaycasts = false;

        m_equipButton.initialize();
        m_purchaseButton.initialize();
        m_playButtonDopple.initialize();
    }

    public void startTutorial()
    {
        // The flag is set up front, so it is already set even if the sequence stops halfway.
        m_dataController.playerData.tutorialData.tutorialCharmFinished = true;

        StartCoroutine(tutorialSequence());
    }

    public IEnumerator tutorialSequence()
    {
        m_canvas.alpha = 1;
        m_canvas.interactable = true;
        m_canvas.blocksRaycasts = true;

        m_equipButton.gameObject.SetActive(false);
        m_purchaseButton.gameObject.SetActive(false);
        m_playButtonDopple.gameObject.SetActive(false);

        DialogueMenu.instance.openDialogue(new GDEDialogueData(GDEItemKeys.Dialogue_bunberTutorial_4a));
        // Each dialogue step polls DialogueMenu.finished every frame until the dialogue closes.
        while (!DialogueMenu.instance.finished)
        {
            yield return null;
        }

        DialogueMenu.instance.openDialogue(new GDEDialogueData(GDEItemKeys.Dialogue_bunberTutorial_5));
        while (!DialogueMenu.instance.finished)
        {
            yield return null;
        }

        m_equipButton.gameObject.SetActive(true);
        m_equipButton.setupDopple();
        // The dopple will replay the toggle change with true, which turns the equip toggle on.
        m_equipButton.m_toggleValue = true;
        m_equipButton.clickedAction += OnEquipButtonOn;
        while (!m_equipButtonIsOn)
        {
            yield return null;
        }

        DialogueMenu.instance.openDialogue(new GDEDialogueData(GDEItemKeys.Dialogue_bunberTutorial_6));
        while (!DialogueMenu.instance.finished)
        {
            yield return null;
        }

        m_purchaseButton.gameObject.SetActive(true);
        m_purchaseButton.setupDopple();
        m_purchaseButton.clickedAction += OnPurchaseCharm;
        while (!m_purchasedCharm)
        {
            yield return null;
        }

        DialogueMenu.instance.openDialogue(new GDEDialogueData(GDEItemKeys.Dialogue_bunberTutorial_7));
        while (!DialogueMenu.instance.finished)
        {
            yield return null;
        }

        // During the drag step the overlay fades out and stops taking input, so the charm menu
        // underneath can be dragged. OnFinishedDragTutorial brings the overlay back.
        m_charmMenu.finishedTutorial += OnFinishedDragTutorial;
        m_charmMenu.startTutorial();
        m_canvas.DOFade(0, 0.5f);
        m_canvas.interactable = false;
        m_canvas.blocksRaycasts = false;
        while (!m_finishedDragTutorial)
        {
            yield return null;
        }

        DialogueMenu.instance.openDialogue(new GDEDialogueData(GDEItemKeys.Dialogue_bunberTutorial_8));
        m_heartsFinger.gameObject.SetActive(true);
        // This is an endless yoyo loop that moves the finger 10 units right and down and back. The
        // finger is hidden again once this dialogue finishes.
        m_heartsFinger.DOAnchorPos(m_heartsFinger.anchoredPosition + new Vector2(10, -10), 0.5f).SetLoops(-1, LoopType.Yoyo);
        while (!DialogueMenu.instance.finished)
        {
            yield return null;
        }

        m_heartsFinger.gameObject.SetActive(false);
        m_equipButton.gameObject.SetActive(true);
        m_equipButton.setupDopple();
        // The second equip step replays the toggle with false, which turns it off again.
        m_equipButton.m_toggleValue = false;
        m_equipButton.clickedAction += OnEquipButtonOff;
        while (!m_equipButtonIsOff)
        {
            yield return null;
        }

        DialogueMenu.instance.openDialogue(new GDEDialogueData(GDEItemKeys.Dialogue_bunberTutorial_9));
        while (!DialogueMenu.instance.finished)
        {
            yield return null;
        }

        m_playButtonDopple.gameObject.SetActive(true);
        m_playButtonDopple.setupDopple();
        // The coroutine ends here. OnPlayButton only hides the play dopple after the dopple has
        // forwarded the click to the real button.
        m_playButtonDopple.clickedAction += OnPlayButton;
    }

    private void OnEquipButtonOn()
    {
        m_equipButtonIsOn = true;
        m_equipButton.gameObject.SetActive(false);
        // Unsubscribing stops a later click on the reused equip dopple from running this step's
        // handler again.
        m_equipButton.clickedAction -= OnEquipButtonOn;
    }

    private void OnEquipButtonOff()
    {
        m_equipButtonIsOff = true;
        m_equipButton.gameObject.SetActive(false);
        m_equipButton.clickedAction -= OnEquipButtonOff;
    }

    private void OnPurchaseCharm()
    {
        m_purchasedCharm = true;
        m_purchaseButton.gameObject.SetActive(false);
        m_purchaseButton.clickedAction -= OnPurchaseCharm;
    }

    private void OnFinishedDragTutorial()
    {
        m_finishedDragTutorial = true;
        m_charmMenu.finishedTutorial -= OnFinishedDragTutorial;

        m_canvas.DOFade(1, 0.5f);
        m_canvas.interactable = true;
        m_canvas.blocksRaycasts = true;
    }

    private void OnPlayButton()
    {
        m_playButtonDopple.gameObject.SetActive(false);
        m_playButtonDopple.clickedAction -= OnPlayButton;
    }
}
