/*
 * One weapon card. Awake unlocks weapon 0 of era 0 and weapon 0 of any era that is already
 * unlocked, then sets the name colour and select button from the unlocked state and takes the
 * shared _selectedGunInfo if it matches the stored selection. SelectGun passes the selection from
 * the previous card to this one, saves the era and gun indices to PlayerPrefs and equips the
 * weapon through the game controller. UnlockAndSelectGun unlocks the weapon first and then selects
 * it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GunSelectionGunInfo : MonoBehaviour
{
    /// <summary>
    /// Shared by all cards. SelectGun and the draw expect it to be set, and it is set here only by
    /// PopulateGunInfo on the card that matches the stored selection, or by SelectGun.
    /// </summary>
    public static GunSelectionGunInfo _selectedGunInfo;
    public GunInfo myGunInfo;

    public int assignedEraIndex, assignedGunIndex;

    public GameObject selectedGO;
    public GameObject unlockedOutlineGO;
    public GameObject infoPanel;
    public GameObject disabledPic;

    public Image gunImage;
    public Text gunName;

    public Button selectBtn;

    private void Awake()
    {
        // Only the first weapon of an era is unlocked automatically; the others need the draw.
        if (assignedEraIndex == 0)
        {
            if (assignedGunIndex == 0)
            {
                myGunInfo.UnlockGun();
            }
        }
        else if (GameManager._instance.GetEraInfo(assignedEraIndex).IsUnlocked())
        {
            if (assignedGunIndex == 0)
            {
                myGunInfo.UnlockGun();
            }
        }

        PopulateGunInfo();
    }

    private void OnEnable()
    {
        
    }

    private void OnDisable()
    {
        infoPanel.SetActive(false);
        // Zero scale hides the card whenever it is disabled.
        transform.localScale = Vector3.zero;
    }
    public void UnlockAndSelectGun()
    {
        myGunInfo.UnlockGun();

        disabledPic.SetActive(false);
        selectBtn.interactable = true;

        SelectGun();
    }
    /// <summary>
    /// Unlike UnlockAndSelectGun, this only enables the UI; it changes neither the unlock state nor
    /// the selection.
    /// </summary>
    public void UnlockFirstGunOfEra()
    {
        disabledPic.SetActive(false);
        selectBtn.interactable = true;
    }
    void PopulateGunInfo()
    {
        if (myGunInfo.IsUnlocked())
        {
            gunName.text = myGunInfo.GetNameOfWeapon();
            gunName.color = Color.white;

            disabledPic.SetActive(false);
            selectBtn.interactable = true;
        }
        else
        {
            gunName.color = Color.grey;
            gunName.text = myGunInfo.GetNameOfWeapon();
        }

        int gunIndex = 0, eraIndex = 0;
        GameManager._instance.GetSelectedGunIndex(ref eraIndex, ref gunIndex);

        // Both indices must match, because gun indices repeat from era to era.
        if (gunIndex == assignedGunIndex && eraIndex == assignedEraIndex)
        {
            selectedGO.SetActive(true);
            _selectedGunInfo = this;
        }
    }

    public void ShowInfo()
    {
        GunInfoPanel._instance.ShowGunInfo(myGunInfo, gunImage.sprite, assignedEraIndex);
    }

    public void UnSelectGun()
    {
        infoPanel.SetActive(false);
        selectedGO.SetActive(false);
    }

    public void HighlightGun()
    {
        selectedGO.SetActive(true);
    }

    public void UnHighlightGun()
    {
        selectedGO.SetActive(false);
    }
    public void SelectGun()
    {
        // Clears the previous card's highlight and info panel before this card takes over.
        _selectedGunInfo.UnSelectGun();
        _selectedGunInfo = this;
        gunName.color = Color.white;

        infoPanel.SetActive(true);
        selectedGO.SetActive(true);

        // These two keys persist the selection between sessions.
        PlayerPrefs.SetInt("SelectedGunEra", assignedEraIndex);
        PlayerPrefs.SetInt("SelectedGun", assignedGunIndex);
        GameController._instance.ChangePlayerGun(myGunInfo);
    }
}
