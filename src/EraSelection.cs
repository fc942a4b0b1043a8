/*
 * Runs a carousel of era panels: the current panel sits at the middle anchor, and the panels it
 * has passed are parked at the left or right anchor. Next and Previous tween the outgoing panel
 * aside and the incoming one to the middle with LeanTween, and a counter blocks new clicks until
 * both moves finish. On enable, NavigateToEra snaps the carousel without tweens to the era in the
 * static navigateToIndex, or to the game manager's selected era when that is -1, then clears the
 * request. Both buttons are enabled before each move, and the one at an end is disabled again.
 */
using UnityEngine;
using UnityEngine.UI;

public class EraSelection : MonoBehaviour
{
    /// <summary>
    /// Static so other code can request a target era before the panel is enabled; -1 means no
    /// pending request.
    /// </summary>
    public static int navigateToIndex = -1;
    /// <summary>
    /// Counts LeanTween moves in flight: each move adds one and its completion callback removes
    /// one.
    /// </summary>
    int runningTweens = 0;

    public Transform left;
    public Transform middle;
    public Transform right;

    public Button prevBtn;
    public Button nextBtn;

    /// <summary>
    /// Panels in carousel order; index is the slot of the panel currently at the middle anchor.
    /// </summary>
    public GameObject[] totalEras = new GameObject[4];
    int index;

    public float tweenSpeed = 0.3f;

    private void OnEnable()
    {
        // NavigateToEra, called just below, re-enables both buttons and computes these states
        // again after moving.
        if (index == 0)
        {
            prevBtn.interactable = false;
        }
        else if(index + 1 == totalEras.Length)
        {
            nextBtn.interactable = false;
        }


        if (navigateToIndex != -1)
        {
            NavigateToEra();
        }
        else
        {
            navigateToIndex = GameManager._instance.GetSelectedEraIndex();
            NavigateToEra();
        }
    }


    void NavigateToEra()
    {
        nextBtn.interactable = true;
        prevBtn.interactable = true;

        // Each pass moves index one step toward the target, so moving from 0 to 2 runs NextWOTween
        // twice. navigateToIndex must lie inside totalEras, because the step methods stop at the
        // ends.
        while (navigateToIndex != index)
        {
            if (index > navigateToIndex)
            {
                PrevWOTween();
            }
            if (index < navigateToIndex)
            {
                NextWOTween();
            }
        }

        // Clearing the request makes the next enable fall back to the game manager's selected era.
        navigateToIndex = -1;

        if (index == 0)
        {
            prevBtn.interactable = false;
        }

        if (index + 1 == totalEras.Length)
        {
            nextBtn.interactable = false;
        }
    }

    /// <summary>
    /// Snaps positions without animation and is only called from NavigateToEra, so the tween
    /// counter is left alone.
    /// </summary>
    void NextWOTween()
    {
        if (index + 1 == totalEras.Length)
        {
            return;
        }

        // The outgoing panel is parked left before index advances, so the panel after it becomes
        // the middle one.
        totalEras[index].transform.position = left.position;

        index++;
        totalEras[index].transform.position = middle.position;
    }

    void PrevWOTween()
    {
        if (index == 0)
        {
            return;
        }

        totalEras[index].transform.position = right.position;

        index--;
        totalEras[index].transform.position = middle.position;
    }

    public void Next()
    {
        // Ignores clicks while either tween of the previous move is still running.
        if(runningTweens != 0)
        {
            return;
        }

        nextBtn.interactable = true;
        prevBtn.interactable = true;

        // On the last panel it returns without moving, leaving both buttons enabled.
        if (index + 1 == totalEras.Length)
        {
            return;
        }

        runningTweens++;
        // Both tweens start in the same frame, so the two panels slide together.
        LeanTween.move(totalEras[index], left.position, tweenSpeed).setOnComplete(() => {
            runningTweens--;
        });

        index++;

        runningTweens++;
        LeanTween.move(totalEras[index], middle.position, tweenSpeed).setOnComplete(() => {
            runningTweens--;
        });

        // For example, with four panels, moving from index 2 to 3 disables the next button.
        if (index + 1 == totalEras.Length)
        {
            nextBtn.interactable = false;
        }
    }

    public void Previous()
    {
        if (runningTweens != 0)
        {
            return;
        }

        nextBtn.interactable = true;
        prevBtn.interactable = true;

        if (index == 0)
        {
            return;
        }

        runningTweens++;
        LeanTween.move(totalEras[index], right.position, tweenSpeed).setOnComplete(() => {
            runningTweens--;
        });

        index--;

        runningTweens++;
        LeanTween.move(totalEras[index], middle.position, tweenSpeed).setOnComplete(() => {
            runningTweens--;
        });

        if (index == 0)
        {
            prevBtn.interactable = false;
        }
    }

    /// <summary>
    /// Clearing the Animator's "Show" bool starts the hide animation.
    /// </summary>
    public void DisapearPanel()
    {
        GetComponent<Animator>().SetBool("Show", false);
    }

    /// <summary>
    /// Called by an animation event at the end of the hide animation; it deactivates the panel.
    /// </summary>
    public void AnimationEnded()
    {
        gameObject.SetActive(false);
    }
}
