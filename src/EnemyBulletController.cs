/*
 * Enemy bullet that, on its first trigger contact with a Player-tagged collider, damages the
 * PlayerController found there or on a parent, plays a body-shot sound and destroys itself.
 */
using UnityEngine;

public class EnemyBulletController : MonoBehaviour
{

    bool used;
    public int damage = 1;

    void OnTriggerEnter2D(Collider2D other)
    {
        if(used)
            return;

        if (other.gameObject.tag == "Player")
        {
            used = true;
            PlayerController playerObj = other.gameObject.GetComponentInParent<PlayerController>();

            if(playerObj!=null)
            {
                playerObj.TakeDamage(damage);
                SoundController._instance.Play_bodyShot();
            }
            
            Destroy(this.gameObject);
        }
    }
}
