/*
 * Runs a carousel of era panels: the panel at index sits on middle, earlier panels on left and
 * later ones on right. On enable it jumps without tweening to GameManager's saved tournament
 * index, while Next and Previous slide two panels at once and ignore input until both tweens end.
 * Both buttons are re-enabled on each move and then disabled at whichever end is reached.
 */
using UnityEngine;
using UnityEngine.UI;

public class CricketTournamentSelectionUI : MonoBehaviour
{

    public Transform left;
    public Transform middle;
    public Transform right;

    public Button prevBtn , nextBtn;

    public GameObject[] totalEras = new GameObject[4];

    int index;
    /// <summary>
    /// Each animated move adds two and each finished tween removes one, so input resumes only when
    /// both panels have arrived.
    /// </summary>
    int runningTweens;

    public float tweenSpeed = 0.3f;

    /// <summary>
    /// -1 means no jump is pending; NavigateToTournament sets it back after use.
    /// </summary>
    public static int navigateToIndex = -1;

    void OnEnable() {

        // Any button state set here is overwritten by NavigateToTournament.
        if(index == 0)
            prevBtn.interactable = false;
        else if(index + 1 == totalEras.Length)
            nextBtn.interactable = false;

        navigateToIndex = GameManager._instance.GetSelectedTournamentIndex();

        NavigateToTournament();

        

    }

    void NavigateToTournament()
    {
        nextBtn.interactable = true;
        prevBtn.interactable = true;
        
        // Jumps straight to the tournament without tweening. navigateToIndex must lie in 0 to
        // Length-1, or the loop never ends.
        while(true){

            if(navigateToIndex == index)
                break;

            // Each pass moves one step; from index 0 to target 2, two NextWOTween calls park
            // panels 0 and 1 on left and put panel 2 in the middle.
            if(index > navigateToIndex)
                PrevWOTween();

            if(index < navigateToIndex)
                NextWOTween();
        }

        navigateToIndex = -1;

        if(index == 0)
            prevBtn.interactable = false;

        if(index + 1 == totalEras.Length)
            nextBtn.interactable = false;
    }

    void NextWOTween()
    {
        // Stops at the last panel so index never leaves the array.
        if(index + 1 == totalEras.Length)
            return;

        totalEras[index].transform.position = left.position;

        index++;

        totalEras[index].transform.position = middle.position;
    }

    void PrevWOTween()
    {
        if(index == 0)
            return;

        totalEras[index].transform.position = right.position;

        index--;

        totalEras[index].transform.position = middle.position;
    }

    public void Next()
    {
        if(runningTweens != 0)
            return;

        nextBtn.interactable = true;
        prevBtn.interactable = true;

        // At the last panel nothing moves, though both buttons stay enabled from the lines above.
        if(index + 1 == totalEras.Length)
            return;

        runningTweens++;
        LeanTween.move(totalEras[index] , left.position , tweenSpeed).setOnComplete(()=>
        {
            runningTweens--;
        });

        // index advances between the two tweens so the second one moves the incoming panel to the
        // middle.
        index++;

        runningTweens++;
        LeanTween.move(totalEras[index] , middle.position , tweenSpeed).setOnComplete(()=>
        {
            runningTweens--;
        });
        
        // With 4 eras, Next is disabled once index reaches 3.
        if(index + 1 == totalEras.Length)
            nextBtn.interactable = false;

    }

    public void Previous()
    {
        if(runningTweens != 0)
            return;

        nextBtn.interactable = true;
        prevBtn.interactable = true;

        if(index == 0)
            return;

        runningTweens++;
        LeanTween.move(totalEras[index] , right.position , tweenSpeed).setOnComplete(()=>
        {
            runningTweens--;
        });

        // Steps back before the second tween so the earlier panel slides in from the left to the
        // middle.
        index--;

        runningTweens++;
        LeanTween.move(totalEras[index] , middle.position , tweenSpeed).setOnComplete(()=>
        {
            runningTweens--;
        });

        if(index == 0)
            prevBtn.interactable = false;
    }

    
}
