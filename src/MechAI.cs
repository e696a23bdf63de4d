/*
 * The brain of an AI mech. Awake takes the parts the states work with from the same object (nav,
 * searcher, motor, weapon controller) and sets up the state machine; Start enters the state that
 * moveType asks for, and Update runs the current state once a frame. The states move the mech
 * through nav and change the state through ChangeState: idle waits for a target, patrol walks
 * patrolRoute's children (round and round, or back and forth), follow keeps near boss, and battle
 * chases the target and side-steps near it. Spawners set moveType, boss and patrolRoute right
 * after the mech is made, before Start. Disabling the component pauses the AI; enabling it again
 * starts over from moveType.
 */
using UnityEngine;

[RequireComponent(typeof(NavController))]
[RequireComponent(typeof(AISearchTarget))]
public class MechAI : MonoBehaviour
{
    public enum MoveAction
    {
        None,
        FollowBoss,
        PatrolCircular,
        PatrolShuttle,
    }

    [HideInInspector]
    public NavController nav;
    [HideInInspector]
    public AISearchTarget searcher;
    [HideInInspector]
    public BaseMotor motor;
    [HideInInspector]
    public BaseWeaponController weaponController;

    public MoveAction moveType = MoveAction.None;

    public Transform boss;
    public float followDistance = 3.0f;         // stops within this distance of boss

    public Transform patrolRoute;               // its children are the patrol points
    [HideInInspector]
    public int curPatrolIndex = 0;
    [HideInInspector]
    public bool shuttleModeIncrease = true;     // PatrolShuttle: walking up the indices

    public float combatRangeRatio = 1.0f;       // share of aimingDistance kept as combat range (0.1 ~ 1)

    private FiniteStateMachine<MechAI> fsm;
    private bool isStateSet = false;
    private bool isStarted = false;

    void Awake()
    {
        if (nav == null)
        {
            nav = GetComponent<NavController>();
        }

        if (searcher == null)
        {
            searcher = GetComponent<AISearchTarget>();
        }

        if (motor == null)
        {
            motor = GetComponent<BaseMotor>();
        }

        if (weaponController == null)
        {
            weaponController = GetComponent<BaseWeaponController>();
        }

        fsm = new FiniteStateMachine<MechAI>();
        fsm.Awake();
        fsm.Configure(this, null);
    }

    void Start()
    {
        isStarted = true;

        // moveType, boss and patrolRoute are set right after creation, so the first state is chosen here.
        if (!isStateSet)
        {
            ChangeStateByMoveType();
        }
    }

    void OnEnable()
    {
        // Switched off and on again (drop-in cinematics, respawn): start over from moveType.
        if (isStarted)
        {
            ChangeStateByMoveType();
        }
    }

    void Update()
    {
        fsm.Update();
    }

    public void ChangeState(FSMState<MechAI> newState)
    {
        isStateSet = true;
        fsm.ChangeState(newState);
    }

    public void ChangeStateByMoveType()
    {
        switch (moveType)
        {
            case MoveAction.FollowBoss:
                ChangeState(new MechFollowState());
                break;
            case MoveAction.PatrolCircular:
            case MoveAction.PatrolShuttle:
                if (patrolRoute != null && patrolRoute.childCount > 0)
                {
                    if (curPatrolIndex < 0 || curPatrolIndex >= patrolRoute.childCount)
                    {
                        curPatrolIndex = 0;
                    }
                    ChangeState(new MechPatrolState());
                }
                else
                {
                    // No route to walk: wait in place.
                    ChangeState(new MechIdleState());
                }
                break;
            case MoveAction.None:
            default:
                ChangeState(new MechIdleState());
                break;
        }
    }
}
