/*
 * Animates the boss health bar's fill and toggles the Animator's Show flag to bring the boss UI in
 * or out.
 */
using UnityEngine;

public class BossHealth : MonoBehaviour
{
    public static BossHealth _instance;

    public UnityEngine.UI.Image bossHealthImg;

    void Awake()
    {
        _instance = this;
    }

    /// <summary>
    /// Tweens from the current fill to newHealth over 0.3 s; Unity clamps fillAmount to 0 to 1, so
    /// newHealth acts as a fraction of full.
    /// </summary>
    public void UpdateHealth(float newHealth)
    {
        LeanTween.value(bossHealthImg.fillAmount, newHealth, 0.3f)
        .setOnUpdate((float val) =>
        {
            bossHealthImg.fillAmount = val;
        });
    }

    /// <summary>
    /// Empties the bar first so the 0.75 s refill, starting after 0.3 s, always runs from zero to
    /// full.
    /// </summary>
    public void ShowBossUI()
    {
        bossHealthImg.fillAmount = 0;
        LeanTween.value(0, 1, 0.75f)
        .setDelay(0.3f)
        .setOnUpdate((float val) =>
        {
            bossHealthImg.fillAmount = val;
        });

        GetComponent<Animator>().SetBool("Show",true);
    }

    public void HideBossUI()
    {
        GetComponent<Animator>().SetBool("Show",false);
    }
}
