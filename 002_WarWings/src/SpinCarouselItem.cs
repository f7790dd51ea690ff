/*
 * Carousel entry component holding a box item, an id and a BoxItem callback.
 */
using System;
using MS.Data.Entity.Boxes;
using UnityEngine;
using UnityEngine.UI;

public class SpinCarouselItem : MonoBehaviour
{
    private Toggle toggle;

    public BoxItem shopItem;

    public int Id;
    public Action<BoxItem> OnSpinFinished;

    public void Init()
    {
    }
}
