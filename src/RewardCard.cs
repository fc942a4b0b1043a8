/*
 * One card in a reward choice. It is set up as a gun prize or a coin prize and starts face down;
 * on a click it reports to the parent RewardSystem and flips over to show its prize.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardCard : MonoBehaviour
{
    public Image gunImage;
    public Text gunName;

    public Text coinText;

    public GunInfo myAssignedGun;
    public bool isGun;
    public int myCoinCount;

    public int selectedGunEraIndex;
    public int selectedGunIndex;

    private void OnEnable()
    {
        // Each showing starts face down.
        gunImage.gameObject.SetActive(false);
        gunName.gameObject.SetActive(false);
        coinText.gameObject.SetActive(false);
    }

    /// <summary>
    /// With no assigned gun, the card becomes a 100-coin prize and isGun is left as it was.
    /// </summary>
    public void IsGun()
    {
        if(myAssignedGun != null)
        {
            isGun = true;
            gunImage.sprite = myAssignedGun.gunSprite;
            gunName.text = myAssignedGun.GetNameOfWeapon();
        }
        else
        {
            IsCoin(100);
        }
    }

    public void IsCoin(int coinCount)
    {
        myCoinCount = coinCount;
        // For example, 100 shows as "100" above "Coins", on two lines.
        coinText.text = coinCount.ToString() + "\nCoins";
    }

    public void Clicked()
    {
        GetComponentInParent<RewardSystem>().CardSelected(this);

        // At 90 degrees the card is edge-on, so the face is swapped in unseen before it turns back
        // to 0; each half of the flip takes 0.25 s.
        LeanTween.rotateY(gameObject, 90, 0.25f).setOnComplete(() => {

            if (isGun)
            {
                gunImage.gameObject.SetActive(true);
                gunName.gameObject.SetActive(true);
            }
            else
            {
                coinText.gameObject.SetActive(true);
            }

            LeanTween.rotateY(gameObject, 0, 0.25f);
        });
    }
}
