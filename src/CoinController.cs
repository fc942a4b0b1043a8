/*
 * Launches a spawned coin upward with a random sideways push, then after one second drops its
 * physics and flies it to the player, adding one coin when it arrives.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CoinController : MonoBehaviour
{
    float speed = 125f;

    IEnumerator Start()
    {
        // Integer Random.Range(-1,1) yields only -1 or 0, so coins go left or straight up.
        GetComponent<Rigidbody2D>().AddForce(new Vector2(Random.Range(-1,1) * speed , speed));

        yield return new WaitForSeconds(1.0f);

        LeanTween.move(gameObject,GameController._instance.player.transform.position , 0.25f)
        .setOnStart(()=>{
            Destroy(GetComponent<Rigidbody2D>());
        })
        .setOnComplete(()=>
        {
            GameManager._instance.AddACoin();
            Destroy(gameObject);
        });
    }

}
