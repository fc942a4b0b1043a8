/*
 * Shows one tournament card: its name, price, lock panel and knockout bracket. Awake fetches the
 * tournament by myTourIndex, and OnEnable redraws it through TournamentUIInfo. BuyTheTournament
 * spends coins to clear the price and, when the previous tournament is finished, selects and
 * unlocks this one before saving.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class SingleTournamentInfoUI : MonoBehaviour
{
    public TournamentUIInfo myTourUIInfo;
    public SingleTournament myTournament;
    public UnityEngine.UI.Text tournamentName;
    public int myTourIndex;
    public GameObject lockPanel;
    public Text tournamentPriceTxt;

    void Awake()
    {
        myTournament = GameManager._instance.GetTourByIndex(myTourIndex);
    }

    void OnEnable()
    {
        myTourUIInfo.FillTourInfo(myTournament);
        tournamentName.text = myTournament.tournamentName;
        tournamentPriceTxt.text = myTournament.tournamentPrice.ToString();
        // A price of zero or less is treated as paid, so the lock is hidden.
        if (myTournament.tournamentPrice <= 0)
        {
            lockPanel.SetActive(false);
        }
    }

    public void BuyTheTournament()
    {
        if (GameManager._instance.CanUseCoins(myTournament.tournamentPrice))
        {
            // Once this zero price is saved, it is what hides the lock on later OnEnable calls.
            myTournament.tournamentPrice = 0;
            // If it is bought before the previous tournament is over, this call leaves it
            // unselected and does not unlock it.
            if (GameManager._instance.GetTourByIndex(myTourIndex-1).isTourOver)
            {
                GameManager._instance.SelectTournament(myTourIndex);
                GameManager._instance.GetTourByIndex(myTourIndex).UnlockTheTournament();
            }

           
            GameManager._instance.SaveTournamentsDetails();
            lockPanel.SetActive(false);
        }

        
    }


}

[Serializable]
public class TournamentUIInfo
{
    public Image winnerImg;

    public Image[] quaterFinalImg = new Image[8];
    public Image[] semiFinalImg = new Image[4];
    public Image[] finalImg = new Image[2];

    /// <summary>
    /// Hides every slot first, then reveals the bracket stage by stage. A locked tournament shows
    /// nothing, each later stage appears only after the one before reports poolMatchesEnded, and
    /// the winner comes last.
    /// </summary>
    public void FillTourInfo(SingleTournament givenTour)
    {
        for (int i = 0; i <quaterFinalImg.Length; i++)
        {
            quaterFinalImg[i].gameObject.SetActive(false);
        }

        for (int i = 0; i <semiFinalImg.Length; i++)
        {
            semiFinalImg[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < finalImg.Length; i++)
        {
            finalImg[i].gameObject.SetActive(false);
        }

        winnerImg.gameObject.SetActive(false);

        if (!givenTour.isUnLocked)
            return;

        

        // Match i fills slots 2i and 2i+1, so match 3 fills slots 6 and 7, and four quarterfinal
        // matches fill all 8.
        for (int i = 0;i< givenTour.quaterfinal.totalMatchesInPool.Length;i++)
        {
            quaterFinalImg[i * 2].sprite = givenTour.quaterfinal.totalMatchesInPool[i].teamA.GetSpriteFromAllTeams();
            quaterFinalImg[i * 2].gameObject.SetActive(true);

            quaterFinalImg[i * 2+1].sprite = givenTour.quaterfinal.totalMatchesInPool[i].teamB.GetSpriteFromAllTeams();
            quaterFinalImg[i * 2 + 1].gameObject.SetActive(true);
        }

        if (!givenTour.quaterfinal.poolMatchesEnded)
            return;

        for (int i = 0; i < givenTour.semiFinal.totalMatchesInPool.Length; i++)
        {
            semiFinalImg[i * 2].sprite = givenTour.semiFinal.totalMatchesInPool[i].teamA.GetSpriteFromAllTeams();
            semiFinalImg[i * 2].gameObject.SetActive(true);

            semiFinalImg[i * 2 + 1].sprite = givenTour.semiFinal.totalMatchesInPool[i].teamB.GetSpriteFromAllTeams();
            semiFinalImg[i * 2 + 1].gameObject.SetActive(true);
        }



        if (!givenTour.semiFinal.poolMatchesEnded)
            return;

        // The two final slots hold a single match.
        for (int i = 0; i < givenTour.final.totalMatchesInPool.Length; i++)
        {
            finalImg[i * 2].sprite = givenTour.final.totalMatchesInPool[i].teamA.GetSpriteFromAllTeams();
            finalImg[i * 2].gameObject.SetActive(true);

            finalImg[i * 2 + 1].sprite = givenTour.final.totalMatchesInPool[i].teamB.GetSpriteFromAllTeams();
            finalImg[i * 2 + 1].gameObject.SetActive(true);
        }

        if (!givenTour.final.poolMatchesEnded)
            return;

        winnerImg.sprite = givenTour.winnerTeam.GetSpriteFromAllTeams();
        winnerImg.gameObject.SetActive(true);


    }
    



}
