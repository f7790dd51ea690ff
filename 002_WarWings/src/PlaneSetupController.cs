/*
 * Carries only inspector-assigned references for one plane prefab, covering sound sources, the
 * muzzle flash, the animated part, trails, the shield and weapon mounts. It has no behaviour of
 * its own.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Класс для установки различных компонент (звука,ship-flash, трейлов от винта) у префаба самолета
/// </summary>
public class PlaneSetupController : MonoBehaviour
{
    [Header("Sound")]
    public SoundSource MachineGunSound;
    public SoundSource BoostSound;
    [Header("Flash")]
    public GameObject FlashGameObject;
    [Header("Animation")]
    public GameObject AnimatedPart;
    [Header("Trails")]
    public GameObject NormalTrail;
    public GameObject SmokeTrail;
    public GameObject SpeedTrail;
    public GameObject SpeedTrailPoint;
    public GameObject WalrusSpeedTrail;
    public GameObject WalrusTubeFlames;
    public GameObject WalrusTubeSmoke;
    [Header("Shield")]
    public GameObject Shield;
    [Header("Guns")]
    public GameObject Gun;
    public GameObject BombDropper;
    public List<GameObject> LaserContainers;
    public List<GameObject> FlameContainers;
    /// <summary>
    /// Sway and oscillation tuning values, with defaults that the inspector can override; nothing
    /// in this class reads them.
    /// </summary>
    public float SwayMaxAngle = 10.0f;
    public float FullSwaySpeed = 2.0f;
    public float OscillateAmplitude = 0.1f;
    public float FullOscillateSpeed = 1.0f;
}
