using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class MaskChildController : MonoBehaviour
{
    [SerializeField] private RectTransform targetRectTransform;
    [SerializeField] private RectTransform maskRectTransform;
    [SerializeField] private RectTransform childRectTranform;

    private Vector3 initialMaskScale;

    private bool initialized;

    /// <summary>
    /// Initializes the script based on whether the animation is required or not.
    /// </summary>
    /// <param name="enable">A boolean indicating whether the animation is required or not.</param>
    public void Init(bool enable)
    {
        if (!enable)
        {
            enabled = false;
            initialized = true;

            return;
        }

        childRectTranform ??= GetComponent<RectTransform>();
        initialMaskScale = maskRectTransform.localScale;
        transform.SetParent(maskRectTransform.transform);

        initialized = true;
    }

    /// <summary>
    /// Validates the state of the object.
    /// </summary>
    /// <returns>True if the object is valid, otherwise false.</returns>
    private bool Validate()
    {
        bool result = true;

        if (!enabled)
        {
            result = false;
        }

        if (!initialized)
        {
            result = false;
        }

        if (targetRectTransform == null)
        {
            Debug.LogWarning($"\"{nameof(targetRectTransform)}\" is missing", this);
            result = false;
        }

        if (maskRectTransform == null)
        {
            Debug.LogWarning($"\"{nameof(maskRectTransform)}\" is missing", this);
            result = false;
        }

        if (childRectTranform == null)
        {
            Debug.LogWarning($"\"{nameof(childRectTranform)}\" is missing", this);
            result = false;
        }

        return result;
    }

    // Update is called once per frame
    private void Update()
    {
        if (!Validate())
        {
            return;
        }

        childRectTranform.position = targetRectTransform.position;
        childRectTranform.transform.rotation = targetRectTransform.transform.rotation;

        Vector3 maskScale = maskRectTransform.localScale;
        childRectTranform.localScale =
            new Vector3(1f / (maskScale.x == 0 ? 1f : maskScale.x), 1f / (maskScale.y == 0 ? 1f : maskScale.y),
                1f / (maskScale.z == 0 ? 1f : maskScale.z));
    }
}
