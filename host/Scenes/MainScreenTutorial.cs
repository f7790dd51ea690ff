// Part of the start: the hangar's tutorial hints (MainScreen).
using UnityEngine;
using UnityEngine.UI;

namespace WarWings.Host.Scenes
{
    /// <summary>
    /// The hint panel at the top left, hidden until a hint shows: its text, the "tap to continue"
    /// label with the tap area (PanelTap), and the skip and close buttons (SkipClick). The pictures
    /// and highlights a hint turns on are left as placeholders.
    /// </summary>
    public static class MainScreenTutorial
    {
        public static StaticTutorialPanel HintPanel(Transform canvas)
        {
            var panel = SceneParts.Make<StaticTutorialPanel>("LeftUpperTutorialPanel", canvas);
            panel.TutorialText = SceneParts.Text("TutorialText", panel.transform);
            panel.TapPanel = SceneParts.Make<Button>("TapPanel", panel.transform);
            panel.TapToContinueText = SceneParts.Text("TapToContinueText", panel.TapPanel.transform, "TAP TO CONTINUE");
            panel.SkipButton = SceneParts.Make<Button>("SkipButton", panel.transform).gameObject;
            SceneParts.Text("Text", panel.SkipButton.transform, "SKIP");
            panel.LeaveButton = SceneParts.Make<Button>("LeaveButton", panel.transform).gameObject;
            SceneParts.Text("Text", panel.LeaveButton.transform, "CLOSE");
            panel.gameObject.SetActive(false);
            return panel;
        }
    }
}
