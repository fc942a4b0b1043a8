/*
 * Drives one era card. In Awake it fetches its era data from the game manager, always unlocks era
 * 0, and records itself in the shared _selectedEra when its index matches the stored selection. On
 * enable it pulses its picture and, if the era is unlocked, labels the button SELECT or SELECTED.
 * SelectThisEra moves the shared selection to this card and stores it through the game manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class EraSelectionEraInfo : MonoBehaviour
{
    /// <summary>
    /// Shared by all cards so that selecting one clears the marks of the previous card;
    /// SelectThisEra expects it to be set already.
    /// </summary>
    public static EraSelectionEraInfo _selectedEra;

    public EraInfo myEraInfo;

    public GameObject selectedGO;
    public GameObject lockedTextGO;
    public GameObject myPic;

    public Button selectBtn;
    public Text selectbuttonText;

    public int assignedEraIndex;

    private void Awake()
    {
        myEraInfo = GameManager._instance.GetEraInfo(assignedEraIndex);

        if(assignedEraIndex == 0)
        {
            myEraInfo.UnlockEra();
        }

        if (GameManager._instance.GetSelectedEraIndex() == assignedEraIndex)
        {
            _selectedEra = this;
        }
    }

    private void OnEnable()
    {
        // Scales to 1.1 over 0.25 s, then back to 1 over 0.15 s.
        LeanTween.scale(myPic, Vector3.one * 1.1f, 0.25f).setOnComplete(() => { LeanTween.scale(myPic, Vector3.one, 0.15f); });
        // A locked era leaves the locked text and button state as they are set in the scene.
        if (myEraInfo.IsUnlocked())
        {
            lockedTextGO.SetActive(false);
            selectBtn.interactable = true;

            if (_selectedEra != this)
            {
                selectedGO.SetActive(false);
                selectbuttonText.text = "SELECT";
            }
            else
            {
                selectbuttonText.text = "SELECTED";
                selectedGO.SetActive(true);
            }

        }
    }

    public void SelectThisEra()
    {
        _selectedEra.UnSelectEra();

        _selectedEra = this;
        selectbuttonText.text = "SELECTED";
        GameManager._instance.SelectEra(assignedEraIndex);

        selectedGO.SetActive(true);
    }

    public void UnSelectEra()
    {
        selectbuttonText.text = "SELECT";
        selectedGO.SetActive(false);
    }

}
