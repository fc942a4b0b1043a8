using System.Collections.Generic;
using UnityEngine;

public class RewardSystem : MonoBehaviour {

    public GameObject blockerForClaim;
    public GameObject rewardBtnGO;

    RewardCard mySelectedCard;

    public RewardCard[] myCards = new RewardCard[4];

    public void OnEnable()
    {
        mySelectedCard = null;

        blockerForClaim.SetActive(false);
        rewardBtnGO.SetActive(false);

        // Exactly one card is chosen as the gun reward, and the other three each take a different
        // coin amount.
        int result = Random.Range(0, myCards.Length);

        List<int> coins = new List<int>();
        coins.Add(25);
        coins.Add(50);
        coins.Add(75);


        for(int i = 0; i < myCards.Length; i++)
        {
            // The flag is cleared first so a card keeps no state from an earlier showing.
            myCards[i].isGun = false;
            if (result == i)
            {
                myCards[i].IsGun();
            }
            else
            {
                int temp = Random.Range(0, coins.Count);
                myCards[i].IsCoin(coins[temp]);
                // Removing each amount once used stops duplicates; this needs exactly three
                // non-gun cards, so a different myCards length would run past the coin list.
                coins.RemoveAt(temp);
            }
        }
    }

    public void CardSelected(RewardCard selectedCard)
    {
        blockerForClaim.SetActive(true);
        mySelectedCard = selectedCard;
        rewardBtnGO.SetActive(true);
    }

    public void ClaimingReward()
    {
        // mySelectedCard is null until a card is clicked, so claiming before that throws.
        if (mySelectedCard.isGun)
        {
            mySelectedCard.myAssignedGun.UnlockGun();
        }
        else
        {
            GameManager._instance.AddCoins(mySelectedCard.myCoinCount);
        }

        // The level is recorded so the same level does not pay out the reward twice.
        PlayerPrefs.SetInt("BossDefeatRewardedAtLevel", GameManager._instance.myLevelManager.GetCurrentLevel());
        gameObject.SetActive(false);
    }
}
