/*
 * Draws a laser beam and resolves its hits. Each ShootLaser call scrolls the beam texture and
 * raycasts from the gun against the opposing team's layer. On a hit it stretches the beam to the
 * target and adds a spark and damage; on a miss it shows the beam at a default length. Init copies
 * the gun, team, index, range and fire rate, seeds laserArcSegments from AbilityRange, records the
 * starting texture scale and segment count, and hides the beam; it must run before ShootLaser.
 * laserArcSegments is shared state: the hit path sets it from the hit distance, the default path
 * restores it, and SetLaserArcVertices reads it as the vertex count.
 */
using MS.Data.Entity;
using UnityEngine;
using WarWings.BuildingsControllers;
using WarWings.Extensions;
using WarWings.Mediators;
using WarWings.PlaneControllers;
using WarWings.Weapons;

public class NewLaserBeamController : MonoBehaviour
{
    public float collisionTriggerInterval;

    Transform _gunTransform;

    public LineRenderer laserLineRendererArc;
    public LineRenderer laserLineRenderer;
    public int laserArcSegments;
    public float laserTexOffsetSpeed;
    public ParticleSystem hitSparkParticleSystem;
    public float laserArcMaxYDown;
    public float laserArcMaxYUp;
    public bool useArc;
    bool waitingForTriggerTime;

    byte _playerIndex;
    Team _team;
    float _range;
    float _fireRate;

    private PlaneController _planeController;

    private float laserAngle;
    private float laserTextureOffset;
    private float laserTextureXScale;
    private float startLaserTextureXScale;
    private int startLaserSegmentLength;
    private ParticleSystem.EmissionModule hitSparkEmission;

    private RaycastHit _hit;
    private GamePlayScreenMediator _mediator;
    private float _lastDamageTime;

    public void Init(GamePlayScreenMediator mediator, PlaneController planeController, Transform gunTransform)
    {
        _gunTransform = gunTransform;
        _planeController = planeController;
        _team = planeController.Team;
        _range = planeController.PlaneParameters.AbilityRange;
        _mediator = mediator;
        _fireRate = planeController.PlaneParameters.AbilityFireRate;
        _playerIndex = planeController.PlayerUniqueIndex;

        // The default arc vertex count equals the ability range, so the default beam length and
        // the arc both scale with it. startLaserSegmentLength keeps this value so it can be
        // restored after hits.
        laserArcSegments = planeController.PlaneParameters.AbilityRange;

        hitSparkEmission = hitSparkParticleSystem.emission;
        // The starting horizontal texture scale counts per unit of length. Later scales multiply
        // it by the beam length so the texture is not stretched.
        startLaserTextureXScale = laserLineRenderer.material.mainTextureScale.x;
        startLaserSegmentLength = laserArcSegments;
        DisableBeam();
    }

    public void EnableBeam()
    {
        laserLineRenderer.enabled = true;
        laserLineRendererArc.enabled = true;
    }

    public void DisableBeam()
    {
        laserLineRenderer.enabled = false;
        laserLineRendererArc.enabled = false;
        hitSparkEmission.enabled = false;
    }

    public void ShootLaser()
    {
        // The offset applied is the one computed on the previous call. It then decreases by
        // laserTexOffsetSpeed per second, which scrolls the texture.
        laserLineRenderer.material.mainTextureOffset = new Vector2(laserTextureOffset, 0);
        laserTextureOffset -= Time.deltaTime * laserTexOffsetSpeed;
        var direction = _gunTransform.forward;
        int layerMask = 0;
        if (_team == Team.TeamA)
            layerMask = LayerMask.GetMask("TeamB");
        else if (_team == Team.TeamB)
            layerMask = LayerMask.GetMask("TeamA");
        else 
            layerMask = LayerMask.GetMask("TeamNone");

        Physics.Raycast(_gunTransform.position, direction, out _hit,
            _range, layerMask);
        if (_hit.collider != null)
        {
            SetLaserEndToTargetLocation(_hit);
            onTargetHit();
        }
        else
        {
            SetLaserToDefaultLength();
        }

    }

    void onTargetHit()
    {
        var target = _hit.transform.gameObject;

        Quaternion rotation = Quaternion.AngleAxis(-180f, target.transform.forward);

        PoolManager.Get(_mediator.ResourceController.MachineGunHitPoolName, target.transform.position, rotation);

        // Damage is limited to one event per 1/_fireRate seconds, while the hit effect spawns on
        // every call. The timestamp is set before the self and IsHit checks, so those hits still
        // use up the slot. Laser hits are reported as WeaponClass.MachineGun.
        if (Time.time - _lastDamageTime < 1.0f/_fireRate)
            return;

        _lastDamageTime = Time.time;

        switch (target.tag)
        {
            case "plane":
                var targetController = target.GetPlaneController();
                byte playerIndex = targetController.PlayerUniqueIndex;

                if (playerIndex == _playerIndex)
                {
                    return;
                }

                if (!targetController.IsHit(WeaponClass.MachineGun))
                {
                    return;
                }

                _planeController.OnDamageEnemyEvent.Invoke(playerIndex, WeaponClass.MachineGun, 0);
                break;
            case "hangar":
                var buildingUniqueIndex = target.GetComponent<HangarController>().BuildingUniqueIndex;
                _planeController.OnDamageBuildingEvent.Invoke(buildingUniqueIndex, WeaponClass.MachineGun, 0);
                break;
        }


    }

    private void SetLaserEndToTargetLocation(RaycastHit hit)
    {
        // Distance is measured after the Vector3s are converted to Vector2, so the z difference is
        // ignored.
        float distance = Vector2.Distance(hit.point, laserLineRenderer.transform.position);
        // The far end lies on the renderer's x axis at that distance.
        laserLineRenderer.SetPosition(1, new Vector2(distance, 0.0f));
        // Texture scale grows with length: a start scale of 0.5 and a distance of 12.7 give 6.35.
        laserTextureXScale = startLaserTextureXScale*distance;
        laserLineRenderer.material.mainTextureScale = new Vector2(laserTextureXScale, 1);
        if (useArc)
        {
            if (!laserLineRendererArc.enabled)
            {
                laserLineRendererArc.enabled = true;
            }
            // The arc gets one vertex per whole unit of distance: 12.7 truncates to 12, and the
            // last vertex, index 11, is then pinned to the hit distance.
            int countsegments = (Mathf.Abs((int)distance));
            laserLineRendererArc.SetVertexCount(countsegments);
            laserArcSegments = countsegments;
            SetLaserArcVertices(distance, true);
        }
        else
        {
            if (laserLineRendererArc.enabled)
            {
                laserLineRendererArc.enabled = false;
            }
        }

        if (hitSparkParticleSystem != null)
        {
            hitSparkParticleSystem.transform.position = hit.point;
            hitSparkEmission.enabled = true;
        }

    }

    private void SetLaserToDefaultLength()
    {
        // The end uses laserArcSegments as it stands, so right after a hit it still holds that
        // hit's truncated distance. The reset to startLaserSegmentLength comes after this line.
        laserLineRenderer.SetPosition(1, new Vector2(laserArcSegments, 0.0f));
        laserTextureXScale = startLaserTextureXScale * laserArcSegments;
        laserLineRenderer.material.mainTextureScale = new Vector2(laserTextureXScale, 1);
        if (useArc)
        {
            if (!laserLineRendererArc.enabled)
            {
                laserLineRendererArc.enabled = true;
            }
            laserLineRendererArc.SetVertexCount(startLaserSegmentLength);
            laserArcSegments = startLaserSegmentLength;
            SetLaserArcVertices(0, false);
        }
        else
        {
            if (laserLineRendererArc.enabled)
            {
                laserLineRendererArc.enabled = false;
            }
            laserLineRendererArc.SetVertexCount(startLaserSegmentLength);
            laserArcSegments = startLaserSegmentLength;
        }

        if (hitSparkParticleSystem != null)
        {
            hitSparkEmission.enabled = false;
            // The spark is parked at x equal to the segment count, at the beam's height, with z 0
            // from the Vector2 conversion.
            hitSparkParticleSystem.transform.position = new Vector2(laserArcSegments, transform.position.y);
        }
    }

    // Sets vertices along an offset Sine curve in shape of an arc
    private void SetLaserArcVertices(float distancePoint, bool useHitPoint)
    {
        // Vertex 0 is never written here. Each other vertex sits at x = i*1.2 and y = sin(i +
        // Time.time*r), with r drawn anew in [0.5, 1.3] for each vertex on each call, so the arc
        // flickers. For i 3, time 10 and r 1, the sine of 13 is about 0.42, which is then clamped
        // between laserArcMaxYDown and laserArcMaxYUp.
        for (int i = 1; i < laserArcSegments; i++)
        {
            float offsetYPos = Mathf.Clamp(Mathf.Sin(i + Time.time * Random.Range(0.5f, 1.3f)), laserArcMaxYDown, laserArcMaxYUp);
            Vector2 pos = new Vector2(i * 1.2f, offsetYPos);
            if ((useHitPoint) && (i == (laserArcSegments - 1)))
            {
                laserLineRendererArc.SetPosition(i, new Vector2(distancePoint, 0.0f));
            }
            else
            {
                laserLineRendererArc.SetPosition(i, pos);
            }
        }
    }


}
