/*
 * Holds the scene's panels and switches between them by type. It closes every panel before opening
 * the requested one and tracks which are open through each panel's IsOpen flag.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using WarWings.Helpers;

public class PanelController : MonoBehaviour
{
    public MyPanel[] Panels;

    public void CloseAllPanels()
    {
        foreach (MyPanel panel in Panels)
        {
            panel.ClosePanel();
        }

        OpenPanel(MyPanelType.MainPanel);
    }

    public void ClosePanel(MyPanelType type)
    {
        GetPanel(type).ClosePanel();
    }

    public MyPanel OpenPanel(MyPanelType type, List<object> parameters = null)
    {
        // With the base ClosePanel, closing a non-main panel reopens the main panel, so the main
        // panel's OpenPanel runs once per such panel before the requested one opens.
        foreach (MyPanel panel in Panels)
        {
            panel.ClosePanel();
        }

        MyPanel result = GetPanel(type);
        result.IsOpen = true;
        result.OpenPanel(parameters);
        return result;
    }

    public MyPanel GetPanel(MyPanelType type)
    {
        // If two panels share a type, the first one in the array is used.
        MyPanel result = Panels.FirstOrDefault(p => p.Type == type);
        if (result == null)
        {
            MyLogger.LogErrorWithThrow($"Panel was not found: {type}");
        }

        return result;
    }

    public bool IsOpen(MyPanelType type)
    {
        foreach (MyPanel panel in Panels)
        {
            if (panel.Type == type && panel.IsOpen)
            {
                return true;
            }
        }

        return false;
    }
}
