/*
 * Carousel of per-era weapon pages that uses the same left, middle and right tween scheme as the
 * era carousel, plus a draw that unlocks a random locked weapon of the era on screen. On enable it
 * sets the ad button state and jumps without tweens to the era of the stored selected weapon.
 * After each move and unlock, CheckIfAnyGunLockedInThisEra refreshes the unlock-random buttons,
 * and when the shown era is unlocked and has no locked weapons left, it unlocks the next era. The
 * draw coroutine flashes random candidates behind a blocker, then unlocks and selects the last one
 * flashed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GunSelection : MonoBehaviour
{
    /// <summary>
    /// Each "available" object is the active variant of a button and its partner below is the
    /// inactive one; the code always toggles each pair in opposition.
    /// </summary>
    public GameObject availableUnlockRandom;
    public GameObject availableEarnCoin;
    public GameObject unlockRandomGO;
    public GameObject earnCoinGO;

    public GameObject blockerGO;

    /// <summary>
    /// Gathered once in Awake from every GunSelectionGunInfo in the scene across all eras, then
    /// filtered by assignedEraIndex where needed.
    /// </summary>
    List<GunSelectionGunInfo> allErasGuns = new List<GunSelectionGunInfo>();

    int runningTweens = 0;

    public Transform left;
    public Transform middle;
    public Transform right;

    public Button prevBtn;
    public Button nextBtn;

    public GameObject[] totalEras = new GameObject[4];
    int index;

    /// <summary>
    /// Candidates for the draw: the locked weapons of the era at index when the draw starts.
    /// </summary>
    List<GunSelectionGunInfo> latestEraGuns;
    /// <summary>
    /// Set by CheckIfAnyGunLockedInThisEra; when true, SelectRandomGunFromLatestEra does nothing.
    /// </summary>
    bool allGunsUnlocked = false;
    /// <summary>
    /// Read and cleared only in Next's completion callback, where it triggers moving the era panel
    /// to the new index.
    /// </summary>
    bool lastGunOfEraUnlocked = false;

    public float tweenSpeed = 0.3f;

    private void Awake()
    {
        allErasGuns = FindObjectsOfType<GunSelectionGunInfo>().ToList();
    }

    private void OnEnable()
    {
        if (index == 0)
        {
            prevBtn.interactable = false;
        }
        else if (index + 1 == totalEras.Length)
        {
            nextBtn.interactable = false;
        }

        // Ad availability is read once per enable, not while the panel stays open.
        if (AdManager.Instance.RewardedAvailable)
        {
            earnCoinGO.SetActive(false);
            availableEarnCoin.SetActive(true);
        }
        else
        {
            earnCoinGO.SetActive(true);
            availableEarnCoin.SetActive(false);
        }

        CheckIfAnyGunLockedInThisEra();

        // Fills both navigate fields by reference; only the era index is used to move the
        // carousel.
        GameManager._instance.GetSelectedGunIndex(ref navigateToEraIndex, ref navigateToGunIndex);
        NavigateToGun();
    }

    int navigateToGunIndex;
    int navigateToEraIndex;
    void NavigateToGun()
    {
        nextBtn.interactable = true;
        prevBtn.interactable = true;

        // Same stepping as the era carousel, so the stored era must lie inside totalEras.
        while (navigateToEraIndex != index)
        {
            if (index > navigateToEraIndex)
            {

                PrevWOTween();
            }
            if (index < navigateToEraIndex)
            {
                NextWOTween();
            }
        }

        if (index + 1 == totalEras.Length)
        {
            nextBtn.interactable = false;
        }
        if (index == 0)
        {
            prevBtn.interactable = false;
        }

        CheckIfAnyGunLockedInThisEra();
    }

    public void SelectRandomGunFromLatestEra()
    {
        if (allGunsUnlocked)
        {
            return;
        }

        //deduct coins
        GameManager._instance.CanUseCoins(150);

        // The candidates are fixed before the coroutine starts, so the flashing and the final pick
        // use the same list.
        latestEraGuns = allErasGuns.FindAll(x => (x.assignedEraIndex == index && !x.myGunInfo.IsUnlocked()));

        StartCoroutine(GunGachaMachine());
    }

    public void WatchAdsToEarnCoins()
    {
        AdManager.Instance.ShowRewardedVideoAd(RewardThePLayerWithCoins);
    }

    public void RewardThePLayerWithCoins()
    {
        GameManager._instance.AddCoins(30);
    }

    IEnumerator GunGachaMachine()
    {
        // The blocker covers the UI until the draw finishes.
        blockerGO.SetActive(true);

        // Uses the current selection to hide its info panel, so a selected weapon must exist.
        GunSelectionGunInfo._selectedGunInfo.infoPanel.SetActive(false);

        SoundController._instance.Play_randomizerSound();
        // The integer Range excludes its maximum, so this gives 15 to 29. Because the loop runs
        // while the value is at least 0, that means 16 to 30 flashes of 0.15 s each.
        int randomRounds = UnityEngine.Random.Range(15, 30);

        int rand = 0;

        // With exactly one candidate the flashing is skipped and rand stays 0, so that weapon is
        // picked directly.
        if (latestEraGuns.Count > 1)
        {
            while (randomRounds >= 0)
            {
                rand = UnityEngine.Random.Range(0, latestEraGuns.Count);

                latestEraGuns[rand].HighlightGun();

                yield return new WaitForSeconds(0.15f);

                latestEraGuns[rand].UnHighlightGun();

                randomRounds--;
            }
        }
        

        // Waits one frame before the sound stops and the result is applied.
        yield return null;

        SoundController._instance.Stop_randomizerSound();

        // The winner is the last weapon flashed, because rand keeps its final value after the
        // loop.
        latestEraGuns[rand].UnlockAndSelectGun();
        UIManager._instance.ShowRateUsPanel();

        blockerGO.SetActive(false);

        // Checking again means that if this was the era's last locked weapon, the next era unlocks
        // now.
        CheckIfAnyGunLockedInThisEra();
    }

    public void Next()
    {
        if (runningTweens != 0)
        {
            return;
        }

        nextBtn.interactable = true;
        prevBtn.interactable = true;

        if (index + 1 == totalEras.Length)
        {
            return;
        }

        runningTweens++;
        LeanTween.move(totalEras[index], left.position, tweenSpeed).setOnComplete(() => {
            runningTweens--;
        });

        index++;

        runningTweens++;
        LeanTween.move(totalEras[index], middle.position, tweenSpeed).setOnComplete(() => {
            runningTweens--;
            // Checked only once the incoming page has reached the middle.
            if (lastGunOfEraUnlocked)
            {
                lastGunOfEraUnlocked = false;
                GameManager._instance.NavigateEraPanelToIndex(index);
            }

        });

        if (index + 1 == totalEras.Length)
        {
            nextBtn.interactable = false;
        }

        // Runs at once rather than after the tweens, so the buttons already show the new era's
        // state while the pages are moving.
        CheckIfAnyGunLockedInThisEra();
    }

    void NextWOTween()
    {
        if (index + 1 == totalEras.Length)
        {
            return;
        }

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


    private void CheckIfAnyGunLockedInThisEra()
    {
        // Starts from the inactive state, so a locked era or too few coins leaves the
        // random-unlock button inactive.
        unlockRandomGO.SetActive(true);
        availableUnlockRandom.SetActive(false);

        //we've to check if era is unlocked only then anything related to this gun will run
        if (!GameManager._instance.IsEraUnlocked(index))
        {
            return;
        }

        if (allErasGuns.Any(x => !x.myGunInfo.IsUnlocked() && x.assignedEraIndex == index))
        {
            allGunsUnlocked = false;

            CheckIfCoinsAvailableToUnloackRandomGun();
        }
        else
        {
            allGunsUnlocked = true;
            // Runs each time a fully unlocked era is checked, so repeated checks repeat the unlock
            // call.
            GameManager._instance.UnlockEra(index + 1);
        }
    }
    void CheckIfCoinsAvailableToUnloackRandomGun()
    {
        // 150 matches the cost passed in SelectRandomGunFromLatestEra.
        if (GameManager._instance.HasCoins(150))
        {
            unlockRandomGO.SetActive(false);
            availableUnlockRandom.SetActive(true);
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

        // As in Next, the check runs before the tweens finish.
        CheckIfAnyGunLockedInThisEra();
    }

    public void HideGunSelection()
    {
        // Clearing the Animator's "Show" bool starts the hide animation.
        GetComponent<Animator>().SetBool("Show", false);
    }

    public void DisableThisGO()
    {
        gameObject.SetActive(false);
    }
}
