/*
 * Highlights one warrior button at a time: a click resets every button to white and then tints the
 * clicked one yellow through its default color.
 */
using UnityEngine;

public class GUIWarriorSelect : MonoBehaviour
{
	public UIButton[] m_Warriors;

	private Color m_Selected = new Color(1f, 1f, 0.2f, 1f);

	private Color m_UnSelected = new Color(1f, 1f, 1f, 1f);

	private void Start()
	{
		for (int i = 0; i < this.m_Warriors.Length; i++)
		{
			// Each button's index is its click argument, used to pick the button to tint.
			this.m_Warriors[i].onClick += new OnClick(this.WarriorSelect);
			this.m_Warriors[i].onClickArg = i;
			this.m_Warriors[i].defaultColor = this.m_UnSelected;
		}
	}

	private void WarriorSelect(object arg)
	{
		for (int i = 0; i < this.m_Warriors.Length; i++)
		{
			this.m_Warriors[i].defaultColor = this.m_UnSelected;
			this.m_Warriors[i].UpdateColor(true, true);
		}
		// Only the default color is changed here, with no UpdateColor call for the selected
		// button.
		this.m_Warriors[(int)arg].defaultColor = this.m_Selected;
	}
}
