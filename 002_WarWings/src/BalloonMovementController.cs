/*
 * Drives a balloon-style plane. Each physics tick it checks borders and altitude, then advances
 * either the stalling motion path or the normal one. For a plane that is not a reflection, it also
 * sends a PlaneDataEvent to the other clients at most once per SendRateDelta. Update shows or
 * hides the localized stalling text for a non-bot local plane, while a reflection instance only
 * writes its actual position to the log. Initialization seeds the last correct pose from the spawn
 * transform before the scripted balloon movement starts.
 */
using System.IO;
using MS.Data.DTO.Request.Events;
using MS.Data.Entity;
using WarWings.PlaneControllers;
using UnityEngine;
using Position = MS.Data.DTO.Request.Events.Position;
using UnityEngine.UI;

public class BalloonMovementController : PlaneMovementController
{
    protected override void AdditionalInit()
    {
        // The log file lives under the platform's persistent data path. It is deleted here only
        // when LogPosition is set, so a logging session starts with an empty file.
        this.LogPositionFileName = Application.persistentDataPath + "\\movedata.txt";

        if (this.LogPosition && File.Exists(this.LogPositionFileName))
        {
            File.Delete(this.LogPositionFileName);
        }

        this.ApplyParams();

        bool isPlayer = this.PlaneController.IsPlayer;

        // The last correct pose starts as the spawn transform, so any later correction has a valid
        // baseline.
        this.latestCorrectPosition = this.transform.position;
        this.latestCorrectRotation = this.transform.rotation;

        // The expected receive interval is the send interval scaled by a coefficient. For example,
        // 0.1 s × 1.5 gives 0.15 s.
        this.averageReceiveRate = this.SendRateDelta * this.ReceiveDeltaCoeffNormal;
        
        MoveBalloonByScript();
    }

    protected override void Update()
    {
        if (!this.PlaneController.IsReflection)
        {
            this.CheckBorders();

            if (!this.PlaneController.IsBot)
            {
                // The label text is refreshed every frame, even while the label is hidden.
                this.Mediator.StallingText.text = string.Format("{0}", Mediator.Localize("going_down"));

                if (this.PlaneIsStalling)
                {
                    // SetActive is called only when the visibility actually has to change, so the
                    // label is not toggled every frame.
                    if (!this.Mediator.StallingText.gameObject.activeSelf)
                    {
                        this.Mediator.StallingText.gameObject.SetActive(true);
                    }
                }
                else
                {
                    if (this.Mediator.StallingText.gameObject.activeSelf)
                    {
                        this.Mediator.StallingText.gameObject.SetActive(false);
                    }
                }
            }
        }
        else
        {
            // Reflection instances only record where they really are, without border or stalling
            // UI handling.
            this.SaveToFile(string.Format("Actual   ({0}, {1}, {2})", this.transform.position.x, this.transform.position.y, this.transform.position.z));
        }
    }

    private void CheckPlaneStallingEnd()
    {
    }

    public override void ActivateStalling()
    {
    }

    private bool CheckMaxAltReached()
    {
        return this.transform.position.y >= this.PlaneController.PlaneParameters.StallingHeight;
    }

    protected override void FixedUpdate()
    {
        float dt = Time.fixedDeltaTime;

        // These fields mark that a physics step has run and when it ran.
        this.lastPhysicsTick = Time.time;
        this.physicsTicked = true;

        this.CheckBorders();

        // The altitude check is at or above StallingHeight. Reaching it exactly counts as reached.
        if (this.CheckMaxAltReached())
            this.ActivateStalling();

        this.CheckPlaneStallingEnd();
        
        // The stalling path updates only angles and transform and skips the velocity update.
        if (this.PlaneIsStalling)
        {
            this.STLUpdateAngles(dt);
            this.STLUpdateTransform(dt);
        }
        else
        {
            this.UpdateAngles(dt);
            this.UpdateVelosity(dt);
            this.UpdateTransform(dt);
        }

        if (!this.PlaneController.IsReflection)
        {
            bool couldBeOptimized = false;

            // This throttles sends. With SendRateDelta at 0.1, a send happens once more than 0.1 s
            // has passed since lastSendTime.
            if (Time.time - this.lastSendTime > this.SendRateDelta)
            {
                Position directionToSend, positionToSend;
                Rotation rotationToSend, weaponRotationToSend;

                // A Position is sent only when the position changed since the last send; otherwise
                // null is sent. PrevPosition advances only when a value is sent, so the next
                // comparison is against the last value sent.
                positionToSend = this.transform.position != this.PrevPosition ? new Position(this.transform.position.x, this.transform.position.y, this.transform.position.z) : null;
                if (positionToSend != null)
                    this.PrevPosition = this.transform.position;
                // Direction and position share the same object, so both are null together.
                directionToSend = positionToSend;
                rotationToSend = this.transform.rotation != this.PrevRotation ? new Rotation(this.transform.rotation.x, this.transform.rotation.y, this.transform.rotation.z, this.transform.rotation.w) : null;
                if (rotationToSend != null)
                    this.PrevRotation = this.transform.rotation;

                // Weapon rotation is null when the plane has no WeaponTransforms or when the gun
                // has not turned since the last send.
                weaponRotationToSend = this.PlaneController.WeaponTransforms != null && this.PlaneController.WeaponTransforms.GunRotationObject.rotation != this.PrevWeaponRotation 
                                            ? new Rotation(this.PlaneController.WeaponTransforms.GunRotationObject.rotation.x, this.PlaneController.WeaponTransforms.GunRotationObject.rotation.y, this.PlaneController.WeaponTransforms.GunRotationObject.rotation.z, this.PlaneController.WeaponTransforms.GunRotationObject.rotation.w) 
                                            : null;
                if (weaponRotationToSend != null)
                    this.PrevWeaponRotation = this.PlaneController.WeaponTransforms.GunRotationObject.rotation;

                // PlaneId is cast to byte, so only values from 0 to 255 arrive intact.
                PlaneDataEvent planeDataEvent = new PlaneDataEvent(this.PlaneController.PlayerUniqueIndex, directionToSend, positionToSend, rotationToSend, (byte)this.PlaneController.PlaneParameters.PlaneId, this.PlaneController.PlaneParameters.PlaneLevel, weaponRotationToSend);
                planeDataEvent.TargetAngle = this._directionAngle.target;
                planeDataEvent.Velocity = this._velosity;

                // couldBeOptimized is always false on this path.
                this.Mediator.NetworkManager.SendToOthers(planeDataEvent, false, couldBeOptimized);

                this.lastSendTime = Time.time;
            }
        }
    }

    protected override void OnDestroy()
    {
        // Non-player instances return immediately without touching the joystick.
        if (!this.PlaneController.IsPlayer)
            return;

        // The null check on Mediator keeps teardown from failing when the Mediator is already
        // gone.
        if (this.Mediator != null)
        {
            this.Mediator.Joystick.JoystickMovementEvent.Unsubscribe(this.JoystickMovedEvent);
        }
    }
}
