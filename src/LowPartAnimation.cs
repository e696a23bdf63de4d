/*
 * Drives the lower-body animation and the booster effect objects from a motor's state each frame.
 * It plays fly animations while boosting, hovering or airborne, blends the walk animation by
 * ground speed, and fades to idle when stopped.
 */
using UnityEngine;
using System.Collections.Generic;

public class LowPartAnimation : MonoBehaviour
{
    private static string idleAniName = "idle";
    private static string walkAniName = "walk";
    private static string jumpUpAniName = "fly1";
    private static string jumpDownAniName = "fly2";


    /// <summary>
    /// Filled in Start with every child transform found under the names Booster and DashFire.
    /// </summary>
    private List<Transform> boosterSet = new List<Transform>();
    private List<Transform> hoveringBoosterSet = new List<Transform>();
    public BaseMotor motor;
    /// <summary>
    /// Walking speed read from the MechMotor on the root object; it is the top of the speed range
    /// used to weight the walk blend.
    /// </summary>
    private float maxSpeed;

    public float walkAniSpeed = 1f;

    void Start()
    {
        animation.wrapMode = WrapMode.Loop;
        MwUtil.FindAllTransform(transform, "Booster", ref boosterSet);
        MwUtil.FindAllTransform(transform, "DashFire", ref hoveringBoosterSet);

        // At low effect quality the booster lights are turned off once here, so later toggling of
        // the booster objects shows no light.
        if (MaterialImpactManager.Instance.currentQuality == EffQuality.Low)
        {
            foreach (var item in boosterSet)
            {
                Light l = item.GetComponent<Light>();
                if (l)
                {
                    l.enabled = false;
                }
            }
            foreach (var item in hoveringBoosterSet)
            {
                Light l = item.GetComponent<Light>();
                if (l)
                {
                    l.enabled = false;
                }
            }
        }



        maxSpeed = transform.root.GetComponent<MechMotor>().walkingSpeed;

        // Walk runs on layer 1, so its blend weight mixes over the base-layer idle or fly
        // animation instead of replacing it.
        animation[walkAniName].layer = 1;
        animation[walkAniName].speed = walkAniSpeed;
    }

    void LateUpdate()
    {
    }

    void Update()
    {
        Vector3 hordir = motor.movementDirection;
        float directionLength = hordir.magnitude;

        Vector3 velocity = motor.velocity;
        // Vertical velocity is zeroed so that falling or rising does not count toward walk speed.
        velocity.y = 0;


        if (motor.isBooster || motor.isHovering)
        {
            if (motor.isBooster)
            {
                foreach (var item in boosterSet)
                {
                    item.active = true;
                }
            }

            if (motor.isHovering)
            {
                foreach (var item in hoveringBoosterSet)
                {
                    item.active = true;
                }
            }
            else
            {
                foreach (var item in hoveringBoosterSet)
                {
                    item.active = false;
                }
            }


            // Boosting or hovering always plays fly1 and stops every other animation.
            animation.CrossFade(jumpUpAniName, 0.4f, PlayMode.StopAll);
        }
        else
        {
            foreach (var item in boosterSet)
            {
                item.active = false;
            }

            foreach (var item in hoveringBoosterSet)
            {
                item.active = false;
            }

            // Airborne without boosters, the fly animation is chosen by the sign of the vertical
            // velocity, and the walk logic is skipped.
            if (!motor.isGrounded)
            {
                if (motor.velocity.y > 0)
                {
                    animation.CrossFade(jumpUpAniName);
                }
                else
                {
                    animation.CrossFade(jumpDownAniName);
                }

                return;
            }
            // Ground speed in the range 0 to maxSpeed is mapped to a walk weight in the range 0 to
            // 1.
            float sp = MwUtil.RemapVal(velocity.magnitude, 0f, maxSpeed, 0f, 1f);

            // Speeds up to 0.1 count as standing still.
            if (velocity.magnitude > 0.1f)
            {
                animation.Blend(walkAniName, sp, 0.1f);
            }
            else
            {
                animation.CrossFade(idleAniName);

                // Fades the walk weight to 0 over 0.1 seconds; WalkDisable then fully turns walk
                // off once that time has passed.
                animation.Blend(walkAniName, 0f, 0.1f);
                // 어설프게 코드를 짜서 워크 에니메이션이 끝나는 CrossFade()지점에서 갑자기 Disable됨.
                Invoke("WalkDisable", 0.1f);
            }
        }

    }

    /// <summary>
    /// Disables the walk state and zeroes its weight so that it no longer mixes over idle.
    /// </summary>
    void WalkDisable()
    {
        animation[walkAniName].enabled = false;
        animation[walkAniName].weight = 0f;
    }


}
