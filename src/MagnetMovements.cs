/*
 * Moves a magnet between home, wall and center points with coroutines that only write the
 * position, rotation and turnAngle fields, and Update copies those fields to the transforms every
 * frame. Each move first flips turnObject by 180 degrees or waits the same turnTime, then eases
 * along a curve and snaps to the exact end. Arriving at the center starts an endless Shake loop,
 * which the next move out of the center ends by clearing shaking. Leaving home or the wall stops
 * the sparks, and arriving at either restarts them. DestroyMagnet halts every coroutine and hands
 * the pieces to physics.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MagnetMovements : MonoBehaviour
{
    [SerializeField] MagnetSide side;

    enum MagnetSide
    {
        Left,
        Right
    }

    [SerializeField] Transform homePoint;
    [SerializeField] Transform wallPoint;
    [SerializeField] Transform centerPoint;

    /// <summary>
    /// Z angles for the two ends: a Left magnet rests at 0 and faces the wall at 180, and a Right
    /// one does the reverse.
    /// </summary>
    float defaultRotation;
    float wallRotation;

    Vector3 rotation;
    Vector3 position;

    bool shaking;
    [Header("Shaker")]
    [SerializeField] float shakerTolerance = 0.3f;

    /// <summary>
    /// Shake amplitude factor, set to state + 1 by SetMagnetState; it starts at 1.
    /// </summary>
    int magnetState = 1;

    [Header("Turn")]
    [SerializeField] Transform turnObject;
    [SerializeField] float turnTime;
    [SerializeField] AnimationCurve turnCurve;
    float turnAngle;

    [Header("largeMove")]
    [SerializeField] float largeMoveTime;
    [SerializeField] AnimationCurve largeMoveCurve;
    [SerializeField] AnimationCurve largeMoveRotCurve;

    [Header("shortMove")]
    [SerializeField] float shortMoveTime;
    [SerializeField] AnimationCurve shortMoveCurve;
    [SerializeField] AnimationCurve shortMoveRotCurve;

    [Header("magnetVariations")]
    [SerializeField] GameObject[] magnets;
    [SerializeField] Rigidbody[] magnetPieces;
    [SerializeField] GameObject magnetCollider;

    [Header("Sparks")]
    [SerializeField] ParticleSystem[] sparks;
    private void Awake()
    {
        defaultRotation = side == MagnetSide.Left ? 0 : 180;
        wallRotation = side == MagnetSide.Left ? 180 : 0;

        rotation = new Vector3(0, 0, defaultRotation);
        position = homePoint.position;
        PlaySparks();
    }

    private void Update()
    {
        // Because the fields are applied here each frame, a coroutine can be stopped at any point
        // and the object holds the last pose it wrote.
        turnObject.localRotation = Quaternion.Euler(turnAngle, 0, 0);
        transform.localRotation = Quaternion.Euler(rotation.x, rotation.y, rotation.z);
        transform.position = position;
    }

    public void HomeToWall(bool turn, System.Action onMoveEnd = null)
    {
        StartCoroutine(MoveFromHomeToWall(turn, onMoveEnd));
    }

    public void WallToHome(bool turn, System.Action onMoveEnd = null)
    {
        StartCoroutine(MoveFromWallToHome(turn, onMoveEnd));
    }

    public void HomeToCenter(bool turn, System.Action onMoveEnd = null)
    {
        StartCoroutine(MoveFromHomeToCenter(turn, onMoveEnd));
    }

    public void CenterToHome(bool turn, System.Action onMoveEnd = null)
    {
        StartCoroutine(MoveFromCenterToHome(turn, onMoveEnd));
    }

    public void CenterToWall(bool turn, System.Action onMoveEnd = null)
    {
        StartCoroutine(MoveFromCenterToWall(turn, onMoveEnd));
    }

    public void WallToCenter(bool turn, System.Action onMoveEnd = null)
    {
        StartCoroutine(MoveFromWallToCenter(turn, onMoveEnd));
    }

    public void SetMagnetState(int state)
    {
        for(int i = 0; i < magnets.Length; i++)
        {
            // Only magnets[state] stays active; an out-of-range state hides them all but still
            // sets magnetState.
            magnets[i].SetActive(state == i);
        }
        // Example: state 2 gives magnetState 3, so each shake step is scaled by 1.5.
        magnetState = state + 1;
    }

    public void DestroyMagnet()
    {
        // Stopping every coroutine halts moves, turns and the shake loop, so the stored pose stays
        // frozen.
        StopAllCoroutines();
        shaking = false;

        foreach (var p in magnetPieces)
        {
            p.isKinematic = false;
            // The float overload gives each piece a random direction with a random force from 0 to
            // 500.
            p.AddForce(new Vector3(Random.Range(-1, 1f), Random.Range(-1, 1f), Random.Range(-1, 1f)).normalized * Random.Range(0,1f) * 500);
        }

        magnetCollider.SetActive(false);
        StopSparks();
    }

    IEnumerator MoveFromHomeToWall(bool turn, System.Action onMoveEnd)
    {
        // Snaps to home before moving, so calling this while the magnet is elsewhere makes it jump
        // to the home point first.
        position = homePoint.position;
        rotation.z = defaultRotation;
        StopSparks();

        float t = 0;

        // Waiting turnTime when not turning keeps every move the same total length.
        if (turn)
            yield return Turn();
        else
            yield return new WaitForSeconds(turnTime);


        // t rarely lands exactly on largeMoveTime, so the last frame stops short of the end point,
        // and the snap after the loop completes the move.
        while (t <= largeMoveTime)
        {
            float time = t / largeMoveTime;

            float posEffect = largeMoveCurve.Evaluate(time);
            float rotEffect = largeMoveRotCurve.Evaluate(time);

            Vector3 pos = Vector3.Lerp(homePoint.position, wallPoint.position, posEffect);
            // Rotation has its own curve, so it can swing to the wall angle at a different pace
            // than the position travels.
            float rot = Mathf.Lerp(defaultRotation, wallRotation, rotEffect);

            position = pos;
            rotation.z = rot;

            t += Time.deltaTime;
            yield return null;
        }

        position = wallPoint.position;
        rotation.z = wallRotation;
        PlaySparks();
        onMoveEnd?.Invoke();
    }

    IEnumerator MoveFromWallToHome(bool turn, System.Action onMoveEnd)
    {
        position = wallPoint.position;
        rotation.z = wallRotation;
        StopSparks();
        float t = 0;

        if (turn)
            yield return Turn();
        else
            yield return new WaitForSeconds(turnTime);

        while (t <= largeMoveTime)
        {
            float time = t / largeMoveTime;

            float posEffect = largeMoveCurve.Evaluate(time);
            float rotEffect = largeMoveRotCurve.Evaluate(time);

            Vector3 pos = Vector3.Lerp(wallPoint.position, homePoint.position, posEffect);
            float rot = Mathf.Lerp(wallRotation, defaultRotation, rotEffect);

            position = pos;
            rotation.z = rot;

            t += Time.deltaTime;
            yield return null;
        }
        position = homePoint.position;
        rotation.z = defaultRotation;
        onMoveEnd?.Invoke();
        PlaySparks();
    }

    IEnumerator MoveFromHomeToCenter(bool turn, System.Action onMoveEnd)
    {
        position = homePoint.position;
        rotation.z = defaultRotation;
        StopSparks();

        float t = 0;

        if (turn)
            yield return Turn();
        else
            yield return new WaitForSeconds(turnTime);


        while (t <= shortMoveTime)
        {
            // Moves toward the center change only position, so the rotation stays at its end
            // angle.
            float time = t / shortMoveTime;

            float effect = shortMoveCurve.Evaluate(time);

            Vector3 pos = Vector3.Lerp(homePoint.position, centerPoint.position, effect);

            position = pos;

            t += Time.deltaTime;
            yield return null;
        }

        position = centerPoint.position;
        // Started as a separate coroutine so the move can end and invoke its callback while the
        // magnet keeps shaking.
        StartCoroutine(Shake());

        onMoveEnd?.Invoke();
    }

    IEnumerator MoveFromCenterToHome(bool turn, System.Action onMoveEnd)
    {
        float t = 0;

        if (turn)
        {
            // shaking is cleared only after the turn or wait, so the magnet keeps jittering during
            // it.
            yield return Turn();
            shaking = false;
        }
        else
        {
            yield return new WaitForSeconds(turnTime);
            shaking = false;
        }

        // The pose is read after shaking stops, so the return starts from the jittered spot and
        // from the rotation drift that the shake left behind.
        Vector3 startPos = position;
        Vector3 startRot = rotation;

        while (t <= shortMoveTime)
        {
            float time = t / shortMoveTime;

            float posEffect = shortMoveCurve.Evaluate(time);
            float rotEffect = shortMoveRotCurve.Evaluate(time);

            Vector3 pos = Vector3.Lerp(startPos, homePoint.position, posEffect);
            float rot = Mathf.Lerp(startRot.z, defaultRotation, rotEffect);


            position = pos;
            rotation.z = rot;

            t += Time.deltaTime;
            yield return null;
        }
        position = homePoint.position;
        rotation.z = defaultRotation;
        PlaySparks();

        onMoveEnd?.Invoke();
    }

    IEnumerator MoveFromCenterToWall(bool turn, System.Action onMoveEnd)
    {
        float t = 0;

        if (turn)
        {
            yield return Turn();
            shaking = false;
        }
        else
        {
            yield return new WaitForSeconds(turnTime);
            shaking = false;
        }

        Vector3 startPos = position;
        Vector3 startRot = rotation;

        while (t <= shortMoveTime)
        {
            float time = t / shortMoveTime;

            float posEffect = shortMoveCurve.Evaluate(time);
            float rotEffect = shortMoveRotCurve.Evaluate(time);

            Vector3 pos = Vector3.Lerp(startPos, wallPoint.position, posEffect);
            float rot = Mathf.Lerp(startRot.z, wallRotation, rotEffect);

            position = pos;
            rotation.z = rot;

            t += Time.deltaTime;
            yield return null;
        }

        position = wallPoint.position;
        rotation.z = wallRotation;
        PlaySparks();

        onMoveEnd?.Invoke();
    }

    IEnumerator MoveFromWallToCenter(bool turn, System.Action onMoveEnd)
    {
        position = wallPoint.position;
        rotation.z = wallRotation;
        StopSparks();

        float t = 0;

        if (turn)
            yield return Turn();
        else
            yield return new WaitForSeconds(turnTime);


        while (t <= shortMoveTime)
        {
            float time = t / shortMoveTime;

            float effect = shortMoveCurve.Evaluate(time);

            Vector3 pos = Vector3.Lerp(wallPoint.position, centerPoint.position, effect);

            position = pos;

            t += Time.deltaTime;
            yield return null;
        }

        position = centerPoint.position;
        StartCoroutine(Shake());

        onMoveEnd?.Invoke();
    }

    IEnumerator Shake()
    {
        shaking = true;

        Vector3 startPosition = position;

        // Picks one direction for the whole shake, so rotation.z drifts steadily one way.
        int turnDirection = Random.Range(0, 2);

        while (shaking)
        {
            // Each frame proposes a step of up to 0.01 * magnetState * 0.5 per axis. The step is
            // kept only while it stays within shakerTolerance of the starting point, so the magnet
            // wanders inside a box. Example: magnetState 3 allows up to 0.015 per frame.
            Vector3 newShake = new Vector3(position.x + (Random.Range(-0.01f, 0.01f) * (magnetState * 0.5f)), position.y + (Random.Range(-0.01f, 0.01f) * (magnetState * 0.5f)), position.z);
            if (newShake.x < startPosition.x + shakerTolerance && newShake.x > startPosition.x - shakerTolerance)
                position.x = newShake.x;
            if (newShake.y < startPosition.y + shakerTolerance && newShake.y > startPosition.y - shakerTolerance)
                position.y = newShake.y;

            if (turnDirection == 0)
                rotation.z += Random.Range(0.05f, 0.3f) * (magnetState * 0.5f);
            else
                rotation.z -= Random.Range(0.05f, 0.3f) * (magnetState * 0.5f);

            yield return null;
        }

    }

    IEnumerator Turn()
    {
        // Alternates between 0 and 180: from 0 it goes to 180, and from 180 or -180 it goes back
        // to 0.
        float target = turnAngle == 180 || turnAngle == -180 ? 0 : 180;
        float t = 0;
        float currentAngle = turnAngle;

        while (t <= turnTime)
        {
            float time = t / turnTime;
            float effect = turnCurve.Evaluate(time);
            float angle = Mathf.Lerp(currentAngle, target, effect);
            turnAngle = angle;
            t += Time.deltaTime;
            yield return null;
        }

        // Snaps to the exact target so the equality test above matches on the next turn.
        turnAngle = target;
    }

    void PlaySparks()
    {
        foreach (ParticleSystem p in sparks)
            p.Play();
    }

    void StopSparks()
    {
        foreach (ParticleSystem p in sparks)
            p.Stop();
    }
}
