/*
 * Base for plane behaviours: Init finds the sibling PlaneController and the scene object named
 * GamePlayMediator, then passes control to the subclass's AdditionalInit.
 */
using System;
using UnityEngine;
using WarWings.Mediators;

namespace WarWings.PlaneControllers
{
	public abstract class PlaneComponent : MonoBehaviour
	{
		protected GamePlayScreenMediator Mediator;
		protected PlaneController PlaneController;

		public void Init()
		{
			PlaneController = gameObject.GetComponent<PlaneController>();
			if (PlaneController == null)
			{
				throw new Exception("Plane Parameters Component was not found");
			}
			// Parameters are set up before the mediator lookup, so they are ready by the time
			// AdditionalInit runs.
			PlaneController.InitParameters();

			var mediatorObject = GameObject.Find("GamePlayMediator");
			if (mediatorObject == null)
			{
				throw new Exception("Mediator was not found on scene");
			}
			Mediator = mediatorObject.GetComponent<GamePlayScreenMediator>();
			if (Mediator == null)
			{
				throw new Exception("Mediator component was not found on mediator object");
			}

			// Each missing dependency throws first, so this runs only with both references set.
			AdditionalInit();
		}

		private void Update()
		{
		}

		protected abstract void AdditionalInit();
	}
}
