/*
 * Wraps a TextMeshPro input field together with an icon and two labels. It recolors them between a
 * normal look and a red error look, and passes selection on as a Selected event with no
 * parameters.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SolvavanInputField : ViewComponent
{
	public TMP_InputField m_inputField;
	public Image m_icon;
	public TextMeshProUGUI m_inputLabel;
	public TextMeshProUGUI m_placeHolderLabel;
	public Color m_normalLabelColor = ColorUtils.ToColor ("#FFFFFF");
	public Color m_placeHolderColor = ColorUtils.ToColor ("#A52CE8");
	public Color m_errorLabelColor = ColorUtils.ToColor ("#EB4747");

	public event System.Action Selected = delegate {};

	public override void initialize()
	{
		base.initialize ();

		setToNormal ();
	}

	public void setToNormal ()
	{
		m_icon.color = m_placeHolderColor;
		m_inputLabel.color = m_normalLabelColor;
		m_placeHolderLabel.color = m_placeHolderColor;
	}

	public void showError ()
	{
		m_icon.color = m_errorLabelColor;
		m_inputLabel.color = m_errorLabelColor;
		m_placeHolderLabel.color = m_errorLabelColor;
	}

	/// <summary>
	/// The string argument is ignored. It only gives the method a string signature so it can be
	/// hooked to a string-typed UnityEvent.
	/// </summary>
	public void OnSelected (string p_value)
	{
		Selected ();
	}
}
