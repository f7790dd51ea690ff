/*
 * A MonoBehaviour that holds only a private mediator field and declares no methods.
 */
using MS.Data;
using MS.Data.DTO.Request.Upgrades;
using MS.Data.DTO.Response;
using MS.Data.Entity;
using MS.Data.Entity.Upgrades;
using WarWings.Mediators;
using UnityEngine;
using UnityEngine.UI;

public class EmptySlotsCollection : MonoBehaviour
{
    private MainMenuMediator _mediator;
}
