/*
 * Spawns flying cards that travel to an arrival point and fill a progress bar. Init stores the
 * counts and mediator and draws the bar. Spawn then launches Quantity cards, and each arrival adds
 * one to CurrentCardsCount and redraws the bar.
 */
using System;
using WarWings.Mediators;
using UnityEngine;

public class FlyingStuffSpawner : MonoBehaviour
{
    public GameObject TokenSpawnPoint;
    public GameObject TokenArrivePoint;
    public GameObject TokenSpawnBorder;
    public float SpawnRadius;
    public UnityEngine.UI.Text CardsCounterText;
    public GameObject FlyingCardPrefab;
    public float FlySpeed;
    public int CurrentCardsCount;
    public int NumberOfCardsToEvolve;
    public int Quantity;
    public int Radius;
    public CardsPanelWithEvolveScript Bar;
    System.Random _rnd = new System.Random();

    [NonSerialized]
    public MediatorBase _mediator;

    
    
    public void Init(MediatorBase mediator, int currentCardsCount, int numberOfCardsToEvolve, int quantity)
    {
        _mediator = mediator;
        CurrentCardsCount = currentCardsCount;
        NumberOfCardsToEvolve = numberOfCardsToEvolve;
        Quantity = quantity;
        // Init must run before Spawn, since the arrival callbacks reuse the stored mediator.
        Bar.UpdatePanel(_mediator, currentCardsCount, numberOfCardsToEvolve);
    }
    
    public void Spawn()
    {
        for (int i = 0; i < Quantity; i++)
        {
            GameObject card = 

            Instantiate(FlyingCardPrefab);
            card.transform.SetParent(TokenSpawnPoint.transform, false);
            card.transform.position = TokenSpawnPoint.transform.position;



            // Each axis gets an offset from 0 to Radius minus 1, so Radius 3 adds 0, 1 or 2 units
            // per axis. Radius 0 gives no offset.
            Vector3 startPoint = new Vector3(TokenSpawnPoint.transform.position.x + _rnd.Next(0, Radius),
                                             TokenSpawnPoint.transform.position.y + _rnd.Next(0, Radius),
                                             TokenSpawnPoint.transform.position.z + _rnd.Next(0, Radius));
            // Init overwrites the position just set and places the card at the random start.
            card.GetComponent<FlyingCard>().Init(startPoint, TokenArrivePoint.transform.position, FlySpeed,
                () =>
                {
                    CurrentCardsCount++;
                    Bar.UpdatePanel(_mediator, CurrentCardsCount, NumberOfCardsToEvolve);
                });
        }
    }
}
