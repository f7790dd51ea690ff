/*
 * Bundles an AI action with its timing and whether it repeats.
 */
namespace planeControllers.BotControllers
{

	public class AiActionContainer
	{
		public float ExecutionTimeStep;
		public float TimeSinceExecution;
		public bool IsInfinity;
		public IAiAction AiAction;
	}
}
