/*
 * Builds one flight of stairs as children of this object and passes operations on to its steps.
 * Each step sits stairHeight higher and stairsSpace further out, to the right or left according to
 * the shared static currentStaircaseSide, which flips after every flight so consecutive flights
 * zigzag. The last entry in myStairs is the landing: the gate, last-stair and stepping-position
 * queries all read it, so they need at least one step.
 */
using System.Collections.Generic;
using UnityEngine;

public class SingleStaircase : MonoBehaviour
{
    public static float stairHeight = 0.35f;
    public static float stairsSpace = 0.4f;
    /// <summary>
    /// Static and shared by all flights: the side the next generated flight will use.
    /// </summary>
    public static StaircaseSide currentStaircaseSide = StaircaseSide.Left;

    public GameObject singleStairPrefab;
    public StaircaseSide myCaseSide = StaircaseSide.Left;

    public List<SingleStair> myStairs = new List<SingleStair>();

    private float distanceFromMiddle = 0.5f;

    public void GenerateStaircase(int numOfSteps, int spriteLayer, string eraHexColor)
    {
        myCaseSide = currentStaircaseSide;
        // For example, a left flight at i = 2 places the step at x = 0.4 * 2 * -1 = -0.8 and y =
        // 0.35 * 2 = 0.7, in local space.
        int sideMultiplier = currentStaircaseSide == StaircaseSide.Right ? 1 : -1;

        var singleStairSprite = GameManager._instance.GetSelectedEra().GetSingleStairSprite();
        for (int i = 0; i < numOfSteps; i++)
        {
            GameObject newStair = Instantiate(singleStairPrefab, new Vector3((stairsSpace * i) * sideMultiplier , stairHeight * i), Quaternion.identity, transform);
            if(currentStaircaseSide == StaircaseSide.Right)
            {
                // Right-side steps are mirrored by a 180° turn about Y.
                newStair.transform.rotation = Quaternion.Euler(Vector3.up * 180);
            }
            

            SingleStair newStairComponent = newStair.GetComponent<SingleStair>();
            // DoubleSidedTower uses sprite 1 for the top step and sprite 0 for the others;
            // StaircaseMadness uses the one sprite fetched before the loop for every step;
            // otherwise the sprite is requested again for each step.
            if(GameManager._instance.GetSelectedTournamentIndex() == (int) TournamentMode.Type.DoubleSidedTower)
            {
                if (i + 1 == numOfSteps)
                {
                    newStairComponent.myRefSprite = GameManager._instance.GetSelectedEra().multipleSingleStairs[1];
                }
                else
                {
                    newStairComponent.myRefSprite = GameManager._instance.GetSelectedEra().multipleSingleStairs[0];
                }
            }
            else if (GameManager._instance.GetSelectedTournamentIndex() == (int)TournamentMode.Type.StaircaseMadness)
            {
                newStairComponent.myRefSprite = singleStairSprite;
            }
            else
            {
                 newStairComponent.myRefSprite = GameManager._instance.GetSelectedEra().GetSingleStairSprite();
            }
            // Must come after myRefSprite is set, because ChangeColorWithoutTween assigns that
            // sprite.
            newStairComponent.ChangeColorWithoutTween(eraHexColor);

            // Only the bottom step shows its background.
            if (i == 0)
            {
                newStairComponent.ActiveBG();
            }


            if (i + 1 == numOfSteps)
            {
                // Marked after colouring, so the prop is placed here.
                newStairComponent.LastStair(myCaseSide);
            }
            // Every step of a flight shares one sorting order.
            newStairComponent.ChangeLayer(spriteLayer);
            AddStair(newStairComponent);
        }

        // Flips the shared side so the next flight runs the other way.
        ChangeStaircaseSide();
    }

    public void ChangeColorOfStaircase(string hexColor)
    {
        for(int i = 0; i < myStairs.Count; i++)
        {
            myStairs[i].ChangeColor(hexColor);
        }
    }

    public Vector3 GetLastStairPos()
    {
        return myStairs[myStairs.Count - 1].transform.position;
    }

    public Vector3 GetGatePosition()
    {
        return myStairs[myStairs.Count - 1].myGate.transform.position;
    }

    public SingleStair GetLastStair()
    {
        return myStairs[myStairs.Count - 1];
    }

    public void BossEntryGate()
    {
        myStairs[myStairs.Count - 1].BossEntryGate();
    }

    public void PlayerExitGate()
    {
        myStairs[myStairs.Count - 1].PlayerExitGate();
    }

    public Vector3 GetLastStairSteppingPos()
    {
        return myStairs[myStairs.Count - 1].steppingPos.position;
    }

    /// <summary>
    /// Nothing calls this.
    /// </summary>
    void LastStair(SingleStair givenStair)
    {
        // Moves the given step's gate to the x of the bottom step's sprite, keeping the stepping
        // position's y and z.
        givenStair.AdjustGatePosition(myStairs[0].mySpriteRenderer.transform.position.x);
    }
    public void ApplyGradientToStairs(float alphaVal)
    {
        for (int i = 0; i < myStairs.Count; i++)
        {
            myStairs[i].ChangeAlpha(alphaVal);
        }
    }

    public void EnableCollidersOfStairs()
    {
        for (int i = 0; i < myStairs.Count; i++)
        {
            myStairs[i].EnableColliders();
        }
    }

    private void AddStair(SingleStair given)
    {
        myStairs.Add(given);
    }

    /// <summary>
    /// Enables the background collider of myStairs[0], the bottom step, which is the only one whose
    /// background is shown.
    /// </summary>
    public void EnableLastStairBGCollider()
    {
        myStairs[0].EnableBGCollider();
    }

    static void ChangeStaircaseSide()
    {
        if(currentStaircaseSide == StaircaseSide.Left)
        {
            currentStaircaseSide = StaircaseSide.Right;
        }
        else if(currentStaircaseSide == StaircaseSide.Right)
        {
            currentStaircaseSide = StaircaseSide.Left;
        }
    }
}
