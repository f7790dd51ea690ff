/*
 * Shows or hides a panel object, optionally replacing its text. An empty or omitted text keeps the
 * previous text, and TextOnPanel may be left unassigned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace WarWings.Controls
{
    public class InfoPanel: MonoBehaviour
    {
        public Text TextOnPanel;
        public GameObject PanelObject;

        public void Show(string text = "")
        {
            if (TextOnPanel != null && !string.IsNullOrEmpty(text))
            {
                TextOnPanel.text = text;
            }
            PanelObject.SetActive(true);
        }

        public void Hide()
        {
            PanelObject.SetActive(false);
        }
    }
}
