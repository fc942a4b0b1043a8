/*
 * Generates the flights of stairs in order and keeps track of them. Each new flight is stacked on
 * the top step of the previous one, with a sorting order one lower than the last. Two cursors are
 * kept: index, the flight the player has climbed to, which drives dimming and collider activation,
 * and stairIndex, which GetNextStaircase advances. Brightness falls by 0.25 for each flight above
 * index, down to 0.2.
 */
using System.Collections.Generic;
using UnityEngine;

public class StairManager : MonoBehaviour
{
    public Transform staircaseParent;
    public GameObject staircasePrefab;

    private int stairIndex = -1;
    /// <summary>
    /// Decremented per flight, so higher flights draw behind lower ones: 50, 49, 48 and so on.
    /// </summary>
    private int stairsLayer = 50;

    public List<SingleStaircase> totalStaircases = new List<SingleStaircase>();
    int index;

    public void GenerateStaircases(int staircasesCount)
    {
        for(int i = 0; i < staircasesCount; i++)
        {
            GenerateSingleStaircase();
        }
        ApplyGradientToStairs();
        EnableNextCaseColliders();
    }

    public void GenerateSingleStaircase()
    {
        string eraHexColor = GameManager._instance.GetSelectedEra().eraColorCode;

        Vector3 genPos = new Vector3(0, -2, 0);
        if (totalStaircases.Count > 0)
        {
            // A new flight starts at the world y of the previous flight's top step; x stays 0.
            genPos.y = totalStaircases[totalStaircases.Count - 1].GetLastStairPos().y;
        }
        GameObject newStaircase = Instantiate(staircasePrefab, Vector3.zero, Quaternion.identity, staircaseParent);
        // The flight is built at the origin and then moved; its steps are children, so they move
        // with it. Random.Range(3,6) gives 3 to 5 steps.
        newStaircase.GetComponent<SingleStaircase>().GenerateStaircase(Random.Range(3,6), stairsLayer--, eraHexColor);
        newStaircase.transform.position = genPos;
        totalStaircases.Add(newStaircase.GetComponent<SingleStaircase>());
    }

    public void AddAStaircase()
    {
        // Unlike GenerateStaircases, this does not reapply dimming or colliders.
        GenerateSingleStaircase();
    }

    void ApplyGradientToStairs()
    {
        float alphaVal = 1;

        // For example, with index 2, flights 2 to 6 get 1, 0.75, 0.5, 0.25 and 0.2; flights below
        // index keep their last values.
        for (int i = index; i < totalStaircases.Count; i++)
        {
            totalStaircases[i].ApplyGradientToStairs(alphaVal);
            alphaVal -= 0.25f;
            alphaVal = Mathf.Clamp(alphaVal, 0.2f, 1);
        }
    }

    public void ChangeColorOfStairs(string hexColor)
    {
        for (int i = 0; i < totalStaircases.Count; i++)
        {
            totalStaircases[i].ChangeColorOfStaircase(hexColor);
        }
    }

    public void ClimbedStaircase()
    {
        index++;
        ApplyGradientToStairs();
        EnableNextCaseColliders();
    }

    void EnableNextCaseColliders()
    {
        // Enables colliders on the current flight and the one after it, when those exist; nothing
        // here disables them again.
        for(int i = index; i < index + 2; i++)
        {
            if(i < totalStaircases.Count)
            {
                totalStaircases[i].EnableCollidersOfStairs();
            }
        }
    }

    public SingleStaircase GetNextStaircase()
    {
        // Before advancing, it enables the bottom-step background collider of the flight returned
        // last time.
        if (stairIndex > -1)
        {
            totalStaircases[stairIndex].EnableLastStairBGCollider();
        }
        stairIndex++;
        return totalStaircases[stairIndex];
    }

    public SingleStaircase GetNextStaircaseForEnemy()
    {
        // Before the first GetNextStaircase call this returns flight 1, and after that call, with
        // stairIndex at 0, it also returns flight 1.
        if (stairIndex + 1 == 0)
        {
            return totalStaircases[stairIndex + 2];
        }
        return totalStaircases[stairIndex + 1];
    }
}
