/*
 * Shakes the main camera by jittering its local position around the rest position recorded in
 * Awake, with duration and amplitude scaled by an integer force.
 */
using System.Collections;
using UnityEngine;

public class CamShaker : MonoBehaviour
{
    [SerializeField] float move;
    [SerializeField] float time;

    [SerializeField] AnimationCurve curve;

    Transform cam;
    Vector3 restPosition;

    public static CamShaker Instance;

    private void Awake()
    {
        Instance = this;
        cam = Camera.main.transform;
        restPosition = cam.localPosition;
    }

    public void Shake(int force)
    {
        // Each call starts its own coroutine, and overlapping shakes all write the camera
        // position around the rest position taken at Awake.
        StartCoroutine(C_Shake(force));
    }

    IEnumerator C_Shake(int force)
    {
        float t = 0;
        Vector3 startPos = restPosition;
        // Force 2 doubles the duration (1 + 2 * 0.5) and scales the amplitude below by 2.6 (1 + 2
        // * 0.8); the curve sets how the amplitude fades over time.
        float effectTime = time * (1 + (force * 0.5f));

        while(t <= effectTime)
        {
            float time = t / effectTime;
            float effectMove = (curve.Evaluate(time) * move) * (1 + (force * 0.8f));
            Vector3 pos = new Vector3(startPos.x + Random.Range(-effectMove, effectMove), startPos.y + Random.Range(-effectMove, effectMove), startPos.z);
            cam.localPosition = pos;
            t += Time.deltaTime;
            yield return null;
        }

        cam.localPosition = startPos;
    }
}
