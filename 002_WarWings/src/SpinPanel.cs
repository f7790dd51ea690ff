/*
 * Roulette reward panel. CreateSpinRoulet lays out the box items with hint copies at both ends and
 * records how many real items there are. SpinAndGo shows the won card back and starts a coroutine
 * that jumps the rotator to random indices before landing on the winning one. Closing resets the
 * start button label and asks the controller to check the spin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MS.Data.DTO.Response;
using MS.Data.Entity.Boxes;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

public class SpinPanel : MyPanel {

    public float Width = 500;
    public float Height = 250;

    public GameObject WonCardBack;
    public float CardScale;
    public GameObject Content;
    public CarouselToggler SpinContent;
    public float Speed;
    public float SpeedVariance;
    public Button StartButton;

    private bool _isInit;
    /// <summary>
    /// Moves from NotStarted to Spinning to Finished inside EmulateRoulet.
    /// </summary>
    private SpinState _spinState = SpinState.NotStarted;

    private int _maxIndex;
    private int winNumber;

    System.Collections.Generic.List<int> LockedPlanesBeforeRequest = new System.Collections.Generic.List<int>();
    System.Collections.Generic.List<int> PlanesCollectionBeforeRequest = new System.Collections.Generic.List<int>();
    
    private void OnResponse(MsOperationResponse resp)
    {
        
    }

    /// <summary>
    /// The label is reset to the "start_spinning" key before the base close, so the button shows
    /// the start text the next time the panel appears.
    /// </summary>
    public override void ClosePanel()
    {
        WonCardBack.SetActive(false);
        StartButton.GetComponentInChildren<Text>().text = Mediator.Localize("start_spinning");
        Mediator.Controller.CheckSpin();
        base.ClosePanel();
    }

    public override void OpenPanel(System.Collections.Generic.List<object> parameters = null)
    {
    }

    public void OnStartClick()
    {
        
    }

    private void ClaimReward()
    {
        // Clears the roulette elements under the mediator's spin content before closing.
        foreach (Transform item in Mediator.SpinContent.transform)
        {
            Destroy(item.gameObject);
        }

        ClosePanel();
    }

    private void SpinAndGo()
    {
        WonCardBack.SetActive(true);
        StartCoroutine(EmulateRoulet());
    }

    // ===========================================================
    // = Spin Routine
    // ===========================================================

    private IEnumerator EmulateRoulet()
    {
        _spinState = SpinState.Spinning;
        // Twenty jumps 0.05 seconds apart give about one second of spinning before the winning
        // index.
        for (int i = 0; i < 20; i++)
        {
            MoveToIndex(GetRandomIndex());
            yield return new WaitForSeconds(0.05f);
        }

        MoveToIndex(winNumber);


        // After a 0.2 second pause the button is relabelled with the "claim" key and shown again.
        yield return new WaitForSeconds(0.2f);
        _spinState = SpinState.Finished;
        StartButton.GetComponentInChildren<Text>().text = Mediator.Localize("claim");
        StartButton.gameObject.SetActive(true);
      
    }

    private int GetRandomIndex()
    {
        var random = new Random();
        // The upper bound is exclusive, so with five items the result lies between 1 and 4.
        return random.Next(1, _maxIndex);
    }

    private void MoveToIndex(int index)
    {
        Mediator.rouletRotator.MoveToIndex(index);
    }

    private void RenderRouletteElement(BoxItem item, float positionX, int index, bool isVisualHint)
    {
    }

    private void CreateSpinRoulet(List<BoxItem> items)
    {
        var renderWidth = (int)(Width + 55);
        var currentWidth = 55;
        var iterator = 0;
        // At least two items are needed. The last two are drawn first as hint copies with index
        // -1, then every item with its real index, then the first two again.
        RenderRouletteElement(items[items.Count - 2], currentWidth, -1, true);
        currentWidth += renderWidth;
        RenderRouletteElement(items[items.Count - 1], currentWidth, -1, true);
        currentWidth += renderWidth;
        foreach (BoxItem item in items)
        {
            RenderRouletteElement(item, currentWidth, iterator++, false);
            currentWidth += renderWidth;
        }
        // Here iterator equals the item count, so _maxIndex is the number of real items.
        _maxIndex = iterator;
        RenderRouletteElement(items[0], currentWidth, -1, true);
        RenderRouletteElement(items[1], currentWidth + renderWidth, -1, true);
        RectTransform rt = Mediator.SpinContent.GetComponent<RectTransform>();
        rt.anchorMax = new Vector2(1, 1);
        rt.anchorMin = new Vector2(0, 0);
        // n * w / n is exactly w, so this is (n - 1) * w; with Width 500 (w = 555) and 5 items it
        // gives 2220.
        rt.offsetMax = new Vector2(items.Count * renderWidth - items.Count * renderWidth / items.Count, -100);
        rt.offsetMin = new Vector2(0, 100);

        MoveToIndex(GetRandomIndex());
    }

    private enum SpinState
    {
        NotStarted = 1,
        Spinning = 2,
        Finished = 3
    }
}
