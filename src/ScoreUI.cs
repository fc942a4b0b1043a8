/*
 * Floats score popups to finalPos and refreshes the total as each one arrives. The first ShowScore
 * starts at initialPos and reads GameManager's score; the second starts at a world point, grows
 * and shrinks on the way, and reads GameController's current score.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreUI : MonoBehaviour
{

    public static ScoreUI _instance;

    public GameObject scorePrefab;

    public Transform initialPos;
    public Transform finalPos;

    public Text scoreText;


    public void ShowScore(int score)
    {
        GameObject temp = Instantiate(scorePrefab, initialPos.position, Quaternion.identity, transform);
        temp.GetComponent<Text>().text = score.ToString();

        LeanTween.move(temp, finalPos.position, 1.0f).setOnComplete(() =>
        {
            // The total is read on arrival rather than taken from score, so the popup's number and
            // the total can differ.
            scoreText.text = GameManager._instance.GetScore().ToString();
            Destroy(temp);
        });
    }


    public void ShowScore(int score, Vector3 pos)
    {
        pos = Camera.main.WorldToScreenPoint(pos);
        GameObject temp = Instantiate(scorePrefab, pos, Quaternion.identity, transform);
        temp.GetComponent<Text>().text = score.ToString();

        // Starting from zero scale, the label grows to 2 over 0.5 s and shrinks back to 0 over the
        // next 0.5 s, matching the 1 s move so that it vanishes on arrival.
        temp.transform.localScale = Vector3.zero;

        LeanTween.move(temp, finalPos.position, 1.0f).setOnComplete(() =>
        {
            scoreText.text = GameController._instance.GetCurrentScore().ToString();
            Destroy(temp);
        });

        LeanTween.scale(temp, Vector3.one * 2.0f, 0.5f).setOnComplete(() => {
            LeanTween.scale(temp, Vector3.zero, 0.5f);
        });

    }

    private void Awake()
    {
        _instance = this;
    }

    void Start()
    {
        scoreText.text = GameManager._instance.GetScore().ToString();
    }
}
