/*
 * Keeps an invert factor between 0 and 1 and pushes it to the "_InvertFactor" float of the
 * renderer's material. The factor is set either directly or animated over time along an
 * AnimationCurve. Only one animation runs at a time, because starting one stops the previous
 * coroutine.
 */
using System.Collections;
using UnityEngine;

public class InvertFilterController : MonoBehaviour {
    [SerializeField]
    private MeshRenderer m_Renderer;

    [SerializeField, Range(0, 1)]
    private float initialInvertFactor;

    private float invertFactor;
    public float InvertFactor {
        get {
            return invertFactor;
        }
        set {
            SetInvertFactor(value);
        }
    }

    private IEnumerator c_FactorAnimation;

    private void Awake() {
        // Falls back to a MeshRenderer on the same object when none is assigned.
        m_Renderer = m_Renderer ?? GetComponent<MeshRenderer>();

        InvertFactor = Mathf.Clamp01(initialInvertFactor);
        // Placeholder enumerator, so the first StopCoroutine call in AnimateInvertFactor has
        // something to stop.
        c_FactorAnimation = C_FactorAnimation(new AnimationCurve(), 0);
    }

    private bool Validate() {
        bool valid = true;

        if (m_Renderer == null) {
            Debug.LogWarning("GameObject is missing MeshRenderer component", gameObject);
            valid = false;
        }

        return valid;
    }

    private void SetInvertFactor(float factor) {
        // The value is clamped and stored before validation, so the property reflects it even when
        // no renderer is found.
        invertFactor = Mathf.Clamp01(factor);

        if (!Validate())
            return;

        try {
            m_Renderer.material.SetFloat("_InvertFactor", invertFactor);
        } catch (System.Exception) {
            Debug.LogError("Couldn't set _InvertFactor in material");
            // Logs the error, then rethrows so the caller still sees the exception.
            throw;
        }
    }

    // // // // // // // // // // // // // // 
    // Animation
    // // // // // // // // // // // // // // 
    public void AnimateInvertFactor(AnimationCurve curve, float t) {
        StopCoroutine(c_FactorAnimation);

        c_FactorAnimation = C_FactorAnimation(curve, t);
        StartCoroutine(c_FactorAnimation);
    }

    private IEnumerator C_FactorAnimation(AnimationCurve curve, float seconds) {
        float t = 0;
        while (t < seconds) {
            InvertFactor = curve.Evaluate(t / seconds);
            // Capping t at seconds ends the loop exactly there. For example, seconds 1 with
            // 0.4-second frames evaluates at 0, 0.4 and 0.8, then stops.
            t = t + Time.deltaTime > seconds ? seconds : t + Time.deltaTime;
            yield return new WaitForEndOfFrame();
        }
        // Applies the curve's end value; when seconds is 0 the loop is skipped and only this step
        // runs.
        InvertFactor = curve.Evaluate(1);
    }
}
