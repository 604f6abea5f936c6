/*
 * Loops a RectTransform through endlessly repeating, curve-driven motion on its x and y position,
 * its z rotation and its x and y scale. On each enable it records the current position, euler
 * angles and scale as a baseline. It then starts three coroutines that run side by side with no
 * shared state beyond that baseline. Each coroutine advances its own timer by frame time, samples
 * a curve at timer divided by period, applies the result as an offset from the baseline, and
 * restarts the timer from zero once a period has passed.
 */
using System.Collections;
using UnityEngine;

public class MaskMovement : MonoBehaviour
{
    [SerializeField] private RectTransform targetRectTransform;
    [SerializeField] private float positionXTime;
    [SerializeField] private float positionYTime;
    [SerializeField] private float scaleTime;
    [SerializeField] private float rotationTime;
    [SerializeField] private float positionXMult;
    [SerializeField] private float positionYMult;
    [SerializeField] private float scaleMult;
    [SerializeField] private float rotationMult;
    [SerializeField] private AnimationCurve positionXCurve;
    [SerializeField] private AnimationCurve positionYCurve;
    [SerializeField] private AnimationCurve scaleCurve;
    [SerializeField] private AnimationCurve rotationCurve;

    private Vector3 initialPos;
    private Vector3 initialRot;
    private Vector3 initialSca;

    private void OnEnable()
    {
        // Every offset below is added to these stored values rather than to the live transform, so
        // repeated frames do not accumulate drift.
        initialPos = targetRectTransform.position;
        initialRot = targetRectTransform.eulerAngles;
        initialSca = targetRectTransform.localScale;

        StartCoroutine(AnimatePosition());
        StartCoroutine(AnimateRotation());
        StartCoroutine(AnimateScale());
    }

    /// <summary>
    /// Animates the position of the RectTransform object based on the specified coroutine arguments.
    /// </summary>
    /// <returns>An IEnumerator that represents the animation coroutine.</returns>
    private IEnumerator AnimatePosition()
    {
        // X and Y keep separate timers so they can loop with different periods.
        float tX = 0;
        float tY = 0;

        while (true)
        {
            if (tX > positionXTime)
            {
                tX = positionXTime;
            }

            if (tY > positionYTime)
            {
                tY = positionYTime;
            }

            // Subtracting 0.5 centres the curve on the baseline: with multiplier 40, a curve value
            // of 1 moves it +20, a value of 0 moves it -20, and 0.5 leaves it in place.
            float newPosX = initialPos.x + (positionXCurve.Evaluate(tX / positionXTime) - 0.5f) * positionXMult;

            float newPosY = initialPos.y + (positionYCurve.Evaluate(tY / positionYTime) - 0.5f) * positionYMult;

            targetRectTransform.position = new Vector3(newPosX, newPosY, targetRectTransform.position.z);

            // The new values are written first and time is advanced only after the frame ends, so
            // the first frame shows the curve at time zero.
            yield return new WaitForEndOfFrame();

            tX += Time.deltaTime;
            tY += Time.deltaTime;

            // Wrapping resets to zero instead of carrying the remainder: with a period of 2, a
            // timer at 1.98 plus 0.03 becomes 0, not 0.01.
            if (tX > positionXTime)
            {
                tX = 0;
            }

            if (tY > positionYTime)
            {
                tY = 0;
            }
        }
    }

    /// <summary>
    /// Animates the rotation of the target RectTransform over time.
    /// </summary>
    /// <returns>An IEnumerator that represents the animation coroutine.</returns>
    private IEnumerator AnimateRotation()
    {
        float t = 0;

        while (true)
        {
            if (t > rotationTime)
            {
                t = rotationTime;
            }

            // The curve value counts full turns: 0.25 with multiplier 1 adds 90 degrees to the
            // starting z angle, while x and y angles are kept as they currently are.
            float newRot = initialRot.z + rotationCurve.Evaluate(t / rotationTime) * 360f * rotationMult;

            targetRectTransform.eulerAngles = new Vector3(targetRectTransform.eulerAngles.x,
                targetRectTransform.eulerAngles.y, newRot);


            yield return new WaitForEndOfFrame();

            t += Time.deltaTime;

            if (t > rotationTime)
            {
                t = 0;
            }
        }
    }


    /// <summary>
    /// Coroutine that animates the scale of the target rectangle.
    /// </summary>
    /// <returns>An IEnumerator that represents the coroutine.</returns>
    private IEnumerator AnimateScale()
    {
        float t = 0;

        while (true)
        {
            if (t > scaleTime)
            {
                t = scaleTime;
            }

            // X and Y sample the same curve point, so they grow together: a starting scale of 1,
            // curve value 0.5 and multiplier 0.2 give 1.1.
            float newScaleX = initialSca.x + scaleCurve.Evaluate(t / scaleTime) * scaleMult;
            float newScaleY = initialSca.y + scaleCurve.Evaluate(t / scaleTime) * scaleMult;

            targetRectTransform.localScale =
                new Vector3(newScaleX, newScaleY, targetRectTransform.localScale.z);

            yield return new WaitForEndOfFrame();

            t += Time.deltaTime;

            if (t > scaleTime)
            {
                t = 0;
            }
        }
    }
}
