/*
 * Resolves a ball entering a trigger: a Scores zone reports its score to the enemy that owns it,
 * spawns coins for a 4 or 6, shows positive scores, tells GameController of the hit and destroys
 * the ball; a Stair just destroys it.
 */
using UnityEngine;

public class BulletController : MonoBehaviour
{
    //Only once to be used for collisions
    bool used;
    public int damage = 1;

    void OnTriggerEnter2D(Collider2D other)
    {
        // Destroy takes effect at the end of the frame, so this blocks a second trigger from
        // scoring the same ball twice.
        if (used)
            return;

        if (other.tag == "Scores"){

            used = true;
            ScoreBox myScoreBox = other.GetComponent<ScoreBox>();
            myScoreBox.GetComponentInParent<EnemyController>().PlayerScored(myScoreBox.myScore);

            // Integer Random.Range excludes its maximum, so a 4 drops 3 to 5 coins and a 6 drops 6
            // to 10.
            if(myScoreBox.myScore == 4)
                GameManager._instance.GenerateCoins(Random.Range(3,6) , other.transform.position);
            else if(myScoreBox.myScore == 6)
                GameManager._instance.GenerateCoins(Random.Range(6,11) , other.transform.position);


            if(myScoreBox.myScore > 0)
                ScoreUI._instance.ShowScore(myScoreBox.myScore , other.transform.position);
            
            GameController._instance.SuccessfullyHitTheEnemy();
            Destroy(gameObject);


            
        }else if(other.tag == "Stair"){

            used = true;
            Destroy(gameObject);

        }
    }
}
