/*
 * Opens the url field through Application.OpenURL when the Button on the same GameObject is
 * clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpenUrlButton : MonoBehaviour
{
    public string url = "https://twitter.com/examplegames";

    public void Start()
    {
        GetComponent<Button>().onClick.AddListener(new UnityEngine.Events.UnityAction(OnClick));
    }

    private void OnClick()
    {
        Application.OpenURL(url);
    }
}
