/*
 * Sets up a bomb target. Init shows one randomly chosen variant from Targets, turns the object to
 * a random Y angle, puts a health label and a marker for it on the mediator's canvas and starts a
 * 15-second countdown. PauseDestroy stops that countdown. DestroyMe spawns a pooled explosion and
 * removes the label, marker and variant, while DestroyMeWithRock also removes the whole object.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using MS.Data.Extensions;
using WarWings.Mediators;
using System;
using WarWings.Weapons;

public class BombTargetController : MonoBehaviour
{
    public List<GameObject> Targets;
    public GameObject ActiveTarget;
    public GameObject NameTextPointer;
    public int Health;

    private System.Random _rnd = new System.Random();

    private PlayerLabel Label;
    private MarkerController Marker;
    private BombTutorialMediator _mediator;

    public void Init(BombTutorialMediator mediator)
    {
        // With no targets nothing is shown, the mediator is not stored and no countdown starts.
        if (Targets == null || Targets.Count == 0)
        {
            WarWings.Helpers.MyLogger.LogError("Bomb targets were not initialized");
            return;
        }

        foreach (var t in Targets)
        {
            t.SetActive(false);
        }
        // The upper bound is exclusive, so with three targets the index is 0, 1 or 2.
        var targetIndex = _rnd.Next(0, Targets.Count);
        ActiveTarget = Targets[targetIndex];
        ActiveTarget.SetActive(true);

        float rotationYAngle = _rnd.GetNextFloat(0f, 360f);
        transform.rotation = Quaternion.Euler(0f, rotationYAngle, 0f);
        _mediator = mediator;

        var labelObj = Instantiate(_mediator.PlayerLabelPrefab, _mediator.CanvasTransform, false);
        Label = labelObj.GetComponent<PlayerLabel>();
        // Health is passed as both the current and the maximum value.
        Label.Init(_mediator, NameTextPointer, "Bomb Me", (UInt16)Health, (UInt16)Health, true);

        var markerObj = Instantiate(mediator.BombMarkerPrefab, mediator.CanvasTransform, false);
        Marker = markerObj.GetComponent<MarkerController>();
        Marker.Init(mediator, NameTextPointer, "bomb_me", true, false);

        // Started by name so PauseDestroy can stop it with the same string.
        StartCoroutine("DelayedDestroy");
    }

    public void PauseDestroy()
    {
        StopCoroutine("DelayedDestroy");
    }

    public void DestroyMe()
    {
        // A target already hit has no active variant left, so it explodes only once.
        if (ActiveTarget == null)
            return;
        PoolManager.Get(_mediator.ResourceController.HangarExplosionPoolName, gameObject.transform.position, true);
        if (Label != null && Label.gameObject != null)
        {
            Destroy(Label.gameObject);
        }
        if (Marker != null && Marker.gameObject != null)
        {
            Destroy(Marker.gameObject);
        }
        Destroy(ActiveTarget);
    }

    public void DestroyMeWithRock()
    {
        DestroyMe();
        Destroy(gameObject);
    }

    private IEnumerator DelayedDestroy()
    {
        yield return new WaitForSeconds(15f);

        if (gameObject != null)
        {
            DestroyMeWithRock();
        }
    }
}
