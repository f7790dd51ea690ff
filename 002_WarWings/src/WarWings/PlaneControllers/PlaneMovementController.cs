/*
 * Moves a plane in the XY plane on every physics tick and reports its state through
 * OnPlaneMovedEvent. In normal flight, FixedUpdate advances the interpolated heading and roll
 * toward their targets and recomputes scalar speed from gravity, air forces, boosters and
 * consumables. It then moves the transform along the heading. While stalling, a separate velocity
 * vector falls under gravity and drag instead. The stall ends when the nose points near straight
 * down at or below the stalling height, or when a timer runs out. Steering only changes the target
 * heading. ApplyParams resets rotation speeds and sets speed to the min/max midpoint, and it runs
 * after each stall and around abilities.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using MS.Data.DTO.Request.Events;
using MS.Data.Entity;
using UnityEngine;
using WarWings.Levels;
using WarWings.Utils;

namespace WarWings.PlaneControllers
{
    public class PlaneMovementController : PlaneComponent
    {
        /// <summary>
        /// Roll about the X axis; the direction setter targets 0 or 180 for it.
        /// </summary>
        protected PeriodicalInterpolatingValue _rollAngle = new PeriodicalInterpolatingValue(0f, 360f, 0);

        /// <summary>
        /// Scales speed only when the transform is moved, without changing the stored _velosity.
        /// </summary>
        protected float _velosityMult = 1;

        protected PeriodicalInterpolatingValue _directionAngle = new PeriodicalInterpolatingValue(0f, 360f, 0f);
        protected Vector3 _directionVector = new Vector3(1, 0, 0);

        protected float _directionAngleRotationSpeed;
        /// <summary>
        /// Scalar speed along _directionVector in normal flight; ApplyParams resets it to the
        /// optimal speed.
        /// </summary>
        protected float _velosity;
        protected Vector3 currentCorrectPosition;
        protected Vector3 latestCorrectPosition;
        protected Quaternion currentCorrectRotation;
        protected Quaternion latestCorrectRotation;

        protected bool FirstOccurrence = true;
        protected Queue<PlaneDataEvent> positionQueue = new Queue<PlaneDataEvent>();

        protected float _currentOptimalSpeed;
        protected float _optimalSpeed;

        protected bool IsStopped;

        protected float lastSendTime = 0;
        protected float lastReceiveTime = 0;

        /// <summary>
        /// Velocity used only while stalling; it is seeded from heading times speed and then
        /// accelerated by gravity and drag.
        /// </summary>
        protected Vector3 STLVelocityVector;

        protected ushort seq;
        protected float currentMovementTimeCounter = 0;
        protected float averageReceiveRate = 0;
        protected string LogPositionFileName = string.Empty;
        protected bool LogPosition = false;
        protected Vector3 PrevPosition;
        protected Vector3 PrevDirection;

        protected bool isPositionSet = false, isRotationSet = false, isWeaponRotationSet = false;

        protected float lastPhysicsTick = 0;
        protected int numberOfFramesBeforeTick = 0;
        protected int frameCounter = 0;
        protected bool physicsTicked = false;

        /// <summary>
        /// Minimum seconds between two state messages sent from FixedUpdate.
        /// </summary>
        protected float SendRateDelta = 0.05f;
        protected float ReceiveDeltaCoeffNormal = 1.1f;
        protected float ReceiveDeltaCoeffLargeQueue = 0.95f;
        protected int QueueLargeCount = 2;
        protected float NextInterpolationDelta = 1.1f;
        protected int MaxQueueLengthBeforeClear = 5;
        protected float InterpolationFactor = 3;
        /// <summary>
        /// Time.time at which the current stall began; the deactivation coroutine and the on-screen
        /// countdown both read it.
        /// </summary>
        protected float stallingStart = 0;
        /// <summary>
        /// Longest a stall lasts, in seconds, before the coroutine ends it.
        /// </summary>
        protected float stallingLegth = 3f;
        protected float lastPositionSend = 0f;
        /// <summary>
        /// Seconds between messages that carry full position and rotation; the messages in between
        /// send null for both.
        /// </summary>
        protected float PositionSendInterval = 3f;


        public event Action<LevelBorders.HitInfo> onBorderHit;

        protected Quaternion PrevRotation { get; set; }
        protected Quaternion PrevWeaponRotation { get; set; }

        public float directionAngle { get { return _directionAngle.val; } }

        public Vector3 direction
        {
            get { return _directionVector; }
            protected set
            {
                _directionVector = value;
                // A leftward heading targets a half-turn roll, so a plane flying left flips its
                // model about X.
                if (_directionVector.x < 0)
                {
                    _rollAngle.target = 180;
                }
                else
                {
                    _rollAngle.target = 0;
                }
            }
        }

        public float targetDirectionAngle
        {
            get { return _directionAngle.target; }
            set
            {
                _directionAngle.target = value;
            }
        }

        public float currentAngularSpeed
        {
            get { return _directionAngle.speed; }
        }

        public Vector3 currentPosition
        {
            get { return transform.position; }

        }

        public Vector3 targetDirection
        {
            // Rotates unit X by the target angle, so a target of 90 gives (0, 1, 0).
            get { return Quaternion.Euler(0, 0, _directionAngle.target) * new Vector3(1, 0, 0); }
            set
            {
                // A zero vector keeps the previous target instead of producing an undefined angle.
                if (value.x != 0 || value.y != 0)
                {
                    // Atan2 gives degrees in (-180, 180]: (0, 1) gives 90, (-1, 0) gives 180 and
                    // (1, -1) gives -45.
                    _directionAngle.target = Mathf.Atan2(value.y, value.x) * Mathf.Rad2Deg;
                }
            }
        }

        public float targetDirectionDelta
        {
            get { return _directionAngle.delta; }
        }

        public bool isPlaneRotating
        {
            get { return _rollAngle.delta > 1; }
        }

        public float velosity
        {
            get { return _velosity; }
        }

        public bool PlaneIsStalling = false;

        /// <summary>
        /// Joystick power from the last steering input; in this class it only feeds the velocity
        /// readout.
        /// </summary>
        public float power = 0;


        /// <summary>
        /// Ends stalling after stallingLegth seconds wherever the plane is, then restores normal
        /// flight parameters and speed. A stall that began after this one's start keeps its own
        /// timer.
        /// </summary>
        IEnumerator DelayedStallingDeactivation()
        {
            // Captures the start time of the stall that launched this coroutine.
            float start = stallingStart;
            yield return new WaitForSeconds(stallingLegth);
            if (stallingStart != start)
                yield break;
            PlaneIsStalling = false;
            ApplyParams();
        }


        protected void CheckKeyboardPress()
        {
        }


        protected void JoystickMovedEvent(Vector3 moveDelta, float powerInc)
        {
            targetDirection = moveDelta;
            power = powerInc;
        }


        public virtual void ActivateStalling()
        {
            // A repeat call during a stall is ignored, so it neither restarts the timer nor
            // reseeds the stall vector.
            if (PlaneIsStalling)
            {
                return;
            }
            PlaneController.OnStallingActivatedEvent?.Invoke();
            // Seeding the stall vector from the current heading and speed makes the stall continue
            // the plane's existing motion.
            InitSTLVelocityVector();


            PlaneIsStalling = true;
            stallingStart = Time.time;
            StartCoroutine(DelayedStallingDeactivation());
        }


        /// <summary>
        /// Does nothing unless stalling. Otherwise it ends the stall, zeroes the stall vector and
        /// resets rotation speeds and speed through ApplyParams.
        /// </summary>
        public virtual void DeactivateStalling()
        {
            if (!PlaneIsStalling)
            {
                return;
            }
            PlaneController.OnStallingDeactivatedEvent?.Invoke();
            PlaneIsStalling = false;
            WipeSTLVelocityVector();
            ApplyParams();
        }


        protected void SetOptimalSpeed(float newOptimaSpeed)
        {

            // The previous optimal speed is kept in _currentOptimalSpeed before the new value
            // replaces it.
            _currentOptimalSpeed = _optimalSpeed;
            _optimalSpeed = newOptimaSpeed;

        }


        protected void SaveToFile(string text)
        {
            if (!LogPosition)
            {
                return;
            }
            // Appends one line per call, creating the file if it does not exist.
            using (StreamWriter writer = File.AppendText(LogPositionFileName))
            {
                writer.WriteLine(text);
                writer.Close();
            }
        }


        protected Quaternion GetExtrapolatedQuaternion(Quaternion q1, Quaternion q2, float dt)
        {
            // changeQ maps q1 onto q2 in world space, because changeQ * q1 equals q2.
            Quaternion changeQ = q2 * Quaternion.Inverse(q1);
            float angle;
            Vector3 axis;
            changeQ.ToAngleAxis(out angle, out axis);
            // ToAngleAxis returns 0 to 360 degrees, so angles above 180 become the equal but
            // shorter negative turn.
            if (angle > 180)
            {
                angle -= 360;
            }
            // The turn is scaled by dt: a 90-degree change gives 180 degrees at dt 2, 45 degrees
            // at dt 0.5 and 90 degrees again at dt 5 because 450 % 360 is 90.
            angle = angle * dt % 360;
            Quaternion finalRot = Quaternion.AngleAxis(angle, axis);
            return finalRot * q1;

        }

        protected bool CheckPlaneIsStillStalling()
        {
            float reversedStartAngle = 240;
            float reversedEndAngle = 300;
            // The stall continues unless the z Euler angle is strictly between 240 and 300, where
            // 270 means the nose points straight down.
            bool isNotReversed = !(transform.rotation.eulerAngles.z < reversedEndAngle && transform.rotation.eulerAngles.z > reversedStartAngle);
            bool isAboveStallingHeight = transform.position.y > PlaneController.PlaneParameters.StallingHeight;
            // Both conditions must fail for the stall to end: the plane must point within 30
            // degrees of straight down and be at or below StallingHeight.
            return isNotReversed || isAboveStallingHeight;
        }

        protected void STLUpdateAngles(float dt)
        {
            // These stall rates are written on every tick because ApplyParams, which runs when the
            // stall ends, restores the unmodified speeds.
            _rollAngle.speed = PlaneController.PlaneParameters.BarrelRollSpeed*PlaneController.PlaneParameters.FlightParameters.StallingAngleModifier;
            _directionAngleRotationSpeed = PlaneController.PlaneParameters.RotationSpeed * PlaneController.PlaneParameters.FlightParameters.StallingAngleModifier;
            _directionAngle.speed = _directionAngleRotationSpeed ;
            UpdateAngles(dt);
            transform.rotation = Quaternion.Euler(0, 0, _directionAngle.val) * Quaternion.Euler(_rollAngle.val, 0, 0);
        }
        protected Vector3 ApplyGravityVector(Vector3 velV, float dt)
        {
            // Gravity lowers vertical velocity by CompensatedGravity * dt each tick; for example,
            // 10 * 0.02 removes 0.2 per tick.
            float gravityVelDelta = PlaneController.PlaneParameters.CompensatedGravity * dt;
            Vector3 gravityVector = new Vector3(0, -gravityVelDelta, 0);
            velV += gravityVector;

            return velV;
        }

        protected Vector3 ApplyAirForcesVector(Vector3 velV, float dt)
        {
            // Drag has a constant magnitude of AirFriction * dt and points against the current
            // velocity; Unity's Normalize leaves a zero vector at zero, so a stationary plane gets
            // no drag.
            Vector3 airForceNormalized = -velV;
            airForceNormalized.Normalize();
            airForceNormalized = airForceNormalized * PlaneController.PlaneParameters.AirFriction * dt;
            velV += airForceNormalized;
            return velV;
        }



        protected Vector3 STLCalculateVelosity(Vector3 velV, float dt)
        {
            Vector3 result = velV;
            result = ApplyGravityVector(result, dt);
            result = ApplyAirForcesVector(result, dt);

            if (result.magnitude > PlaneController.PlaneParameters.MaxSpeed)
            {
                // Scales the vector back to MaxSpeed while keeping its direction: a magnitude of
                // 30 with MaxSpeed 20 is multiplied by 1/1.5 and becomes 20. No minimum speed
                // applies while stalling.
                result *= 1 / (result.magnitude / PlaneController.PlaneParameters.MaxSpeed);
            }
            return result;
        }

        protected Vector3 STLCalcNewPos(Vector3 velV, float dt)
        {
            return velV * dt;
        }

        protected void STLUpdateTransform(float dt)
        {
            STLVelocityVector = STLCalculateVelosity(STLVelocityVector, dt);
            transform.position += STLCalcNewPos(STLVelocityVector, dt);
        }

        protected void InitSTLVelocityVector()
        {
            // A heading of (0.6, 0.8) at speed 10 gives a stall velocity of (6, 8).
            STLVelocityVector = _directionVector * velosity;
        }
        protected void WipeSTLVelocityVector()
        {
            STLVelocityVector = new Vector3();
        }

        protected float ApplyCompensatedGravity(float vel, Vector3 dirV, float dt)
        {
            float velResult = vel;
            // Climbing (positive y) loses speed and diving gains it: gravity 10, heading y 0.5 and
            // dt 0.02 give a change of 0.1.
            float gravityVelDelta = PlaneController.PlaneParameters.CompensatedGravity * dirV.y * dt;
            if (_directionVector.y > 0)
            {
                // Climbing alone is scaled by UpDIrectionGravityCompensation, so a factor of 0.5
                // halves that 0.1 loss to 0.05.
                gravityVelDelta *= PlaneController.PlaneParameters.UpDIrectionGravityCompensation;
            }
            velResult -= gravityVelDelta;
            return velResult;
        }

        protected float ApplyAirForces(float vel, Vector3 dirV, float dt)
        {
            float velResult = vel;

            // Above the optimal speed, friction removes a fixed amount per second; exactly at the
            // optimal speed nothing changes.
            if (velResult > _optimalSpeed)
            {
                velResult -= PlaneController.PlaneParameters.AirFriction * dt;
            }
            else if (velResult < _optimalSpeed)
            {
                // Below the optimal speed, the pull scales with how horizontal the heading is:
                // full when level and none when pointing straight up or down.
                velResult += (Mathf.Abs(dirV.x) * PlaneController.PlaneParameters.HorizontalPull * dt);
            }
            return velResult;
        }

        protected void UpdateVelosity(float dt)
        {
            _velosity = ApplyCompensatedGravity(_velosity, _directionVector, dt);
            _velosity = ApplyAirForces(_velosity, _directionVector, dt);

            // The clamp runs before the multipliers below, so boosters and speed consumables can
            // exceed MaxSpeed. Each tick clamps again, so the boost does not compound: with
            // MaxSpeed 20 and a booster value of 10, speed settles near 22.
            _velosity = Mathf.Clamp(_velosity, PlaneController.PlaneParameters.MinSpeed, PlaneController.PlaneParameters.MaxSpeed);
            if (PlaneController.IsPlayer)
            {
                Mediator.VelocityCounter.text = string.Format("Velocity; {0} ({1})", _velosity.ToString("#.##"), power.ToString("#.##"));
            }

            if (PlaneController.AreBoostersEnabled)
            {
                // A booster value of 10 multiplies speed by 110/100 = 1.1; a speed consumable
                // applied on top multiplies the result again.
                _velosity *= (100 + Mediator.NetworkManager.Storage.GetParameterValue<int>("BoostersValue")) / 100f;
            }
            if (PlaneController.ActiveConsumable != null)
            {
                if (PlaneController.ActiveConsumable.Type == ConsumableType.Speed || PlaneController.ActiveConsumable.Type == ConsumableType.PermanentSpeed)
                {
                    _velosity *= (100 + PlaneController.ActiveConsumable.Percent) / 100f;
                }

            }
        }




        protected Vector3 CalcNewPos(Vector3 pos, Vector3 dirV, float vel, float dt)
        {
            Vector3 posV = dirV * vel * dt;
            return pos + posV;
        }

        protected void UpdateTransform(float dt)
        {
            // The rotation applies the heading about Z and then the roll about X, and it updates
            // even while the plane is stopped.
            transform.rotation = Quaternion.Euler(0, 0, _directionAngle.val) * Quaternion.Euler(_rollAngle.val, 0, 0);
            Vector3 pos = transform.position;
            if (!IsStopped)
            {
                transform.position = CalcNewPos(pos, _directionVector, _velosity * _velosityMult, dt);
            }

        }

        protected void UpdateAngles(float dt)
        {

            _directionAngle.UpdateValue(dt);
            _rollAngle.UpdateValue(dt);
            // Assigning through the property also updates the roll target, so the roll follows the
            // heading on every tick.
            direction = Quaternion.Euler(0, 0, _directionAngle.val) * new Vector3(1, 0, 0);
        }


        protected void MoveBalloonByScript()
        {
            // (1, 0.2) sets a target heading of about 11.3 degrees, a slight climb to the right.
            targetDirection = new Vector3(1, 0.2f, 0);
        }

        protected void CheckBorders()
        {
            // The look-ahead is the distance covered while turning 90 degrees: speed 10 at 45
            // degrees per second gives 10 * 2 = 20 units. A zero angular speed makes this
            // infinite.
            float distance = velosity * (90 / _directionAngle.speed);
            LevelBorders.HitInfo hitInfo;

            bool hit = LevelBorders.instance.CheckHit(transform.position, _directionVector, distance, out hitInfo);
            if (hit)
            {
                // At the top or bottom border the plane levels out while keeping its horizontal
                // direction.
                if ((hitInfo.hitBorders & (LevelBorders.HitInfo.HitBorders.Top | LevelBorders.HitInfo.HitBorders.Bottom)) != 0)
                {
                    if (targetDirection.x > 0)
                    {
                        targetDirectionAngle = 0;
                    }
                    else
                    {
                        targetDirectionAngle = 180;
                    }
                }
                else if (hitInfo.reflectedDirection.x > 0)
                {
                    targetDirectionAngle = 0;
                    // After the level-out target is set, the balloon model replaces it with a
                    // fixed, slightly climbing heading in the reflected direction.
                    if (PlaneController.PlaneParameters.ModelId == HardcodeHelper.BaloonModelId)
                    {
                        MoveBalloonByScript();
                    }
                }
                else
                {
                    targetDirectionAngle = 180;
                    if (PlaneController.PlaneParameters.ModelId == HardcodeHelper.BaloonModelId)
                    {
                        ChangeDirection();
                    }
                }
                onBorderHit?.Invoke(hitInfo);
            }
            // Clamping runs on every tick whether or not a hit was predicted, so the plane cannot
            // leave the level area.
            transform.position = LevelBorders.instance.ClampPosition(transform.position, 0.1f);
        }

        void ChangeDirection()
        {
            // (-1, 0.2) sets a target heading of about 168.7 degrees, a slight climb to the left.
            targetDirection = new Vector3(-1, 0.2f, 0);
        }

        public void StopPlane()
        {
            IsStopped = true;
        }

        public void StartPlane()
        {
            IsStopped = false;
        }

        public void ForceDirection(Vector3 dir)
        {
            dir.Normalize();
            targetDirection = dir;
            direction = dir;
            // The very large step advances both angles. UpdateAngles then rebuilds direction from
            // the heading angle, replacing the value assigned just above.
            UpdateAngles(999);
        }


        public void ApplyParams()
        {
            _rollAngle.speed = PlaneController.PlaneParameters.BarrelRollSpeed;
            _directionAngleRotationSpeed = PlaneController.PlaneParameters.RotationSpeed;
            _directionAngle.speed = _directionAngleRotationSpeed;

            // The optimal speed is the midpoint of the speed range: MinSpeed 10 and MaxSpeed 30
            // give 20.
            SetOptimalSpeed((PlaneController.PlaneParameters.MaxSpeed + PlaneController.PlaneParameters.MinSpeed) / 2);


            // Setting speed straight to the optimal value discards any speed built up or lost
            // before the call.
            _velosity = _optimalSpeed;
        }

        public void DoSteering(Vector3 moveDelta, float power)
        {
            targetDirection = moveDelta;
            this.power = power;
        }

        public void SetPosition(Vector3 newPosition)
        {

            transform.position = newPosition;
        }

        public void SetRotation(Quaternion newRotation)
        {
            transform.rotation = newRotation;
        }


        public void SetDirectionAngleAndSpeed(float targetAngle, float velocity)
        {
            _directionAngle.target = targetAngle;
            // The speed is stored unclamped; the next UpdateVelosity clamps it into the speed
            // range.
            _velosity = velocity;
        }

        protected override void AdditionalInit()
        {
            LogPositionFileName = Application.persistentDataPath + @"\movedata.txt";
            if (LogPosition && File.Exists(LogPositionFileName))
            {
                File.Delete(LogPositionFileName);
            }

            ApplyParams();

            latestCorrectPosition = transform.position;
            latestCorrectRotation = transform.rotation;

            // Starts the receive-rate estimate at 0.05 * 1.1 = 0.055 seconds.
            averageReceiveRate = SendRateDelta * ReceiveDeltaCoeffNormal;
        }

        protected virtual void Update()
        {
            if (!PlaneController.IsReflection)
            {
                if (!PlaneController.IsBot)
                {
                    CheckKeyboardPress();
                }

                if (!PlaneController.IsBot)
                {
                    if (PlaneIsStalling)
                    {
                        // The countdown shows the time left: a stall that started at 10 s, viewed
                        // at 11.5 s with a 3-second length, shows 1.50.
                        Mediator.StallingText.text = String.Format("{0} {1}", Mediator.Localize("stalling"), (stallingStart + stallingLegth - Time.time).ToString("F"));
                        if (!Mediator.StallingText.gameObject.activeSelf)
                        {
                            Mediator.StallingText.gameObject.SetActive(true);
                        }
                        // Returning here keeps the text visible for the rest of the stall.
                        return;
                    }
                    if (Mediator.StallingText.gameObject.activeSelf)
                    {
                        Mediator.StallingText.gameObject.SetActive(false);
                    }
                }
            }
        }
        protected virtual void FixedUpdate()
        {
            float dt = Time.fixedDeltaTime;
            lastPhysicsTick = Time.time;
            physicsTicked = true;

            // Borders are checked before movement, so a turn away from a predicted hit starts on
            // this same tick.
            CheckBorders();
            if (PlaneIsStalling)
            {

                STLUpdateAngles(dt);
                STLUpdateTransform(dt);
                // The exit condition is checked after moving, using this tick's new rotation and
                // height.
                PlaneIsStalling = CheckPlaneIsStillStalling();

                if (!PlaneIsStalling)
                {
                    // Leaving the stall through its exit condition restores normal rotation speeds
                    // and resets speed to the optimal value.
                    ApplyParams();
                }
            }
            else
            {
                UpdateAngles(dt);
                UpdateVelosity(dt);
                UpdateTransform(dt);
            }

            if (!PlaneController.IsReflection && Time.time - lastSendTime > SendRateDelta)
            {
                Position directionToSend;
                // Unity compares Vector3 values approximately, so a tiny change in direction does
                // not trigger a send.
                if (targetDirection != PrevDirection)
                {
                    directionToSend = new Position(targetDirection.x, targetDirection.y, targetDirection.z);
                    PrevDirection = targetDirection;
                }
                else
                {
                    directionToSend = null;
                }

                Position position = new Position(this.transform.position.x, this.transform.position.y, this.transform.position.z);
                Rotation rotation = new Rotation(this.transform.rotation.x, this.transform.rotation.y, this.transform.rotation.z, this.transform.rotation.w);

                Rotation weaponRotation;
                // Weapon rotation is sent only when the plane has weapon transforms and the gun's
                // rotation has changed since the last send.
                if (PlaneController.WeaponTransforms != null && PlaneController.WeaponTransforms.GunRotationObject.rotation != PrevWeaponRotation)
                {
                    weaponRotation = new Rotation(PlaneController.WeaponTransforms.GunRotationObject.rotation.x, PlaneController.WeaponTransforms.GunRotationObject.rotation.y,
                                                                                                                PlaneController.WeaponTransforms.GunRotationObject.rotation.z, PlaneController.WeaponTransforms.GunRotationObject.rotation.w);
                    PrevWeaponRotation = PlaneController.WeaponTransforms.GunRotationObject.rotation;
                }
                else
                {
                    weaponRotation = null;
                }
                // lastPositionSend starts at 0, so position and rotation are null in every message
                // during the first 3 seconds and are then included about once every 3 seconds.
                if (Time.time - lastPositionSend < PositionSendInterval)
                {
                    position = null;
                    rotation = null;
                }
                else
                {
                    lastPositionSend = Time.time;
                }

                // Target heading and speed go out in every message, while direction, position,
                // rotation and weapon rotation may be null.
                PlaneController.OnPlaneMovedEvent.Invoke(directionToSend, position, rotation, weaponRotation, _directionAngle.target, _velosity);
                lastSendTime = Time.time;
            }
        }

        protected virtual void OnDestroy()
        {
            var disable = PlaneController.IsPlayer;
        }
    }
}
