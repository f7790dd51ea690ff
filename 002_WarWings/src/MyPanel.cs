/*
 * Base for menu panels: subclasses show themselves in OpenPanel, and ClosePanel hides the panel
 * and, for any panel other than the main one, reopens the main panel.
 */
using System.Collections.Generic;
using UnityEngine;
using WarWings.Mediators;

public abstract class MyPanel : MonoBehaviour
{
    public MyPanelType Type;
    public MainMenuMediator Mediator;
    public bool IsOpen;
    
    public abstract void OpenPanel (List<object> parameters = null);

    public virtual void ClosePanel()
    {
        Mediator.Controller.RefreshPlane();
        gameObject.SetActive(false);
        if (Type != MyPanelType.MainPanel)
        {
            Mediator.PanelController.GetPanel(MyPanelType.MainPanel).IsOpen = true;
            Mediator.PanelController.GetPanel(MyPanelType.MainPanel).OpenPanel();
        }
        IsOpen=false;
    }
}
