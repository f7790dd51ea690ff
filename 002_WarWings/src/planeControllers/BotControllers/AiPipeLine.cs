/*
 * Runs timed AI actions: each update advances every container's timer, executes actions whose
 * interval is exceeded, and removes containers not marked IsInfinity.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace planeControllers.BotControllers
{
	public class AiPipeLine
	{
		readonly List<AiActionContainer> AiActions = new List<AiActionContainer>();
		AiActionContainer _actionContainer;

		public void UpdateAiState(float deltaTime)
		{
			// Iterates backwards so RemoveAt does not skip the next entry.
			for(int i = AiActions.Count-1; i >=0; i--)
			{
				_actionContainer = AiActions[i];

				_actionContainer.TimeSinceExecution += deltaTime;

				// Fires only when accumulated time strictly exceeds the step.
				if (_actionContainer.ExecutionTimeStep < _actionContainer.TimeSinceExecution)
				{
					_actionContainer.AiAction.Execute();
					_actionContainer.TimeSinceExecution = 0;
				}

				// A non-repeating container is removed after its first update, even if it did not
				// fire.
				if(_actionContainer.IsInfinity == false)
					AiActions.RemoveAt(i);
			}
		}

		public void AddSequence(AiActionContainer container)
		{
			AiActions.Add(container);
		}

		public void RemoveSequence(Type actionType)
		{
			for (int i = AiActions.Count-1; i >=0; i--)
			{
				_actionContainer = AiActions[i];

				// Exact type match only, so subclasses of actionType are kept.
				if (_actionContainer.AiAction.GetType() == actionType)
					AiActions.RemoveAt(i);
			}
		}
	}
}
