/*
 * Holds inspector-assigned assets: card prefabs and colors; currency, box, card, ability and
 * upgrade sprites; machine-gun sounds; pool name strings; and per-map billboard and map images.
 * Start keeps the object alive across scene loads. It has no logic beyond that call.
 */
using UnityEngine;
using System.Collections.Generic;

public class StaticResourceController : MonoBehaviour {
    /// <summary>
    /// Header attributes only group the fields in the Unity inspector; they do not affect the
    /// values.
    /// </summary>
    [Header("Cards colors")]
    public List<CardBase> CardPrefabs;
    public Color BoostCardColor;
    public Color ShieldCardColor;
    public Color DamageCardColor;
    public Color CommonColor;
    public Color UncommonColor;
    public Color RareColor;
    public Color PositiveRatingColor;
    public Color NegativeRatingColor;

    [Header("Common Sprites")]
    public Sprite ScSprite;
    public Sprite HcSprite;

    public Sprite SmallBoxTokenSprite;
    public Sprite LargeBoxTokenSprite;
    public Sprite BoxIconSprite;
    public Sprite BoostConsumableSprite;
    public Sprite ShieldConsumableSprite;
    public Sprite DamageConsumableSprite;

    public Sprite CommonBoxSprite;
    public Sprite UncommonBoxSprite;
    public Sprite RareBoxSprite;
    public Sprite UpgradeBoxSprite;
    public Sprite DeathMatchBoxSprite;
    public Sprite GoldBoxSprite;
    public Sprite SmallGoldBoxSprite;
    public Sprite EliteBoxSprite;

    public Sprite EmptyCardSprite;
    public Sprite CommonCardSprite;
    public Sprite UncommonCardSprite;
    public Sprite RareCardSprite;

    public Sprite Chalice;

    public Sprite RatingSprite;
    public Sprite XpSprite;

    
    [Header("Ability sprites")]
    public Sprite BombSprite;
    public Sprite RocketSprite;
    public Sprite BoostSprite;
    public Sprite CloudSprite;
    public Sprite HoverSprite;
    public Sprite BarellRollSprite;
    public Sprite KerosineBlowSprite;
    public Sprite FlamethrowerSprite;
    public Sprite GrenadeSprite;
    public Sprite FireBuffSprite;
    public Sprite StunCloudSprite;
    public Sprite LaserSprite;
    public Sprite MineSprite;

    [Header("Upgrade sprites")]
    public Sprite SpeedSprite;
    public Sprite CriticalChanceSprite;
    public Sprite ClipSizeSprite;
    public Sprite FireRateSprite;
    public Sprite ReloadTimeSprite;
    public Sprite ProjectileConeSprite;
    public Sprite StallingHeightSprite;
    public Sprite AbilityReloadSprite;
    public Sprite AbilityEffectValueSprite;
    public Sprite AbilityNumberOfUsesSprite;
    public Sprite HealthSprite;
    public Sprite DamageSprite;
    public Sprite GunArmorSprite;
    public Sprite CannonArmorSprite;
    public Sprite RocketArmorSprite;
    public Sprite CloudArmorSprite;

    [Header("Sounds")]
    public AudioClip LightMachineGun;
    public AudioClip MediumMachineGun;
    public AudioClip HeavyMachineGun;
    
    /// <summary>
    /// These are plain strings, so the compiler does not check them against any name they are meant
    /// to match.
    /// </summary>
    [Header("Pool names")]
    public string MachineGunHitPoolName;
    public string MachineGunCriticalHitPoolName;
    public string AAFireFXName;
    public string PlaneExplosionPoolName;
    public string BombExplosionPoolName;
    public string SuperBombExplosionPoolName;
    public string HangarExplosionPoolName;
    public string RocketExplosionPoolName;
    public string SuperRocketExplosionPoolName;
    public string CollisionPoolName;
    public string CloudAbilityPoolName;
    public string StunCloudAbilityPoolName;
    public string FlyingNumbersPoolName;
    /// <summary>
    /// Each map (Arizona, Vostok, Golkonda) has one billboard sprite here and one map image in the
    /// next group.
    /// </summary>
    [Header("Billboards")]
    public Sprite ArizonaBillboard;
    public Sprite VostokBillboard;
    public Sprite GolkondaBillboard;
    [Header("Map images")]
    public Sprite ArizonaMapImage;
    public Sprite VostokMapImage;
    public Sprite GolkondaMapImage;

    public void Start()
    {
        // Unity only keeps root GameObjects across scene loads, so the persistence depends on this
        // component's object being at the root of its scene.
        DontDestroyOnLoad(gameObject);
    }
}
