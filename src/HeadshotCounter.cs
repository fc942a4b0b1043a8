/*
 * Shows a "HEADSHOT xN" popup by filling in the text, enabling the container and playing this
 * object's Animator; HideHeadShot undoes all three.
 */
using UnityEngine;
using UnityEngine.UI;

public class HeadshotCounter : MonoBehaviour
{
    public static HeadshotCounter _instance;

    public Text headshotTxt;

    public GameObject container;


    public void ShowHeadshot(int count)
    {
        headshotTxt.text = "HEADSHOT x" + count;
        container.SetActive(true);
        GetComponent<Animator>().Play(0);
    }

    public void HideHeadShot()
    {
        // The first child goes back to half scale before the container is disabled, so the next
        // showing starts from that size.
        container.transform.GetChild(0).localScale = Vector3.one * 0.5f;
        container.SetActive(false);
        GetComponent<Animator>().StopPlayback();
    }

    private void Awake()
    {
        _instance = this;
    }

}
