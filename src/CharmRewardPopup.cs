/*
 * Shows the reward popup for one charm. It updates the player's stored charm state and chooses
 * between a new-charm and a duplicate-charm presentation. setCharm must run before giveEctoplasm,
 * because it computes the ectoplasm amount that giveEctoplasm pays out and animates toward
 * whichever ectoplasm counter is on screen.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class CharmRewardPopup : ViewComponent
{
    public TextMeshProUGUI m_title;
    public CharmView m_charmView;
    public RectTransform m_charmIconView;
    public GameObject m_charmDescription;
    public CanvasGroup m_ectoplasmConvertContainer;
    public RectTransform m_ectoplasmRect;
    public GameObject m_ectoplasmWarning;
    public TextMeshProUGUI m_ectoplasmConverted;

    private int m_ectoplasmToGive;

    public override void initialize()
    {
        base.initialize();

        m_charmView.initialize();
    }

    public void setCharm(string p_charmKey, bool obtained = false)
    {
        bool duplicateCharm = false;
        bool newCharm = false;
        m_ectoplasmToGive = 0;

        PlayerData playerData = m_dataController.playerData;

        CharmState charmState = playerData.charmData.getCharmState(p_charmKey);
        
        // A visible charm that is not being obtained counts as a duplicate, as does an already
        // purchased charm that is obtained again. Both flags can be true together, for example
        // when a hidden but purchased charm is obtained; the duplicate title is set later, so it
        // wins.
        if (!obtained && !charmState.hidden)
        {
            duplicateCharm = true;
        }

        if (obtained && charmState.purchased)
        {
            duplicateCharm = true;
        }

        if (charmState.hidden)
        {
            newCharm = true;
        }

        // Charm was not purchased but we obtained it
        if (!charmState.purchased && obtained)
        {
            newCharm = true;
        }

        // The charm is revealed and purchased is sticky: once it is true, an obtained value of
        // false never clears it.
        charmState.hidden = false;
        charmState.purchased = charmState.purchased || obtained;
        charmState.isNew = newCharm;

        GameDataEditor.GDECharmData charmData = new GameDataEditor.GDECharmData(p_charmKey);
        m_charmView.setCharm(charmData);

        if (newCharm)
        {
            m_title.text = "NEW CHARM OBTAINED!";
        }

        if (duplicateCharm)
        {
            m_title.text = "DUPLICATE CHARM FOUND";
            // The payout is a fifth of the price with a floor of 400, using integer division. A
            // price of 1500 gives 300, which is raised to 400; a price of 5000 gives 1000.
            m_ectoplasmToGive = m_charmView.charmData.price / 5;

            if (m_ectoplasmToGive < 400)
            {
                m_ectoplasmToGive = 400;
            }

            m_charmDescription.SetActive(false);
            m_ectoplasmWarning.SetActive(true);
            m_ectoplasmConverted.text = string.Format("+{0}", m_ectoplasmToGive.ToString("N0"));

            // The two steps play in order: the icon slides left first, then the conversion
            // container fades in.
            Sequence convertionSequence = DOTween.Sequence();
            convertionSequence.Append(m_charmIconView.DOAnchorPosX(-28, 0.5f));
            convertionSequence.Append(m_ectoplasmConvertContainer.DOFade(1, 0.5f));
        }
    }

    public void giveEctoplasm()
    {
        // This pays whatever amount the last setCharm computed, which is zero if that charm was
        // not a duplicate.
        m_economyController.giveEcoplasmCurrency(m_ectoplasmToGive, "duplicate_charm");

        EctoplasmCounterView counterView = null;
        GameHud gameHud = m_viewController.getView<GameHud>(ViewDefinition.GAME_HUD);
        MainMenuHud mainMenu = m_viewController.getView<MainMenuHud>(ViewDefinition.MAIN_MENU_HUD);
        // The in-game HUD counter is preferred, then the main menu counter, and the scene is
        // searched only as a last resort. The reward flow plays only when a counter is found and
        // active.
        if (gameHud != null)
        {
            counterView = gameHud.m_playerCounterView.GetComponentInChildren<EctoplasmCounterView>();
        }
        else if (mainMenu != null)
        {
            counterView = mainMenu.m_ectoplasmCounterView;
        }
        else
        {
            counterView = GameObject.FindObjectOfType<EctoplasmCounterView>();
        }

        if (counterView != null && Utils.isActive(counterView))
        {
            counterView.createRewardFlow(m_ectoplasmToGive, m_dataController.playerData.ectoplasm, m_ectoplasmRect, true);
        }
    }
}
