/*
 * Singleton display of the match target and the balls count. GameController writes both numbers,
 * and the balls value it passes is the number still left.
 */
using UnityEngine;
using UnityEngine.UI;

public class TargetAndBallsUI : MonoBehaviour
{

    public static TargetAndBallsUI _instance;
    public UnityEngine.UI.Text targetTxt;
    public UnityEngine.UI.Text ballsTxt;
    public GameObject targetParent;
    public GameObject ballsParent;

    void Awake()
    {
        _instance = this;
    }

    public void ShowTargetAndScore()
    {
        targetParent.SetActive(true);
        ballsParent.SetActive(true);
    }

    public void UpdateTarget(int target)
    {
        targetTxt.text = target.ToString();
    }
    public void UpdateBalls(int balls)
    {
        ballsTxt.text = balls.ToString();
    }

}
