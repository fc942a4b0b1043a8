/*
 * Acts on the tile held in the static _chosenBat: shows its specs, or selects an unlocked bat; a
 * locked bat is unlocked and selected only when GameManager.CanUseCoins accepts its price, and
 * otherwise nothing changes and the panel stays open.
 */
using UnityEngine;

public class BatSelectionUIPanel : MonoBehaviour
{
    public static BatSelectionUIInfo _chosenBat;
    public void ShowInfoOfBat() {
        BatInfoPanelUI._instance.UpdateAndShowBatSpecs(_chosenBat.myBatInfo);
    }

    public void SelectOrBuyCosenBat() {
        if(_chosenBat.myBatInfo.IsUnlocked()){
            _chosenBat.SelectTheChosenBat();
            BatInfoPanelUI._instance.HidePanel();

        }else{

            if(GameManager._instance.CanUseCoins(_chosenBat.myBatInfo.batPrice)){
                _chosenBat.myBatInfo.UnlockTheBat();
                _chosenBat.SelectTheChosenBat();
                BatInfoPanelUI._instance.HidePanel();
            }
        }
    }
}
