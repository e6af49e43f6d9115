/*
 * Popup with a single button that raises completeAction. open subscribes the button, and close
 * unsubscribes it before the base close.
 */
using UnityEngine;
using System;
using DG.Tweening;
using TMPro;
using UnityEngine.UI;

public class DemoPopup : CnCView
{
  public event Action completeAction = delegate { };

  public Button m_completeButton;


  public override void open()
  {
    m_completeButton.onClick.AddListener(OnComplete);
  }

  public override void close()
  {
    m_completeButton.onClick.RemoveListener(OnComplete);

    base.close();
  }

  void OnComplete()
  {
    completeAction();
  }
}
