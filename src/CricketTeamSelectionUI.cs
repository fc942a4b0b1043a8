/*
 * Keeps the tile waiting for confirmation and shows the warning; confirming hands selection to
 * that tile through SelectedTheChosenTeam.
 */
using UnityEngine;

public class CricketTeamSelectionUI : MonoBehaviour
{
    public static CricketTeamSelectionTeamInfo choosedTeam;
    public GameObject warningPanel;

    

    public void SelectTheSelectedTeam()
    {
        choosedTeam.SelectedTheChosenTeam();
    }

    public void ShowWarning()
    {
        warningPanel.SetActive(true);
    }

}
