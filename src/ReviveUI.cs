/*
 * Runs a five-second revive prompt each time the object is enabled: a number counts down from 5
 * and a bar drains from full, and if the bar empties first the player is not revived. Either
 * outcome stops the timers, tells GameController and hides the prompt.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReviveUI : MonoBehaviour
{
    public Image filBar;
    public Text countDownTxt;

    public GameObject isBallGO;


    void OnEnable()
    {
        StartCoroutine(ReviveSfx());
        filBar.fillAmount = 1;
        countDownTxt.text = "5";
        LeanTween.value(5, 0, 5).setOnUpdate((float val) => {
            // Rounding up shows 5 during the first second (4.3 reads as 5), and 0 appears only at
            // the very end.
            countDownTxt.text = Mathf.CeilToInt(val).ToString();
        });

        LeanTween.value(1, 0, 5).setOnUpdate((float val) => {
            filBar.fillAmount = val;
        }).setOnComplete(() => {
            DoNotReviveThePlayer();
        });
    }

    public void IsBall(bool isIt)
    {
        if (isIt)
        {
            isBallGO.SetActive(true);
        }
        else
        {
            isBallGO.SetActive(false);
        }
    }

    /// <summary>
    /// Only waits one second, five times over; nothing is played.
    /// </summary>
    System.Collections.IEnumerator ReviveSfx()
    {

        for (int i = 0; i < 5; i++)
        {
            yield return new WaitForSeconds(1);
        }
    }

    public void ReviveTheplayer()
    {
        StopAllCoroutines();
        // cancelAll stops every LeanTween in the scene, not just this prompt's two.
        LeanTween.cancelAll();

        GameController._instance.ReviveThePlayer();
        gameObject.SetActive(false);
    }

    public void DoNotReviveThePlayer()
    {
        StopAllCoroutines();
        LeanTween.cancelAll();

        GameController._instance.DonotRevivePlayer();
        gameObject.SetActive(false);
    }
}
