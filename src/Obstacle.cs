using UnityEngine;

public class Obstacle : MonoBehaviour
{
    [SerializeField] private GameObject leftWallRow;
    [SerializeField] private GameObject rightWallRow;
    [SerializeField] private float vel = 5;

    [SerializeField] private Vector3 starPosition;
    [SerializeField] private Vector3 endPosition;
    [SerializeField] private bool isDone;

    public bool IsDone => isDone;

    // Start is called before the first frame update
    private void Start()
    {
        vel = GameManager.Instance.GameVelocity;
    }

    /// <summary>
    /// Sets the x-position of the left and right wall rows.
    /// </summary>
    /// <param name="leftX">The new x-position of the left wall row.</param>
    /// <param name="rightX">The new x-position of the right wall row.</param>
    public void SetWallRowXposition(float leftX, float rightX)
    {
        leftWallRow.transform.position = new Vector3(leftX, leftWallRow.transform.position.y,
            leftWallRow.transform.position.z);
        rightWallRow.transform.position = new Vector3(rightX, rightWallRow.transform.position.y,
            rightWallRow.transform.position.z);
    }

    /// <param name="start">Start vector3 position.</param>
    /// <param name="end">End vector3 position.</param>
    public void Init(Vector3 start, Vector3 end)
    {
        isDone = false;

        starPosition = new Vector3(0, start.y, 0);
        endPosition = new Vector3(0, end.y, 0);

        transform.position = new Vector3(0,
            starPosition.y + transform.parent.transform.position.y,
            starPosition.z + transform.parent.transform.position.z);

        gameObject.SetActive(true);
    }

    // Update is called once per frame
    private void Update()
    {
        if (isDone)
        {
            return;
        }

        transform.position -= (new Vector3(0, 1, 0) * (vel * Time.deltaTime));

        if (transform.position.y <= endPosition.y && !isDone)
        {
            transform.position = new Vector3(0, starPosition.y + transform.parent.transform.position.y,
                starPosition.z + transform.parent.transform.position.z);

            isDone = true;
            gameObject.SetActive(false);
        }
    }
}
