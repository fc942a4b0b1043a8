/*
 * Drives one tile of the bat picker: it loads its bat from GameManager by index, marks itself if
 * that index is the saved choice, hides the lock once the bat is unlocked and pops in with a
 * staggered scale tween. The static _selected tracks the marked tile, so switching first deselects
 * that tile; tapping a tile records it as chosen and asks the parent panel to show its specs.
 */
using UnityEngine;

public class BatSelectionUIInfo : MonoBehaviour
{
    public static BatSelectionUIInfo _selected;
    public BatInfo myBatInfo;
    public GameObject selectedImage , lockedImage;
    public int myBatIndex;

    void Awake()
    {
        myBatInfo = GameManager._instance.GetBatByIndex(myBatIndex);
        // Bat 0 is unlocked by every tile's Awake, so the first bat is usable without buying.
        GameManager._instance.GetBatByIndex(0).UnlockTheBat();

        if(GameManager._instance.GetSelectedBatIndex() == myBatIndex)
            SelectIt();
        else
            selectedImage.SetActive(false);

    }

    void OnEnable() {
        if(myBatInfo.IsUnlocked())
            lockedImage.SetActive(false);

        // Delay grows with index, so tile 3 waits 0.3 s and tiles pop one after another; OnDisable
        // resets scale to zero so the pop replays on every enable.
        LeanTween.scale(gameObject,Vector3.one * 1.2f,0.1f)
        .setDelay(myBatIndex*0.1f)
        .setOnComplete(()=>
        {
            LeanTween.scale(gameObject,Vector3.one,0.15f);
        });
    }
    void OnDisable() {
        transform.localScale = Vector3.zero;
    }

    public void SelectIt()
    {
        _selected = this;

        selectedImage.SetActive(true);
        GameManager._instance.SelectBatIndex(myBatIndex);
    }

    public void DeSelect()
    {
        selectedImage.SetActive(false);
    }

    public void SelectTheChosenBat()
    {
        lockedImage.SetActive(false);
        _selected.DeSelect();
        SelectIt();
    }

    public void OnSelect()
    {
        BatSelectionUIPanel._chosenBat = this;
        GetComponentInParent<BatSelectionUIPanel>().ShowInfoOfBat();
    }

}
