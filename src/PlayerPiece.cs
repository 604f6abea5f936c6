using UnityEngine;

//Player mechanics behaviour
public class PlayerPiece : MonoBehaviour
{
    [SerializeField] private GameObject piece;
    [SerializeField] private PieceState state;

    [SerializeField] private InvertFilterController sideFilterController;
    public Player Player { get; set; }
    [SerializeField] private AnimationCurve curveIn;
    [SerializeField] private AnimationCurve curveOut;
    [SerializeField] private float animationTime;
    private MagnetMovements movementBehaviour;

    public PieceState State => state;

    private void Awake()
    {
        movementBehaviour = gameObject.GetComponent<MagnetMovements>();

        if (piece != null)
        {
            return;
        }

        piece = gameObject;
    }

    /// <summary>
    /// Switches the state of the piece between black and white.
    /// </summary>
    public void SwitchState()
    {
        switch (state)
        {
            case PieceState.White:
                state = PieceState.Black;
                sideFilterController.AnimateInvertFactor(curveOut,
                    animationTime);
                break;

            case PieceState.Black:
                state = PieceState.White;
                sideFilterController.AnimateInvertFactor(curveIn,
                    animationTime);
                break;
        }
    }

    /// <summary>
    /// Detects when a collider enters the trigger zone and triggers various events.
    /// </summary>
    /// <param name="other">The collider that entered the trigger zone.</param>
    private void OnTriggerEnter(Collider other)
    {
        //Wall
        if (other.gameObject.tag == "Obstacle")
        {
            GetComponent<Collider>().enabled = false;
            
            Player.StopSparkAudio();

            movementBehaviour.SetMagnetState(3);
            CustomAudio.Play("explosion_2", false, 0f);
            movementBehaviour.DestroyMagnet();

            GameController.Instance.SetGameOverText(true);
            GameController.Instance.GameOver();
        }
    }
}
