/*
 * Pops a "-value" label at a world point converted to screen coordinates, floats it 15 pixels up
 * over 0.5 s and then destroys it; myText keeps only the latest label.
 */
using UnityEngine;
using UnityEngine.UI;

public class PowerUpText : MonoBehaviour
{
    public GameObject textPrefab;

    Text myText;

    public void ShowPower(int value, Vector3 pos)
    {

        Vector3 tempPos = Camera.main.WorldToScreenPoint(pos);

        GameObject tempGO = Instantiate(textPrefab, tempPos, Quaternion.identity, transform);

        myText = tempGO.GetComponent<Text>();
        myText.text = "-" + value.ToString();

        tempPos.y = tempPos.y + 15;

        LeanTween.move(tempGO, tempPos, 0.5f).setOnComplete(() => {

            Destroy(tempGO);
        });
    }
}
