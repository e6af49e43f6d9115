/*
 * Shows a popup that trades souls for a set amount of ectoplasm at five souls per unit. A caller
 * sets the amount with setEcoplasmNeeded, which fills both labels. open animates the panel in and
 * wires the two buttons. close raises closeAction, unwires the buttons, plays the reverse
 * animations and destroys the object once the half-second tweens end. Confirming spends souls and
 * grants ectoplasm only when the balance covers the cost; otherwise it switches to the store
 * state.
 */
using UnityEngine;
using System;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;

public class CurrencyConversionPopup : CnCView
{
  public event Action closeAction = delegate { };

  public RectTransform m_molliHead;
  public RectTransform m_popupContent;
  public CanvasGroup m_background;
  public TextMeshProUGUI m_soulCount;
  public TextMeshProUGUI m_ectoplasmCount;
  public Button m_confirmButton;
  public Button m_exitButton;

  int m_ecoplasmNeeded;
  int m_soulCost;

  public override void open()
  {
    Vector3 origImageScale = m_popupContent.localScale;

    // The content starts at half its captured scale and springs back to that scale with an elastic
    // ease.
    m_popupContent.localScale *= 0.5f;
    m_popupContent.DOScale(origImageScale, 0.5f).SetEase(Ease.OutElastic);

    m_background.alpha = 0f;
    m_background.DOFade(1f, 0.5f);

    float imageOriginalY = m_molliHead.position.y;
    m_molliHead.anchoredPosition = Vector2.zero;
    // The head snaps to its anchor origin, then after a one-second delay returns to its captured
    // world Y over two seconds.
    m_molliHead.DOMoveY(imageOriginalY, 2.0f, false).SetDelay(1f);

    m_confirmButton.onClick.AddListener(OnConfirmButton);
    m_exitButton.onClick.AddListener(OnExitButton);
  }

  public override void update(float p_delta)
  {
    if (backButtonPressed)
    {
      OnExitButton();
    }
  }

  public override void close()
  {
    // closeAction fires first, before the listeners are removed and before the closing tweens
    // start.
    closeAction();

    m_confirmButton.onClick.RemoveListener(OnConfirmButton);

    m_exitButton.onClick.RemoveListener(OnExitButton);

    m_popupContent.DOScale(m_popupContent.localScale * 0.5f, 0.5f).SetEase(Ease.InBack);

    m_molliHead.DOMoveY(0f, 0.5f, false);

    m_background.interactable = false;
    m_background.blocksRaycasts = false;

    m_background.DOFade(0f, 0.5f);

    // The destroy waits the same 0.5 s as the tweens, so they finish before the object is gone.
    DOVirtual.DelayedCall(0.5f, () =>
    {
      Destroy(gameObject);
    });
  }

  public void setEcoplasmNeeded(int p_ecoplasmNeeded)
  {
    m_ecoplasmNeeded = p_ecoplasmNeeded;
    // The rate is fixed: 12 ectoplasm costs 60 souls. Both labels use "N0", which adds group
    // separators.
    m_soulCost = m_ecoplasmNeeded * 5;

    m_ectoplasmCount.text = m_ecoplasmNeeded.ToString("N0");
    m_soulCount.text = m_soulCost.ToString("N0");
  }


  //----------------//
  //--  Internal  --//
  //----------------//
  void OnConfirmButton()
  {
    // A balance exactly equal to the cost counts as enough. Souls are spent before the ectoplasm
    // is granted.
    if (m_dataController.playerData.souls >= m_soulCost)
    {
      m_economyController.purchaseUsingSouls(m_soulCost, "ectoplasm", string.Format("{0}{1}", m_ecoplasmNeeded, "ectoplasm"));
      m_economyController.giveEcoplasmCurrency(m_ecoplasmNeeded, "exchange");

      close();
    }
    else
    {
      // When souls are short, the popup stays open and the store state is requested.
      m_stateController.changeState(StateDefinition.STORE);
    }
  }

  void OnExitButton()
  {
    close();
  }
}
