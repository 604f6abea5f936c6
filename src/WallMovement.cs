/*
 * Scrolls a wall segment downward every frame at the game velocity and recycles it above another
 * segment to keep the scrolling endless.
 */
using UnityEngine;

public class WallMovement : MonoBehaviour
{
    [SerializeField]
    float vel;

    float wallHeight = 7.41888f;

    [SerializeField]
    Transform nextWall;

    private void Start()
    {
        vel = GameManager.Instance.GameVelocity;
    }

    void Update()
    {
        if(transform.position.y <= -15)
        {
            // Stacks this wall wallHeight above nextWall.
            transform.position = new Vector3(transform.position.x , nextWall.position.y + wallHeight, transform.position.z);
        }

        transform.position -= new Vector3(0, 1, 0) * vel * Time.deltaTime;
    }
}
