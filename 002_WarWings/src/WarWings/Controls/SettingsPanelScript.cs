/*
 * Settings panel that re-initialises the language list every time it opens. It shows or hides the
 * credits object and opens an external feedback form through Application.OpenURL.
 */
using UnityEngine;

namespace WarWings.Controls
{
    public class SettingsPanelScript : MyPanel
    {
        public LanguagePanel Languages;
        public GameObject CreditsPanel;

        public void OpenCredits()
        {
            CreditsPanel.SetActive(true);
        }
        public void CloseCredits()
        {
            CreditsPanel.SetActive(false);
        }
        public override void OpenPanel(System.Collections.Generic.List<object> parameters = null)
        {
            gameObject.SetActive(true);
            Languages.Init();
        }
        public void OpenFeedbackForm()
        {
            Application.OpenURL("https://docs.google.com/forms/d/e/FEEDBACK_FORM_ID/viewform");
        }
    }
}
