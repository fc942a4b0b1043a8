/*
 * Fills a shared info panel with a bat's stroke, range and power, labels its action button SELECT
 * for an unlocked bat or BUY for a locked one, and shows or hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class BatInfoPanelUI : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so callers reach whichever panel awoke last.
    /// </summary>
    public static BatInfoPanelUI _instance;

    public Text strokeTxt , rangeTxt , powerTxt , buySelectTxt;
    public GameObject infoPanel;

    void Awake() {
        _instance = this;
    }

    public void UpdateAndShowBatSpecs(BatInfo bi) {
        strokeTxt.text = bi.stroke.ToString();
        rangeTxt.text = bi.range.ToString();
        powerTxt.text = bi.power.ToString();

        if(bi.IsUnlocked())
            buySelectTxt.text = "SELECT";
        else
            buySelectTxt.text = "BUY";

        infoPanel.SetActive(true);
    }

    public void HidePanel() {
        infoPanel.SetActive(false);
    }

}
