/*
 * Builds AiActionContainer objects that each wrap one AI action bound to a given BotController, so
 * callers can assemble a bot's behaviour from them. Every method returns a fresh container and
 * shares no state with the others. Most methods copy their update interval into ExecutionTimeStep
 * and set IsInfinity to true. The start-up random movement is the exception: it leaves
 * ExecutionTimeStep unset and sets IsInfinity to false.
 */
using planeControllers.BotControllers.aiActions;
using UnityEngine;

namespace planeControllers.BotControllers
{
    public class AiActionsFactory
    {
        /// <summary>
        /// Wraps ManageGunFIre. The gun action gets only the bot, and updateTime goes only to the
        /// container's ExecutionTimeStep.
        /// </summary>
        public AiActionContainer CreateFireSequence(BotController botController, float updateTime)
        {
            return new AiActionContainer()
            {
                AiAction = new ManageGunFIre(botController),
                ExecutionTimeStep = updateTime,
                IsInfinity = true
            };
        }

        /// <summary>
        /// The time argument goes to the action itself rather than to the container, so
        /// ExecutionTimeStep keeps its default value.
        /// </summary>
        public AiActionContainer CreateRandomMovementOnStart(BotController botController, float time)
        {
            return new AiActionContainer
            {
                AiAction = new RandomMovementOnStart(botController, time),
                IsInfinity = false
            };
        }

        /// <summary>
        /// The argument order here is (updateTime, time), the reverse of CreateMoveTo, so callers
        /// must not swap them when moving between the two.
        /// </summary>
        public AiActionContainer CreateMoveToBombintPoint(BotController botController, float updateTime, float time)
        {
            return new AiActionContainer()
            {
                AiAction = new MoveToBombingLocation(botController, time),
                ExecutionTimeStep = updateTime,
                IsInfinity = true
            };
        }

        /// <summary>
        /// Takes (time, updateTime). Time goes to MoveToTransform, and updateTime becomes the
        /// container's step.
        /// </summary>
        public AiActionContainer CreateMoveTo(BotController botController, float time, float updateTime)
        {
            return new AiActionContainer()
            {
                AiAction = new MoveToTransform(botController, time),
                ExecutionTimeStep = updateTime,
                IsInfinity = true
            };
        }

        /// <summary>
        /// minRadius and time are both passed to the action in that order. Only updateTime reaches
        /// the container.
        /// </summary>
        public AiActionContainer CreateRandomMovemenIfTooClose(BotController botController, float minRadius, float time, float updateTime)
        {
            return new AiActionContainer()
            {
                AiAction = new RandomMovementIfTooClose(botController, minRadius, time),
                ExecutionTimeStep = updateTime,
                IsInfinity = true
            };
        }

        public AiActionContainer CreateOpenBombFire(BotController botController, float updateTime)
        {
            return new AiActionContainer()
            {
                AiAction = new OpenBombFire(botController),
                ExecutionTimeStep = updateTime,
                IsInfinity = true
            };
        }

        /// <summary>
        /// The given ability controller is handed to UseAbility together with the bot.
        /// </summary>
        public AiActionContainer CreateUseAbility(BotController botController, AbilityBaseController abilityBaseController, float updateTime)
        {
            return new AiActionContainer()
            {
                AiAction = new UseAbility(botController, abilityBaseController),
                ExecutionTimeStep = updateTime,
                IsInfinity = true
            };
        }

        /// <summary>
        /// Wraps PreventBorderCrash. The argument order matches CreatePreventCrashFromRock.
        /// </summary>
        public AiActionContainer CreatePreventCrash(BotController botController, float time, float updateTime)
        {

            return new AiActionContainer()
            {
                AiAction = new PreventBorderCrash(botController, time),
                ExecutionTimeStep = updateTime,
                IsInfinity = true
            };
        }

        public AiActionContainer CreatePreventCrashFromRock(BotController botController, float time, float updateTime)
        {

            return new AiActionContainer()
            {
                AiAction = new PreventCrashFromRock(botController, time),
                ExecutionTimeStep = updateTime,
                IsInfinity = true
            };
        }
    }
}
