/*
 * Drives one enemy or boss standing on a staircase. Each assignment to MyState runs the action
 * tied to that state, if it has one, and the LeanTween callbacks those actions start assign
 * MyState again, so the state machine moves itself forward. GameController creates the enemy and
 * calls IsBoss and then CallEnemy; later it reports hits through GetDamage and scores through
 * PlayerScored. Health reaching zero passes Dead on to Disapearing, and so does a nonzero score;
 * the Disapearing tween then destroys the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyController : Character2DController
{
    private EnemyState myState;
    public EnemyGun myGun;
    #region CACHE_VARIABLES
    public GameObject mySprite;

    public GameObject sixGO;
    public GameObject fourGO;
    public GameObject outGO;

    public SpriteRenderer mySpriteRenderer;
    public SpriteRenderer sixSR;
    public SpriteRenderer fourSR;
    public SpriteRenderer outSR;
    public SpriteRenderer wicketSR;
    #endregion
    public float myHealth = 1;
    private float myInitialHealth = 1;
    private Vector3 targetPos;

    /// <summary>
    /// Assigning runs the state's action at once, even when the value has not changed, and Idle has
    /// no action. Dead does not last, because Death assigns Disapearing from inside this setter.
    /// </summary>
    public EnemyState MyState
    {
        get
        {
            return myState;
        }

        set
        {
            myState = value;
            if(myState==EnemyState.Dead)
                Death();
            else if(myState == EnemyState.TakeDamage)
            {
                TakeDamage();
            }
            else if(myState == EnemyState.Apearing)
            {
                ApearScoreTower();
            }
            else if (myState == EnemyState.Disapearing)
            {
                DisapearScoreTower();
            }
            else if (myState == EnemyState.Climbing)
            {
                StartClimbing();
            }
            else if (myState == EnemyState.Shooting)
            {
                // Reads targetPos, so KillThePlayer must set it before it assigns Shooting.
                myGun.LookAtPosition(targetPos);
            }

           
        }
    }

    /// <summary>
    /// The score goes to GameController first. A zero leaves the enemy in place; any other value
    /// sends it straight to Disapearing and does not touch health.
    /// </summary>
    public void PlayerScored(int scoredScore)
    {
        GameController._instance.PlayerScored(scoredScore);
        if (scoredScore == 0)
            return;

        Death();

    }
    

    void ChangeSprite()
    {

    }

    public void GetDamage(int damage,bool isHead)
    {
        
        // Stops damage that arrives during the death tween from counting again: Dead passes straight
        // on to Disapearing.
        if (MyState == EnemyState.Dead || MyState == EnemyState.Disapearing)
            return;

        GameController._instance.HeadShotHit(isHead);

        myHealth -= damage;

        if(isHead)
        {
            GameController._instance.AddToHeadShotMultiplier();
        }
        else
        {
            GameController._instance.HeadShotMissed();
        }

        if(myType == ControllerType.Boss)
        {
            GameManager._instance.ShakeCamera();
            // The bar takes a fraction: with 10 initial health, a 3-point hit leaves 7 and passes
            // 0.7.
            BossHealth._instance.UpdateHealth(myHealth / myInitialHealth);
        }

        if (myHealth <= 0)
        {
            // Integer Random.Range leaves out its upper bound, so an enemy drops 0 to 3 coins and
            // a boss drops 4 to 6.
            if (myType == ControllerType.Enemy)
                GameManager._instance.GenerateCoins(UnityEngine.Random.Range(0, 4), this.transform.position);
            else
                GameManager._instance.GenerateCoins(UnityEngine.Random.Range(4, 7), this.transform.position);

            MyState = EnemyState.Dead;
        }
            

        else
            TakeBossToNextStaircase();
    }

    /// <summary>
    /// Any hit that leaves health above zero lands here, for enemies as well as bosses. The
    /// TakeDamage state recoils and then moves both sides up a staircase.
    /// </summary>
    void TakeBossToNextStaircase()
    {
        MyState = EnemyState.TakeDamage;
    }


    #region CALL_THE_ENEMY

    public void CallEnemy()
    {
        staircaseToClimb = GameController._instance.GetNextStaircaseForEnemy();

        int stairLayer = staircaseToClimb.GetLastStair().GetStairLayer();
        // One below the last stair's layer, so these four sprites draw behind that stair.
        stairLayer = stairLayer - 1;

        sixSR.sortingOrder = stairLayer;
        fourSR.sortingOrder = stairLayer;
        outSR.sortingOrder = stairLayer;
        wicketSR.sortingOrder = stairLayer;

        if (staircaseToClimb.myCaseSide ==StaircaseSide.Left)
        {
            // Left-side stairs mirror the enemy. The three child objects get another 180 degrees
            // locally, which brings their world rotation back to unmirrored.
            transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
            sixGO.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
            fourGO.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
            outGO.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
        }
        
        MyState = EnemyState.Apearing;

    }

    public void IsBoss(bool isBoss)
    {
        if(isBoss)
        {
            myType = ControllerType.Boss;
        }
        else
        {
            myType = ControllerType.Enemy;
        }
        
        ResetOnRandomPos();
    }

    /// <summary>
    /// Swaps the three objects' world positions at random, using positions saved before any move.
    /// For example, t=2 puts outGO on the six position; the list is then six and four, t=0 puts
    /// sixGO on the four position, and fourGO takes the out position.
    /// </summary>
    public void ResetOnRandomPos()
    {
        List<GameObject> tempGoList = new List<GameObject>();
        tempGoList.Add(sixGO);
        tempGoList.Add(fourGO);
        tempGoList.Add(outGO);

        Vector3 sixPos = sixGO.transform.position;
        Vector3 fourPos = fourGO.transform.position;
        Vector3 outPos = outGO.transform.position;

        int t = UnityEngine.Random.Range(0, tempGoList.Count);

        tempGoList[t].transform.position = sixPos;
        tempGoList.RemoveAt(t);

        t = UnityEngine.Random.Range(0, tempGoList.Count);
        tempGoList[t].transform.position = fourPos;
        tempGoList.RemoveAt(t);

        tempGoList[0].transform.position = outPos;

    }

    /// <summary>
    /// Sets both values so that the boss bar fraction starts at 1.
    /// </summary>
    public void UpdateBossHealth(int health)
    {
        myHealth = health;
        myInitialHealth = health;
    }
    void ChangeEnemyCostume()
    {

    }
    /// <summary>
    /// Starts 5 units below the stepping point and rises to it over 0.75 seconds before going Idle.
    /// </summary>
    void ApearScoreTower()
    {
        Vector3 nextApearPos = staircaseToClimb.GetLastStairSteppingPos();

        transform.position = new Vector3(nextApearPos.x, nextApearPos.y - 5);
        LeanTween.move(this.gameObject, nextApearPos, 0.75f).setOnComplete(() =>
        {
            MyState = EnemyState.Idle;
        });
    }

    void DisapearScoreTower()
    {
        Vector3 lastApearedPos = staircaseToClimb.GetLastStairSteppingPos();
        // Sinks to 3 units below the stepping point, and the tween callback then destroys the
        // object.
        lastApearedPos.y -= 3;
        LeanTween.move(this.gameObject, lastApearedPos, 0.75f).setOnComplete(() =>
        {
            MyState = EnemyState.Idle;
            Destroy(this.gameObject);
        });
    }



    void ApearEnemy()
    {
        ChangeEnemyCostume();

        Vector3 nextApearPos = staircaseToClimb.GetLastStairSteppingPos();
        // Starts 3 units to the side and stops 0.1 past the stepping point on that same side.
        if (staircaseToClimb.myCaseSide == StaircaseSide.Left)
        {
            transform.position = new Vector3(nextApearPos.x - 3, nextApearPos.y);
            nextApearPos.x -= 0.1f;
        }
        else
        {
            transform.position = new Vector3(nextApearPos.x + 3, nextApearPos.y);
            nextApearPos.x += 0.1f;
        }

        LeanTween.move(this.gameObject, nextApearPos, 0.75f).setOnComplete(() =>
        {
            MyState = EnemyState.Idle;
        });
    }



    void ChangeBossCostume()
    {



    }

    void ApearBoss()
    {

        ChangeBossCostume();
        staircaseToClimb.BossEntryGate();

        Vector3 nextApearPos = staircaseToClimb.GetLastStairSteppingPos();

        if (staircaseToClimb.myCaseSide == StaircaseSide.Left)
        {
            transform.position = new Vector3(nextApearPos.x - 3, nextApearPos.y);
            nextApearPos.x -= 0.1f;
        }
        else
        {
            transform.position = new Vector3(nextApearPos.x + 3, nextApearPos.y);
            nextApearPos.x += 0.1f;
        }
        
        LeanTween.move(this.gameObject, nextApearPos, 0.75f).setOnComplete(() =>
        {
            MyState = EnemyState.Idle;
            
        });
    }


    /// <summary>
    /// Nudges the sprite and the gun 0.25 local units along x over 0.1 seconds. When the sprite's
    /// nudge ends, the state goes Idle and GameController moves everyone up a staircase; both parts
    /// tween back to their saved positions after 0.3 seconds.
    /// </summary>
    void TakeDamage()
    {
        Vector3 v = mySprite.transform.localPosition;
        float xPos = 0.25f;
        LeanTween.moveLocal(mySprite, new Vector3(v.x + xPos, v.y, v.z), 0.1f).setOnComplete(() =>
        {
            MyState = EnemyState.Idle;
            GameController._instance.DamagedTheBoss();
        });

        // The gun keeps its own offset and moves by the same 0.25.
        Vector3 v1 = myGun.transform.localPosition;
        LeanTween.moveLocal(myGun.gameObject, new Vector3(v1.x + xPos, v1.y, v1.z), 0.1f);



        LeanTween.moveLocal(mySprite, v, 0.1f).setDelay(0.3f);
        LeanTween.moveLocal(myGun.gameObject, v1, 0.1f).setDelay(0.3f);
    }

    #endregion

    public void Climb()
    {
        MyState = EnemyState.Climbing;
    }

    void StartClimbing()
    {
        Base_ClimbTheStairs(GameController._instance.GetNextStaircaseForEnemy());
    }

    /// <summary>
    /// Runs when the base climb finishes. It resets the stair index and faces the enemy by side,
    /// unrotated on the left and turned 180 on the right, then goes Idle.
    /// </summary>
    protected override void Base_StairsEnded()
    {
        index = 0;

        if(staircaseToClimb.myCaseSide == StaircaseSide.Left)
        {
            transform.rotation = Quaternion.Euler(0, 0, 0);
        }
        else
        {
            transform.rotation = Quaternion.Euler(0, 180, 0);
        }

        MyState = EnemyState.Idle;
    }

    public void KillThePlayer(Vector3 playerPos)
    {
        // The target is stored first because the Shooting setter reads it. The state returns to
        // Idle at once, while the gun's own tween still aims and fires.
        targetPos = playerPos;
        MyState = EnemyState.Shooting;
        MyState = EnemyState.Idle;
    }

    /// <summary>
    /// Reached from the Dead state. Going to Disapearing sinks the enemy and then destroys it.
    /// </summary>
    void Death()
    {
        MyState = EnemyState.Disapearing;
    }


}
