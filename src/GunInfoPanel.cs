/*
 * Singleton popup that shows a weapon's picture, name and damage, with its background and close
 * button skinned by the sprites for that weapon's era.
 */
using UnityEngine;
using UnityEngine.UI;

public class GunInfoPanel : MonoBehaviour
{
    public static GunInfoPanel _instance;
    private void Awake()
    {
        // Set in Awake, so callers must run after this object has woken.
        _instance = this;
    }

    public GameObject infoPanel;
    public Image gunImage;
    public Image notPanelImg;
    public Image crossBtnImg;
    public Text gunName;
    public Text gunDiscription;

    public Sprite[] notPanels = new Sprite[4];
    public Sprite[] notCloseBtns = new Sprite[4];
    public void ShowGunInfo(GunInfo gunInfo, Sprite gunImg, int eraIndex)
    {
        // eraIndex indexes both sprite arrays directly and must be below their length, 4 by
        // default.
        notPanelImg.sprite = notPanels[eraIndex];
        crossBtnImg.sprite = notCloseBtns[eraIndex];

        gunImage.sprite = gunImg;
        gunName.text = gunInfo.GetNameOfWeapon();
        gunDiscription.text = "Damage : " + gunInfo.damage;

        infoPanel.SetActive(true);
    }
}
