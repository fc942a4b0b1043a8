/*
 * Aims and fires an enemy's gun, and through EnemyDead throws the gun loose as a physics object.
 * LookAtPosition is called from EnemyController's Shooting state and turns the gun toward a point.
 * Its tween callback calls Shoot, which spawns a bullet, gives it a sprite and a trigger collider,
 * and pushes it along the line from bulletInitialPos to bulletDirection.
 */
using UnityEngine;

public class EnemyGun : MonoBehaviour {

    #region CACHE_VARIABLES
    public GunInfo myGunInfo;
    public SpriteRenderer mySpriteRenderer;
    public Collider2D myGunCollider;
    public Rigidbody2D myGunRigidBody;
    public PhysicsMaterial2D gunMaterial;
    #endregion
    #region LOOK_AT_POSITION
    public Transform lookAtTransform;
    public Transform prevLookAtPos;
    public Transform bulletInitialPos;
    public Transform bulletDirection;
    public Vector3 newLookAtPos;
    public GameObject gunGO;
    #endregion
    public GameObject bulletPrefab;

    public WeaponType myType;
    /// <summary>
    /// Scale for the death throw: sideways by up to 250 to the left, and 250 upward.
    /// </summary>
    float force = 125;

    public void EnemyDead()
    {
        myGunRigidBody.gameObject.transform.SetParent(null);
        myGunCollider.enabled = true;
        myGunCollider.sharedMaterial = gunMaterial;
        myGunRigidBody.simulated = true;
        // Integer Range gives a torque from -3 to 2. Physics is switched off again two seconds
        // later.
        myGunRigidBody.AddTorque(UnityEngine.Random.Range(-3,3));
        myGunRigidBody.AddForce(new Vector2( UnityEngine.Random.Range(0f, -2f)* force, 2*force));
        Invoke("DisablePhysics", 2);
    }

    void Start()
    {
        mySpriteRenderer.sprite = myGunInfo.gunSprite;
    }

    void DisablePhysics()
    {

        myGunCollider.enabled = false;
        myGunRigidBody.simulated = false;
    }

    public void LookAtPosition(Vector3 pos)
    {
        SoundController._instance.Play_enemyReload(myGunInfo.myReloadSound);

        newLookAtPos = pos;
        lookAtTransform.LookAt(pos);
        // The look transform's x euler angle becomes the gun's z rotation, and the bullet fires
        // only after this 0.3 second turn ends.
        LeanTween.rotateZ(gunGO, lookAtTransform.rotation.eulerAngles.x, 0.3f).setOnComplete(() =>
        {
            Shoot();
        });
        
    }


    public void Shoot()
    {
        SoundController._instance.Play_enemyShot(myGunInfo.mySound);

        GameObject clone = Instantiate(bulletPrefab, bulletInitialPos.position, Quaternion.identity);
        clone.transform.rotation = gunGO.transform.rotation;

        if(myGunInfo.bulletSprite==null)
        {
            clone.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = GameManager._instance.GetEnemyDefaultBullet();
        }
        else
        {
            clone.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite = myGunInfo.bulletSprite;
        }

        
        clone.transform.GetChild(0).gameObject.AddComponent<PolygonCollider2D>();
        PolygonCollider2D collider = clone.transform.GetChild(0).gameObject.GetComponent<PolygonCollider2D>();
        // A polygon outline with fewer than 6 points is replaced by a box collider.
        if (collider.points.Length < 6)
        {
            Destroy(collider);
            // Destroy waits for the frame's end, so the box is made the trigger here.
            clone.transform.GetChild(0).gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        }
        clone.transform.GetChild(0).gameObject.GetComponent<Collider2D>().isTrigger = true;
        Vector3 direction = (bulletDirection.position - bulletInitialPos.position).normalized;

        // The direction is normalized and multiplied by 1000, so the launch force does not depend
        // on how far apart the two markers sit.
        clone.GetComponent<Rigidbody2D>().AddForce(direction * 1000);


        // Bat throws spin and are drawn at 0.24 scale.
        if(myGunInfo.myType ==WeaponType.Bat)
        {
            clone.GetComponent<Rigidbody2D>().AddTorque(100);
            clone.transform.GetChild(0).localScale = Vector3.one * 0.24f;
        }
    }

}
