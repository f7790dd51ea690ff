/*
 * While the plane's ability is active, spins AnimatedPart about its local x axis with the tween
 * disabled, then re-enables the tween and calls its Init once the ability ends.
 */
using UnityEngine;
using WarWings.PlaneControllers;

public class BarrelRollAbilityController : NewAbilityController
{
    public Transform AnimatedPart;
    public PlaneAnimationTweens Animation;

    private float speed = 50;
    public float NumberOfRolls = 2;

    protected override void StartAnimation()
    {

    }

    protected override void EndAnimation()
    {

    }

    protected override void Update()
    {
        base.Update();
        if(PlaneController.PlaneParameters.IsAbilityActive)
        {
            // Estimates the frames in the ability from this frame's delta: a 1 s duration at 0.02
            // s per frame gives 50, so two rolls turn 720 / 50 = 14.4 degrees per frame.
            var frameCount = PlaneController.PlaneParameters.AbilityDuration / Time.deltaTime;
            Animation.enabled = false;
            AnimatedPart.Rotate(new Vector3(NumberOfRolls * 360 / frameCount, 0,0));
        }
        else
        {
            if(!Animation.enabled)
            {
                Animation.enabled = true;
                Animation.Init();
            }    
        }
    }
}
