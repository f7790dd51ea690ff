/*
 * Each Execute asks the ability helper whether any alive enemy plane is in range of the bot, and
 * activates the ability if so, else deactivates it. How range is judged belongs to the helper
 * chosen in BotController.AdditionalInit.
 */
namespace planeControllers.BotControllers.aiActions
{
    public class UseAbility : IAiAction
    {
        public UseAbility(BotController botController, AbilityBaseController abilityBaseController)
        {
            _botController = botController;
            _abilityBaseController = abilityBaseController;
        }

        public void Execute()
        {
            TryUseAbility();
        }

        private void TryUseAbility()
        {
            if (_abilityBaseController.FindTargetInRange(_botController.GetAliveEnemyWarplanes(), _botController.gameObject))
            {
                _abilityBaseController.ActivateAbility();
            }
            else
            {
                _abilityBaseController.DeActivateAbility();
            }
        }

        private readonly BotController _botController;
        private readonly AbilityBaseController _abilityBaseController;
        private bool _locked;
    }
}
