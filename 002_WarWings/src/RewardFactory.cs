/*
 * Unity component that declares no fields or methods of its own.
 */
using System;
using MS.Data.Entity;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class RewardFactory : MonoBehaviour
{

}
