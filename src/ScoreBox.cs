/*
 * A component that holds one integer score, set on the object.
 */
using UnityEngine;

public class ScoreBox : MonoBehaviour {

    public int myScore;

}
