namespace planeControllers.BotControllers
{
	/// <summary>
	/// One step of a bot's behaviour, run by AiPipeLine.
	/// </summary>
	public interface IAiAction
	{
		void Execute();
	}
}
