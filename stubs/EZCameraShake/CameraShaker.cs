// Stand-in for the EZ Camera Shake asset: shakes its own transform with smooth deterministic
// noise while shakes are live, then puts it back at its rest pose.
using System.Collections.Generic;
using UnityEngine;

namespace EZCameraShake
{
    public class CameraShakeInstance
    {
        public Vector3 PositionInfluence = new Vector3(0.15f, 0.15f, 0.15f);
        public Vector3 RotationInfluence = new Vector3(1, 1, 1);

        internal float magnitude;
        internal float roughness;
        internal float fadeInTime;
        internal float fadeOutTime;
        internal float age;

        internal bool IsDone
        {
            get { return age >= fadeInTime + fadeOutTime; }
        }

        // Rises from 0 to 1 over the fade-in, then falls back to 0 over the fade-out.
        internal float Amplitude
        {
            get
            {
                if (age < fadeInTime)
                    return age / fadeInTime;
                if (fadeOutTime <= 0)
                    return 0;
                return Mathf.Clamp01(1f - (age - fadeInTime) / fadeOutTime);
            }
        }

        // Each axis sums two sines of the shake's own time with different rates and phases.
        internal Vector3 Noise(float phase)
        {
            float s = age * roughness;
            return new Vector3(
                Mathf.Sin(s * 7.1f + phase) * 0.6f + Mathf.Sin(s * 12.3f + phase * 2f) * 0.4f,
                Mathf.Sin(s * 8.3f + phase + 1.7f) * 0.6f + Mathf.Sin(s * 13.9f + phase * 3f) * 0.4f,
                Mathf.Sin(s * 6.7f + phase + 3.1f) * 0.6f + Mathf.Sin(s * 11.1f + phase * 5f) * 0.4f);
        }
    }

    public class CameraShaker : MonoBehaviour
    {
        public static CameraShaker Instance;

        readonly List<CameraShakeInstance> shakes = new List<CameraShakeInstance>();
        Vector3 restPosition;
        Vector3 restRotation;

        void Awake()
        {
            Instance = this;
            restPosition = transform.localPosition;
            restRotation = transform.localEulerAngles;
        }

        public CameraShakeInstance ShakeOnce(float magnitude, float roughness, float fadeInTime, float fadeOutTime)
        {
            CameraShakeInstance shake = new CameraShakeInstance();
            shake.magnitude = magnitude;
            shake.roughness = roughness;
            shake.fadeInTime = fadeInTime;
            shake.fadeOutTime = fadeOutTime;
            shakes.Add(shake);
            return shake;
        }

        // Only touches the transform while shakes are live, and on the frame the last one ends.
        void Update()
        {
            if (shakes.Count == 0)
                return;

            Vector3 pos = Vector3.zero;
            Vector3 rot = Vector3.zero;
            for (int i = shakes.Count - 1; i >= 0; i--)
            {
                CameraShakeInstance shake = shakes[i];
                shake.age += Time.deltaTime;
                if (shake.IsDone)
                {
                    shakes.RemoveAt(i);
                    continue;
                }
                float amount = shake.magnitude * shake.Amplitude;
                Vector3 p = shake.Noise(0f);
                Vector3 r = shake.Noise(10f);
                Vector3 pi = shake.PositionInfluence;
                Vector3 ri = shake.RotationInfluence;
                pos += new Vector3(p.x * pi.x, p.y * pi.y, p.z * pi.z) * amount;
                rot += new Vector3(r.x * ri.x, r.y * ri.y, r.z * ri.z) * amount;
            }

            if (shakes.Count == 0)
            {
                transform.localPosition = restPosition;
                transform.localEulerAngles = restRotation;
                return;
            }
            transform.localPosition = restPosition + pos;
            transform.localEulerAngles = restRotation + rot;
        }
    }
}
