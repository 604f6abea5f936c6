using System;
using System.Collections;
using UnityEngine;

//Controls state, positions and health
public class Player : MonoBehaviour
{
    [SerializeField] private float maxHealth = 20;
    [SerializeField] private float remainingHealth;
    [SerializeField] private GameObject healthBar;
    [SerializeField] private PlayerPiece leftPiece;
    [SerializeField] private PlayerPiece rightPiece;
    [Space(10)]
    [SerializeField] private PlayerPositionState lastPlayerPositionState;
    [Space(10)]
    [SerializeField] private PlayerPositionState currentPlayerPositionState;

    private MagnetMovements leftPieceMovementBehaviour;
    private MagnetMovements rightPieceMovementBehaviour;


    private bool firstHealthThreshold;
    private bool secondHealthThreshold;
    private bool thirdHealthThreshold;
    private bool healthIsChanging;

    private float initialHealthbarXScale;

    private IEnumerator currentCoroutine;

    public PlayerPositionState CurrentPlayerPositionState => currentPlayerPositionState;

    public PlayerPositionState LastPlayerPositionState => lastPlayerPositionState;

    // Start is called before the first frame update
    private void Start()
    {
        leftPiece.Player = this;
        rightPiece.Player = this;

        leftPieceMovementBehaviour = leftPiece.GetComponent<MagnetMovements>();
        rightPieceMovementBehaviour = rightPiece.GetComponent<MagnetMovements>();

        remainingHealth = maxHealth;
        initialHealthbarXScale = healthBar.transform.localScale.x;

        sparksSound = CustomAudio.Play("magnetSlide", true, 0f);
        tensionSound = CustomAudio.Play("tension", true, 0f);

        tensionSound.Pause();

        CheckCurrentPositionState(null);
    }

    /// <summary>
    /// Switches the state of a player piece based on the specified side.
    /// </summary>
    /// <param name="side">The side of the player piece to switch (Left or Right).</param>
    /// <param name="onStart">The callback to be invoked when the switch starts.</param>
    /// <param name="onComplete">The callback to be invoked when the switch is complete.</param>
    public void SwitchPiece(Side side, Action onStart, Action onComplete)
    {
        onStart();

        switch (side)
        {
            case Side.Left:
                leftPiece.SwitchState();
                break;
            case Side.Right:
                rightPiece.SwitchState();
                break;
        }

        CheckCurrentPositionState(onComplete);
    }

    /// <summary>
    /// Checks the current position state of the player and updates accordingly.
    /// </summary>
    /// <param name="onComplete">Callback to be invoked after the position state has been checked and updated.</param>
    private void CheckCurrentPositionState(Action onComplete)
    {
        //update last state when there is a new current state
        lastPlayerPositionState = currentPlayerPositionState;


        //Left piece is white and right piece is black
        if (leftPiece.State == PieceState.White && rightPiece.State == PieceState.Black)
        {
            currentPlayerPositionState = PlayerPositionState.StartingPosition;

            if (currentCoroutine != null)
            {
                StopCoroutine(currentCoroutine);
            }

            currentCoroutine = C_StartHealingLife();
            StartCoroutine(currentCoroutine);
        }

        //Left piece is white and right piece is white
        if (leftPiece.State == PieceState.White && rightPiece.State == PieceState.White)
        {
            currentPlayerPositionState = PlayerPositionState.RightPosition;

            if (currentCoroutine != null)
            {
                StopCoroutine(currentCoroutine);
            }

            currentCoroutine = C_StartHealingLife();
            StartCoroutine(currentCoroutine);
        }

        //Left piece is black and right piece is black
        if (leftPiece.State == PieceState.Black && rightPiece.State == PieceState.Black)
        {
            currentPlayerPositionState = PlayerPositionState.LeftPosition;

            if (currentCoroutine != null)
            {
                StopCoroutine(currentCoroutine);
            }

            currentCoroutine = C_StartHealingLife();
            StartCoroutine(currentCoroutine);
        }

        //Left piece is black and right piece is white
        if (leftPiece.State == PieceState.Black && rightPiece.State == PieceState.White)
        {
            currentPlayerPositionState = PlayerPositionState.MiddlePosition;
        }

        //Move player position
        MovePlayer(onComplete);
    }

    /// <summary>
    /// Moves the player based on the last and current position state.
    /// </summary>
    /// <param name="onComplete">Optional callback to be invoked when the movement is complete.</param>
    private void MovePlayer(Action onComplete = null)
    {
        //From starting position to left side
        if (lastPlayerPositionState == PlayerPositionState.StartingPosition &&
            currentPlayerPositionState == PlayerPositionState.LeftPosition)
        {
            leftPieceMovementBehaviour?.HomeToWall(true, () => { onComplete(); });
            CustomAudio.Play("magnetMove", false, 0.4f);
            CustomAudio.Play("magnetClink", false, 0.9f);
        }

        //From left side to starting position
        if (lastPlayerPositionState == PlayerPositionState.LeftPosition &&
            currentPlayerPositionState == PlayerPositionState.StartingPosition)
        {
            leftPieceMovementBehaviour?.WallToHome(true, () => { onComplete(); });
            CustomAudio.Play("magnetMove", false, 0.4f);
            CustomAudio.Play("magnetClink", false, 0.9f);
        }

        ///////////////////////////////////////////////

        //From starting position to right side
        if (lastPlayerPositionState == PlayerPositionState.StartingPosition &&
            currentPlayerPositionState == PlayerPositionState.RightPosition)
        {
            rightPieceMovementBehaviour?.HomeToWall(true, () => { onComplete(); });
            CustomAudio.Play("magnetMove", false, 0.4f);
            CustomAudio.Play("magnetClink", false, 0.9f);
        }

        //From right side to starting position
        if (lastPlayerPositionState == PlayerPositionState.RightPosition &&
            currentPlayerPositionState == PlayerPositionState.StartingPosition)
        {
            rightPieceMovementBehaviour?.WallToHome(true, () => { onComplete(); });
            CustomAudio.Play("magnetMove", false, 0.4f);
            CustomAudio.Play("magnetClink", false, 0.9f);
        }

        ///////////////////////////////////////////////

        //From right side to middle position
        if (lastPlayerPositionState == PlayerPositionState.RightPosition &&
            currentPlayerPositionState == PlayerPositionState.MiddlePosition)
        {
            leftPieceMovementBehaviour?.HomeToCenter(true, null);
            rightPieceMovementBehaviour?.WallToCenter(false, onComplete);

            if (currentCoroutine != null)
            {
                StopCoroutine(currentCoroutine);
            }

            currentCoroutine = C_StartLosingLife();
            StartCoroutine(currentCoroutine);
            
            sparksSound.Pause();
            CustomAudio.Play("magnetMove", false, 0);
        }

        //From left side to middle position
        if (lastPlayerPositionState == PlayerPositionState.LeftPosition &&
            currentPlayerPositionState == PlayerPositionState.MiddlePosition)
        {
            leftPieceMovementBehaviour?.WallToCenter(false, null);
            rightPieceMovementBehaviour?.HomeToCenter(true, onComplete);

            if (currentCoroutine != null)
            {
                StopCoroutine(currentCoroutine);
            }

            currentCoroutine = C_StartLosingLife();
            StartCoroutine(currentCoroutine);
            
            sparksSound.Pause();
            CustomAudio.Play("magnetMove", false, 0);
        }

        //From middle position to LEFT
        if (lastPlayerPositionState == PlayerPositionState.MiddlePosition &&
            currentPlayerPositionState == PlayerPositionState.LeftPosition)
        {
            leftPieceMovementBehaviour?.CenterToWall(false, null);
            CustomAudio.Play("magnetMove", false, 0);
            CustomAudio.Play("magnetClink", false, 0.6f);

            rightPieceMovementBehaviour?.CenterToHome(true, () =>
            {
                sparksSound.Play(true, 0);
                onComplete();
            });
        }

        //From middle position to RIGHT
        if (lastPlayerPositionState == PlayerPositionState.MiddlePosition &&
            currentPlayerPositionState == PlayerPositionState.RightPosition)
        {
            leftPieceMovementBehaviour?.CenterToHome(true, null);
            CustomAudio.Play("magnetMove", false, 0);
            CustomAudio.Play("magnetClink", false, 0.6f);

            rightPieceMovementBehaviour?.CenterToWall(false, () =>
            {
                sparksSound.Play(true, 0);
                onComplete();
            });
        }
    }


    private CustomAudio sparksSound;
    private CustomAudio tensionSound;
    private bool audioThreshold;

    /// <summary>
    /// Coroutine that starts decreasing the player's life gradually.
    /// </summary>
    /// <returns>IEnumerator for the coroutine.</returns>
    private IEnumerator C_StartLosingLife()
    {
        tensionSound.Play(true, 0);
        while (remainingHealth > 0)
        {
            //wait for game to restart
            if (!GameController.Instance.IsPlaying)
            {
                yield return null;
            }
            else
            {
                //Decrease life mechanics
                remainingHealth -= 1 * Time.deltaTime;
                healthIsChanging = true;

                //Update character sprite base on lost life

                //85%
                if (remainingHealth <= maxHealth * 0.85f && !firstHealthThreshold)
                {
                    CustomAudio.Play("magnetCrack", false, 0f);
                    leftPieceMovementBehaviour.SetMagnetState(1);
                    rightPieceMovementBehaviour.SetMagnetState(1);
                    CamShaker.Instance.Shake(1);
                    firstHealthThreshold = true;
                }

                //60%
                if (remainingHealth <= maxHealth * 0.6f && !secondHealthThreshold)
                {
                    CustomAudio.Play("magnetCrack", false, 0f);
                    leftPieceMovementBehaviour.SetMagnetState(2);
                    rightPieceMovementBehaviour.SetMagnetState(2);
                    CamShaker.Instance.Shake(2);
                    secondHealthThreshold = true;
                }

                //25%
                if (remainingHealth <= maxHealth * 0.25 && !thirdHealthThreshold)
                {
                    CustomAudio.Play("magnetCrack", false, 0f);
                    leftPieceMovementBehaviour.SetMagnetState(3);
                    rightPieceMovementBehaviour.SetMagnetState(3);
                    CamShaker.Instance.Shake(3);
                    thirdHealthThreshold = true;
                }

                if (remainingHealth <= maxHealth * 0.08f * 3.5f && !audioThreshold)
                {
                    CustomAudio.Play("anticipation", false, 0f);
                    audioThreshold = true;
                }
                
                //Avoid getting a negative life value
                if (remainingHealth <= 0)
                {
                    tensionSound.Pause();
                    CustomAudio.Play("explosion_1", false, 0f);
                    remainingHealth = 0;
                    healthIsChanging = false;

                    leftPieceMovementBehaviour.DestroyMagnet();
                    rightPieceMovementBehaviour.DestroyMagnet();

                    GameController.Instance.SetGameOverText(false);
                    GameController.Instance.GameOver();
                }

                UpdateHealthBar();
                yield return null;
            }
        }
    }

    /// <summary>
    /// Coroutine to start healing life in the game.
    /// </summary>
    /// <returns>
    /// An IEnumerator object used for creating and controlling coroutines.
    /// </returns>
    private IEnumerator C_StartHealingLife()
    {
        tensionSound.Pause();
        while (remainingHealth > 0 && remainingHealth < maxHealth)
        {
            //wait for game to restart
            if (!GameController.Instance.IsPlaying)
            {
                yield return null;
            }
            else
            {
                //Increase life mechanics
                remainingHealth += 1 * Time.deltaTime * 0.75f;
                healthIsChanging = true;

                if (remainingHealth >= maxHealth)
                {
                    remainingHealth = maxHealth;
                    healthIsChanging = false;
                    print("Full health!");
                }


                UpdateHealthBar();

                //85%
                if (remainingHealth >= maxHealth * 0.85f && firstHealthThreshold)
                {
                    leftPieceMovementBehaviour.SetMagnetState(0);
                    rightPieceMovementBehaviour.SetMagnetState(0);

                    firstHealthThreshold = false;
                }

                //60%
                if (remainingHealth >= maxHealth * 0.6f && secondHealthThreshold)
                {
                    leftPieceMovementBehaviour.SetMagnetState(1);
                    rightPieceMovementBehaviour.SetMagnetState(1);
                    secondHealthThreshold = false;
                }

                //25%
                if (remainingHealth >= maxHealth * 0.25f && thirdHealthThreshold)
                {
                    leftPieceMovementBehaviour.SetMagnetState(2);
                    rightPieceMovementBehaviour.SetMagnetState(2);
                    thirdHealthThreshold = false;
                }

                if (remainingHealth >= maxHealth * 0.08f * 3.5f && audioThreshold)
                {
                    audioThreshold = false;
                }
                
                yield return null;
            }
        }
    }

    /// <summary>
    /// Updates the health bar based on the remaining health.
    /// </summary>
    private void UpdateHealthBar()
    {
        if (!healthIsChanging)
        {
            healthBar.SetActive(false);
            return;
        }

        healthBar.SetActive(true);

        float newScaleX = initialHealthbarXScale * (remainingHealth / maxHealth);

        healthBar.transform.localScale = new Vector3(newScaleX, healthBar.transform.localScale.y,
            healthBar.transform.localScale.z);
    }

    public void StopSparkAudio()
    {
        sparksSound.Stop();
    }
}
