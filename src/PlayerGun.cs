/*
 * Aims and fires the player's bat and ball, and throws the gun loose on death. StartAiming starts
 * looping swing and fill tweens kept in allTweens; Shoot swings the bat, then Shooting spawns a
 * ball, stops aiming and turns everything back. hasHit is cleared at each shot and must be set by
 * HasHitTheEnemy within one second, or GameController is told of a miss. PlayerDead detaches the
 * gun into a falling physics body, and PlayerRevived puts it back under the parent saved at that
 * moment.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlayerGun : MonoBehaviour
{
    public GunInfo myGunInfo;

    public SpriteRenderer gunImage;
    public SpriteRenderer myBatImg;

    public Image aimingLine;
    public Image aimingArea;
    public Image aimingLineImage;

    public GameObject gunGO;
    public GameObject bulletPrefab;


    public GameObject gunSpriteGo;

    public GameObject myBatGO;

    public Rigidbody2D gunRB;

    public Transform bulletInitialPos;
    public Transform bulletDirection;

    public LayerMask myLayerMask;

    public Sprite ballSp;

    WeaponType myType;
    Transform lastParent;
    int bulletCount = 1;
    /// <summary>
    /// Starts true so that no miss is reported before the first shot.
    /// </summary>
    bool hasHit = true;
    /// <summary>
    /// Length in seconds of one sweep of the aiming tweens.
    /// </summary>
    public float speed = 1.5f;
    float force = 125;

    /// <summary>
    /// Holds only the aiming tweens, so StopAiming can cancel them by id without touching any other
    /// tween.
    /// </summary>
    List<LTDescr> allTweens = new List<LTDescr>();

    void Start()
    {
        ballSp = GameManager._instance.GetRandomBallSprite();

        UpdateBatImg();
    }

    public void UpdateBatImg()
    {
        myBatImg.sprite = GameManager._instance.GetSelectedBatSprite();
    }

    public void StartAiming(StaircaseSide side)
    {
        SoundController._instance.Play_playerReload(myGunInfo.myReloadSound);
        aimingLine.gameObject.SetActive(true);

        aimingArea.gameObject.SetActive(true);

        SetRange(myGunInfo.range);

        // The line and the gun sweep to -60 degrees about Z and back, while the fill runs from 0
        // to 0.162 in the same time, so all three stay in step until StopAiming.
        LTDescr tempTween = LeanTween.rotateZ(aimingLine.gameObject, -60, speed).setLoopPingPong();
        allTweens.Add(tempTween);
        tempTween = LeanTween.rotateZ(gunGO, -60, speed).setLoopPingPong();
        allTweens.Add(tempTween);
        tempTween = LeanTween.value(0, 0.162f, speed).setOnUpdate((float val) =>
        {
            aimingArea.fillAmount = val;
        }).setLoopPingPong();

        allTweens.Add(tempTween);

    }

    public void ChangePlayerGun(GunInfo newGun)
    {
        myGunInfo = newGun;
        gunImage.sprite = myGunInfo.gunSprite;
    }

    public void SetRange(float range)
    {
        // A range of 4 gives a 4 by 4 area and a 0.02 by 2 line, since the line is half the range
        // long.
        aimingArea.GetComponent<RectTransform>().sizeDelta = new Vector3(range, range);
        aimingLineImage.GetComponent<RectTransform>().sizeDelta = new Vector3(0.02f, range * 0.5f);
    }

    public void StopAiming()
    {
        aimingArea.fillAmount = 0;

        Vector3 tempRot = aimingLine.transform.rotation.eulerAngles;
        // Only the Z angle is reset; X and Y are kept.
        tempRot.z = 0;

        aimingLine.transform.rotation = Quaternion.Euler(tempRot);

        aimingLine.gameObject.SetActive(false);
        aimingArea.gameObject.SetActive(false);

        for(int i =0; i < allTweens.Count; i++)
        {
            LeanTween.cancel(allTweens[i].uniqueId);
        }
        allTweens.Clear();
    }

    public void PlayerRevived()
    {
        gunRB.bodyType = RigidbodyType2D.Kinematic;
        // Removes the collider that PlayerDead added; the gun must have gone through PlayerDead
        // first, or lastParent is not set.
        Destroy(gunSpriteGo.GetComponent<PolygonCollider2D>());
        gunRB.transform.SetParent(lastParent);
        gunRB.transform.localPosition = Vector3.zero;
        gunRB.transform.localRotation = Quaternion.identity;
    }

    public void PlayerDead()
    {
        StopAiming();

        // Saved before unparenting so that PlayerRevived can return the gun to it.
        lastParent = gunRB.transform.parent;

        gunRB.transform.SetParent(null);
        gunSpriteGo.AddComponent<PolygonCollider2D>();

        gunRB.bodyType = RigidbodyType2D.Dynamic;
        // Random.Range accepts its bounds in either order, so x falls between -3 and 3; y is 375,
        // and the torque lies within ±25.
        gunRB.AddForce(new Vector2(Random.Range(3.0f, -3.0f), 3  * force));
        gunRB.AddTorque((Random.Range(-1f, 1f) * force)/5);
    }

    public void HasHitTheEnemy()
    {
        hasHit = true;
    }

    void HasMissedTheEnemy()
    {
        // Runs one second after a shot. If HasHitTheEnemy has not been called since, the shot
        // counts as missed; a second shot within that second clears hasHit again.
        if(hasHit == false)
        {
            GameController._instance.PlayerMissedTheShot();
        }
    }

    public void Shoot()
    {
        // The ball leaves only when the 0.15 s bat swing to -90 degrees completes.
        LeanTween.rotateZ(myBatGO, -90, 0.15f).setOnComplete(() => {

            SoundController._instance.Play_BallHittingBat();

            Shooting();
        });

    }

    public void Shooting()
    {
        hasHit = false;
        SoundController._instance.Play_playerShot(myGunInfo.mySound);

        Sprite tempSprite = gunSpriteGo.GetComponent<SpriteRenderer>().sprite;
        float y = tempSprite.bounds.extents.y;

        Transform firePoint = gunSpriteGo.transform.GetChild(0);

        // The fire point is the sprite's first child. It is reset to the origin on each shot and
        // raised by half the sprite height: an extent of 0.4 puts the shot circle at local y 0.4
        // and the smoke 2.5 higher, at 2.9.
        firePoint.localPosition = Vector3.zero;
        Vector3 tempPos = firePoint.localPosition;
        tempPos.y += y;
        firePoint.localPosition = tempPos;

        GameManager._instance.ShowShotCircle(firePoint.position);

        tempPos.y += 2.5f;
        firePoint.localPosition = tempPos;

        GameManager._instance.ShowSmoke(firePoint.position);

        Invoke("HasMissedTheEnemy", 1.0f);

        Vector3 dir = (bulletDirection.position - bulletInitialPos.position).normalized;
        ShootBulletInDirection(dir);

        // The ball has already copied the gun's rotation; only now are the aiming tweens cancelled
        // and the bat and gun turned back to 0.
        StopAiming();

        LeanTween.rotateZ(myBatGO, 0, 0.15f);
        LeanTween.rotateZ(gunGO, 0, 0.25f).setDelay(0.1f);

    }

    /// <summary>
    /// Fires three balls 0.1 s apart, the second aimed 0.01 above the direction point and the third
    /// 0.01 below it.
    /// </summary>
    IEnumerator MultipleBulletsShootingRoutine()
    {
        Vector3 dir = (bulletDirection.position - bulletInitialPos.position).normalized;
        ShootBulletInDirection(dir);

        yield return new WaitForSeconds(0.1f);

        Vector3 tempDirPos = bulletDirection.position;
        tempDirPos.y += 0.01f;
        dir = (tempDirPos - bulletInitialPos.position).normalized;
        ShootBulletInDirection(dir);

        yield return new WaitForSeconds(0.1f);

        tempDirPos = bulletDirection.position;
        tempDirPos.y -= 0.01f;
        dir = (tempDirPos - bulletInitialPos.position).normalized;
        ShootBulletInDirection(dir);

    }

    void ShootBulletInDirection(Vector3 dir)
    {
        // Each ball starts at bulletInitialPos with the gun's rotation, shrinks to 0.2 scale over
        // 0.5 s and carries the gun's damage.
        GameObject tempBullet = Instantiate(bulletPrefab, bulletInitialPos.position, Quaternion.identity);
        tempBullet.transform.rotation = gunGO.transform.rotation;
        tempBullet.GetComponentInChildren<SpriteRenderer>().sprite = ballSp;

        LeanTween.scale(tempBullet, Vector3.one * 0.2f, 0.5f);

        tempBullet.GetComponent<BulletController>().damage = myGunInfo.damage;

        tempBullet.transform.GetChild(0).gameObject.AddComponent<PolygonCollider2D>();
        PolygonCollider2D pCollider = tempBullet.transform.GetChild(0).gameObject.GetComponent<PolygonCollider2D>();
        // A polygon with fewer than 6 points is swapped for a box.
        if(pCollider.points.Length < 6)
        {
            Destroy(pCollider);
            // Destroy waits for the frame's end, so the box is made the trigger here.
            tempBullet.transform.GetChild(0).gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
        }
        tempBullet.transform.GetChild(0).gameObject.GetComponent<Collider2D>().isTrigger = true;

        // dir has unit length, so every ball gets the same 700 push whatever the aim.
        tempBullet.GetComponent<Rigidbody2D>().AddForce(dir * 700);

        // Gun weapons get spin and a fixed child scale of 0.24.
        if(myGunInfo.myType == WeaponType.Gun)
        {
            tempBullet.GetComponent<Rigidbody2D>().AddTorque(50);
            tempBullet.transform.GetChild(0).localScale = Vector3.one * 0.24f;
        }
    }

}
