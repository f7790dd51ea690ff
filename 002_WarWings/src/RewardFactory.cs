using System;
using DG.Tweening;
using MS.Data.Entity;
using MS.Data.Entity.Level;
using UnityEngine;
using UnityEngine.UI;
using WarWings.Extensions;
using WarWings.Mediators;
using Random = UnityEngine.Random;

/// <summary>
/// Component with no members.
/// </summary>
public class RewardFactory : MonoBehaviour
{

}
