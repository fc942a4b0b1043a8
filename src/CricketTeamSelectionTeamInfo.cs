/*
 * Drives one team tile: on Awake it loads its team by index and marks itself if that team is the
 * saved choice, keeping the static _selected on the marked tile. The first click ever selects the
 * team at once, sets a PlayerPrefs flag, tells UIManager and closes the selection screen. Later
 * clicks on another tile store it as the chosen team and open a warning, whose confirmation calls
 * SelectedTheChosenTeam.
 */
using UnityEngine;

public class CricketTeamSelectionTeamInfo : MonoBehaviour
{
    public static CricketTeamSelectionTeamInfo _selected;

    public TeamInfo myTeamInfo;

    public GameObject selectedImage;

    public int myTeamIndex;

    void Awake()
    {
        myTeamInfo = GameManager._instance.GetTeamByIndex(myTeamIndex);

        CheckIfSelected();
    }

    void CheckIfSelected()
    {
        if(myTeamIndex == GameManager._instance.GetSelectedTeamIndex()){
            selectedImage.SetActive(true);

            _selected = this;
        }else
            selectedImage.SetActive(false);
    }

    void OnEnable() {
        // Delay grows with index so tiles pop in one after another; OnDisable zeroes the scale so
        // the pop replays on every enable.
        LeanTween.scale(gameObject,Vector3.one * 1.2f,0.1f)
        .setDelay(myTeamIndex*0.1f)
        .setOnComplete(()=>
        {
            LeanTween.scale(gameObject,Vector3.one,0.15f);
        });
    }
    void OnDisable() {
        transform.localScale = Vector3.zero;
    }
    
    public void DeSelect()
    {
        selectedImage.SetActive(false);
    }

    public void SelectIt()
    {
        _selected = this;
        selectedImage.SetActive(true);
        GameManager._instance.SelectTeam(myTeamIndex);

        // Every selection resets tournament data, the first-time selection included.
        GameManager._instance.ResetTounamentsData();
    }

    public void SelectedTheChosenTeam()
    {
        _selected.DeSelect();
        SelectIt();
    }

    public void OnClick()
    {
        // Flag 0 means no team was ever picked, so that first pick skips the warning.
        if(PlayerPrefs.GetInt("FistTimeTeamSelected",0) == 1){

            // Clicking the already marked team does nothing, so no warning or reset follows.
            if(_selected == this)
                return;

            CricketTeamSelectionUI.choosedTeam = this;
            GetComponentInParent<CricketTeamSelectionUI>().ShowWarning();
        }
        else{
            PlayerPrefs.SetInt("FistTimeTeamSelected",1);
            UIManager._instance.SuccessfullySelectedTeamForFirstTime();

            _selected.DeSelect();
            SelectIt();

            GetComponentInParent<CricketTeamSelectionUI>().gameObject.SetActive(false);
        }
    }
}
