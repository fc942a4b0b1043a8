/*
 * Each frame, moves the camera vertically toward a point one unit above the target, and shakes the
 * camera once when asked.
 */
using UnityEngine;

public class FollowTarget : MonoBehaviour {

    public Transform target;
    public float smoothness = 0.1f;
    private Vector3 newPos;
    public EZCameraShake.CameraShaker myCameraShaker;

    #region CAMERA_SHAKE_VARIABLES
    Vector3 posInf = new Vector3(0.25f, 0.25f, 0.25f);
    Vector3 rotInf = new Vector3(1, 1, 1);
    float magn = 1f;
    float rough = 5f;
    float fadeIn = 0.2f;
    float fadeOut = 0.2f;
    #endregion
    void Update () {
        if (GameManager.MyGameState != GameState.Store)
        {
            if (GameController._instance.player.CanCameraFollowPlayer())
            {

                newPos = target.position;
                newPos.y += 1f;
                newPos.z = transform.position.z;
                // x and z keep the camera's own values, so only height follows. A Lerp by 0.1
                // closes a tenth of the gap each frame; for example, a 2-unit gap shrinks by 0.2.
                newPos.x = transform.position.x;

                transform.position = Vector3.Lerp(transform.position, newPos, smoothness);
            }
        }
    }


    #region CAMERA_SHAKE_ON_BOSS_DAMAGE
    public void ShakeCamera()
    {
        EZCameraShake.CameraShakeInstance c = EZCameraShake.CameraShaker.Instance.ShakeOnce(magn, rough, fadeIn, fadeOut);
        c.PositionInfluence = posInf;
        c.RotationInfluence = rotInf;
    }
    #endregion
}
