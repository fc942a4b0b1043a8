/*
 * Moves a character up a staircase one stair at a time with LeanTween. Base_ClimbTheStairs stores
 * the staircase and calls ClimbNextStair, which advances index as a 1-based position in myStairs;
 * the first stair is a plain horizontal walk, and each later stair is a hop to a raised point
 * followed by a drop onto the step. The two tweens started by StartClimbing both report to
 * StepCompleted, which moves on only after both finish. Once index passes the last stair,
 * Base_StairsEnded hops the character off sideways and calls the virtual Base_ClimbedStairs for
 * subclasses.
 */
using UnityEngine;

public class Character2DController : MonoBehaviour
{
    public SingleStaircase staircaseToClimb;

    Vector3 destination;
    Vector3 tempPos;

    public ControllerType myType;

    float yOffset = 0.2f;
    //in seconds
    float speed = 0.1f;

    /// <summary>
    /// 1-based stair counter; 0 means no stair has been reached yet.
    /// </summary>
    protected int index;

    /// <summary>
    /// Counts finished tweens of the current step; 2 means both the hop and the landing are done.
    /// </summary>
    int callCounter = 0;

    public void Base_ClimbTheStairs(SingleStaircase givenStaircase)
    {
        staircaseToClimb = givenStaircase;

        ClimbNextStair(); 
    }

    void StartClimbing()
    {  

        GameManager._instance.ShowDustParticles(transform.position);

        //jumping
        LeanTween.move( gameObject , tempPos , speed )
        .setOnComplete(()=>
        {
            StepCompleted();
        });
    
        //moving to stair
        LeanTween.move(gameObject , destination , speed/2.0f)
        .setDelay(speed)
        .setOnComplete(()=>
        {
            StepCompleted();
        });
        
    }

    /// <summary>
    /// Runs after each of the two tweens, so the first call only counts and the second resets the
    /// counter and starts the next stair.
    /// </summary>
    void StepCompleted()
    {
        callCounter++;

        if(callCounter < 2)
            return;

        callCounter = 0;
        
        ClimbNextStair();
    }

    void ClimbNextStair()
    {
        index++;

        // index runs 1 to Count for stairs and Count+1 ends the climb; with 3 stairs, indices 1, 2
        // and 3 move and 4 finishes.
        if(index > staircaseToClimb.myStairs.Count){
            Base_StairsEnded();
            return;
        }
        
        destination = staircaseToClimb.myStairs[index-1].steppingPos.position;

        // The first stair only slides to its x over 0.3 s and then recurses straight to the next
        // stair without a hop.
        if(index-1 == 0){
            
            tempPos = destination;

            LeanTween.moveX( gameObject , destination.x , speed*3.0f).setOnComplete(()=>
            {
                ClimbNextStair();
            });;
        
        }else if(index == staircaseToClimb.myStairs.Count){
            
            // oldPos is adjusted but unread in this branch, since the hop peak keeps the current
            // x.
            float oldPos = transform.position.x;

            if(staircaseToClimb.myCaseSide == StaircaseSide.Left){
                destination.x += 0.1f;
                oldPos -= 0.1f;
            }else{
                destination.x -= 0.1f;
                oldPos += 0.1f;
            }

            // On the last stair the landing is not raised, so the character ends on the step
            // itself with the hop peak 0.2 above it.
            yOffset = 0.2f;
            yOffset += destination.y;
            
            tempPos = new Vector3(transform.position.x , yOffset);
            
            StartClimbing();
        }else{

            float oldPos = transform.position.x;

            if(staircaseToClimb.myCaseSide == StaircaseSide.Left){
                destination.x += 0.1f;
                oldPos -= 0.1f;
            }else{
                destination.x -= 0.1f;
                oldPos += 0.1f;
            }

            yOffset = 0.2f;
            // Middle stairs land 0.1 above the stepping point and peak 0.2 above that, at an x
            // nudged 0.1 away from the stairs.
            destination.y += 0.1f;
            yOffset += destination.y;
            
            tempPos = new Vector3(oldPos , yOffset);

            StartClimbing();
        }
        
    }
    
    protected virtual void Base_ClimbedStairs()
    {
    }

    protected virtual void Base_StairsEnded()
    {
        // index equals Count+1 here, so index-2 is the last stair.
        destination = staircaseToClimb.myStairs[index-2].steppingPos.position;

        // The sideways exit grows as the staircase shortens: with 4 stairs it is 2 × stairsSpace,
        // negated for a Left staircase, then subtracted from the current x.
        float pos =  (6-staircaseToClimb.myStairs.Count) * SingleStaircase.stairsSpace;

        if(staircaseToClimb.myCaseSide == StaircaseSide.Left)
            pos = -pos;

        pos = transform.position.x - pos;
    
        yOffset = 0.3f;
        yOffset += destination.y;
        
        // Reset so the next Base_ClimbTheStairs starts again at the first stair.
        index = 0;

        // Ping-pong runs up and back once, 2 × speed in all, matching the 2 × speed slide in x.
        LeanTween.moveY( gameObject , yOffset , speed).setLoopPingPong(1).setEase(LeanTweenType.easeInOutQuad);
        
        LeanTween.moveX(gameObject , pos , speed*2.0f).setOnComplete(()=>
        {
            GameManager._instance.ShowDustParticles(transform.position);

            Base_ClimbedStairs();
        });

    }


    
}
