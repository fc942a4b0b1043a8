/*
 * Runs the player through a state machine in which assigning MyState starts that state's action. A
 * click while Aiming sets Shooting, which fires the gun and drops to Idle. Climb climbs the next
 * staircase; once the climb callback runs, the player faces the staircase side and returns to
 * Aiming. Dead throws the body with physics and reports to GameController, Reviving restores it,
 * and PlayerExit climbs to the gate and then levels up.
 */
using UnityEngine;

public class PlayerController : Character2DController
{
    public PlayerGun myGun;

    public GameObject myCollider;
    public SpriteRenderer mySpriteRenderer;

    public SpriteRenderer myBat;
    public GameObject myBatParent;

    Vector3 lastPos;

    PlayerState myState;
    /// <summary>
    /// The setter stores the value before running the handler, so a handler that assigns MyState
    /// again, as StartShooting and Reviving do, leaves that later value in place. Idle and unlisted
    /// states are only stored, and assigning the same state twice runs its handler twice.
    /// </summary>
    public PlayerState MyState
    {
        get
        {
            return myState;
        }
        set
        {
            myState = value;

            if(value == PlayerState.Aiming)
            {
                StartAiming();
            }
            else if(value == PlayerState.Climbing)
            {
                StartClimbing();
            }
            else if(value == PlayerState.Shooting)
            {
                StartShooting();
            }
            else if(value == PlayerState.Dead)
            {
                Death();
            }
            else if(value == PlayerState.PlayerExit)
            {
                ExitThePlayer();
            }
            else if(value == PlayerState.Reviving)
            {
                Reviving();
            }
        }
    }

    protected override void Base_ClimbedStairs()
    {
        if (MyState != PlayerState.PlayerExit)
        {
            // A Left staircase faces 0 degrees; any other side turns the player 180 degrees about
            // Y.
            if (staircaseToClimb.myCaseSide == StaircaseSide.Left)
            {
                transform.rotation = Quaternion.Euler(0, 0, 0);
            }
            else
            {
                transform.rotation = Quaternion.Euler(0, 180, 0);
            }
            MyState = PlayerState.Aiming;
        }
        else
        {
            // On exit the player walks 2 units past the gate, leftward for a Left staircase. After
            // the 0.5 s move it waits 1 s more before GameController.LevelUp; Invoke finds
            // ContinueToNextLevel by its string name, so renaming that method breaks this path.
            Vector3 tempPos = transform.position;
            if (staircaseToClimb.myCaseSide == StaircaseSide.Left)
            {
                tempPos.x = staircaseToClimb.GetGatePosition().x - 2;
            }
            else
            {
                tempPos.x = staircaseToClimb.GetGatePosition().x + 2;
            }
            LeanTween.move(gameObject, tempPos, 0.5f).setOnComplete(() =>
            {
                Invoke("ContinueToNextLevel", 1.0f);
            });
        }
    }

    public bool CanCameraFollowPlayer()
    {
        // The camera stops following while the player is dead, exiting or reviving.
        if (MyState != PlayerState.Dead
            && MyState != PlayerState.PlayerExit
            && MyState != PlayerState.Reviving
            )
        {
            return true;
        }
        else
            return false;
    }

    void Start()
    {
        UpdateMySpriteAccToEra();
    }

    void ContinueToNextLevel()
    {
        GameController._instance.LevelUp();
    }

    public void Climb()
    {
        MyState = PlayerState.Climbing;
    }

    void StartAiming()
    {
        myGun.StartAiming(staircaseToClimb.myCaseSide);
    }

    void StartClimbing()
    {
        Base_ClimbTheStairs(GameController._instance.GetNextStaircase());
    }

    public void Shoot()
    {
        MyState = PlayerState.Shooting;
    }

    void StartShooting()
    {
        myGun.Shoot();

        // Dropping to Idle at once means Update ignores clicks until the next Aiming.
        MyState = PlayerState.Idle;
    }

    void PrepareToHitTheBall()
    {
    }

    public void TakeDamage(int damage)
    {
        // The damage amount is not used; any call kills the player.
        MyState = PlayerState.Dead;
    }

    public void GoToExitGate()
    {
        MyState = PlayerState.PlayerExit;
    }

    void ExitThePlayer()
    {
        Base_ClimbTheStairs(GameController._instance.GetNextStaircase());
        // MyState stays PlayerExit through this climb, so Base_ClimbedStairs takes its exit
        // branch.
        staircaseToClimb.PlayerExitGate();
    }

    public void ReviveThePlayer()
    {
        MyState = PlayerState.Reviving;
    }

    /// <summary>
    /// Revival is a passing state that sends the player straight back to Aiming; after a death it
    /// first stands the body up again at lastPos and puts the gun back.
    /// </summary>
    void Reviving()
    {
        Rigidbody2D body = GetComponent<Rigidbody2D>();
        // Death leaves the body non-kinematic. If the body is already kinematic, the restore is
        // skipped and the player goes straight to Aiming.
        if (!body.isKinematic)
        {
            body.isKinematic = true;
            body.velocity = Vector2.zero;
            body.angularVelocity = 0;
            transform.position = lastPos;
            transform.rotation = Quaternion.Euler(0, staircaseToClimb.myCaseSide == StaircaseSide.Left ? 0 : 180, 0);
            myGun.PlayerRevived();
        }
        MyState = PlayerState.Aiming;
    }

    void PrepareForRevival()
    {
        lastPos = transform.position;
    }

    void Death()
    {
        // The position is saved first, before any force moves the body, so Reviving can put the
        // player back there.
        PrepareForRevival();

        myGun.PlayerDead();

        GetComponent<Rigidbody2D>().isKinematic = false;

        // The push is 250 upward and anywhere from -250 to 250 sideways; the torque uses the int
        // Random.Range(-3, 4), so it is -3 to 3 times 125.
        GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-2f, 2f) * 125, 250));
        GetComponent<Rigidbody2D>().AddTorque(Random.Range(-3, 4) * 125);

        GameController._instance.PlayerIsDead();
    }

    public void ShotMissed()
    {
        myCollider.SetActive(true);
    }

    void Update()
    {
        // A left click acts only while Aiming; in any other state it is ignored.
        if (Input.GetMouseButtonDown(0))
        {
            if (MyState == PlayerState.Aiming)
            {
                Shoot();
            }
        }
    }

    public void UpdateMySpriteAccToEra()
    {
        mySpriteRenderer.sprite = GameManager._instance.GetSelectedTeamCostume();
    }

    public void UpdateCostume()
    {
        UpdateMySpriteAccToEra();
    }
}
