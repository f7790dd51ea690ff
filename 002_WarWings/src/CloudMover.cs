/*
 * Scrolls every object tagged "Cloud" against the player plane's horizontal movement. Awake
 * gathers the clouds once, and Init hooks the spawn, destroy and game-finished events. FixedUpdate
 * shifts the clouds only between a spawn and the next destroy or finish.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using WarWings.Mediators;
using WarWings.Context;

public class CloudMover : MonoBehaviour
{
    /// <summary>
    /// Filled in Awake, so clouds created or tagged after that are never moved.
    /// </summary>
    private List<GameObject> clouds = new List<GameObject>();
    private Vector3 PrevPosition = new Vector3(0f, 0f, 0);
    private GamePlayScreenMediator Mediator;
    public float speedModifier = 1f;
    private Transform targetTransform;
    private bool isPlaneAlive;

    public void Init(GamePlayScreenMediator mediator)
    {
        if (mediator == null)
        {
            throw new System.Exception("Mediator component was not found on mediator object");
        }

        Mediator = mediator;

        // Outside a match nothing is subscribed, so the plane never counts as alive and the clouds
        // stay still.
        if (GameContext.Instance.MatchContext != null)
        {
            Mediator.Controller.PlayerSpawnedEvent.Subscribe(PlayerSpawned);
            Mediator.Controller.PlayerDestroyedEvent.Subscribe(PlayerDestroyed);
            Mediator.Controller.GameFinished.Subscribe(GameFinished);
        }

    }

    void Awake()
    {
        clouds = new List<GameObject>(GameObject.FindGameObjectsWithTag("Cloud"));
    }

    void PlayerSpawned(Transform planeTransform)
    {
        if (planeTransform != null)
        {
            targetTransform = planeTransform;
            // The clouds move from the spawn point on, not from the last stored position.
            PrevPosition = planeTransform.position;
            isPlaneAlive = true;
        }
    }

    void PlayerDestroyed()
    {
        isPlaneAlive = false;
    }

    void GameFinished()
    {
        isPlaneAlive = false;
    }

    /// <summary>
    /// Clouds move opposite the plane by its x change since the last step, times speedModifier. A
    /// plane going from x 10 to 12 with modifier 0.5 moves each cloud by -1.
    /// </summary>
    void UpdateCloudPosition()
    {
        var deltaDistance = (targetTransform.position.x - PrevPosition.x) * speedModifier;

        foreach (var cloud in clouds)
        {
            var currentPos = cloud.gameObject.transform.position;
            cloud.gameObject.transform.position = new Vector3(currentPos.x - deltaDistance, currentPos.y, currentPos.z);
        }

        // Storing the position makes the next step count only new movement.
        PrevPosition = targetTransform.position;
    }

    void FixedUpdate()
    {
        if (isPlaneAlive)
        {
            UpdateCloudPosition();
        }
        
    }
}
