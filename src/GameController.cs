/*
 * Runs one round of the game: while play is on, the two on-screen buttons switch the player's
 * piece to a side. Each frame the score grows by elapsed time times the difficulty multiplier from
 * GameManager, and the obstacle spawner starts after a five-second delay. Start needs
 * GameManager.Instance to exist already. GameOver clears IsPlaying, which freezes the score and
 * ignores button presses. It then writes the score to the lose panel, updates the saved high
 * score, and after 3.5 seconds shows the panel and stops spawning.
 */
using TMPro;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour {

    /// <summary>
    /// Assigned in Awake; a later instance replaces an earlier one in this static field.
    /// </summary>
    public static GameController Instance;

    [SerializeField] private Button leftButton;
    [SerializeField] private Button rightButton;
    [SerializeField] private Player player;
    [SerializeField] private RectTransform rect;
    [SerializeField] private GameObject leftWallRoot;
    [SerializeField] private GameObject rightWallRoot;
    [SerializeField] private ObstacleSpawner spawner;
    [SerializeField] private LoseScreenPanel loseScreenPanel;

    [SerializeField] private TMP_Text scoreWhiteText;
    [SerializeField] private TMP_Text scoreBlackText;

    /// <summary>
    /// World-space points at the midpoints of the screen's four edges, filled by InitWalls on the
    /// plane of rect.
    /// </summary>
    private Vector3 leftWallPos;
    private Vector3 rightWallPos;
    private Vector3 bottomWallPos;
    private Vector3 topWallPos;

    /// <summary>
    /// Kept as a float so fractional frame time adds up; it is shown and saved truncated to an int.
    /// </summary>
    private float score;

    public Vector3 LeftWallPos => leftWallPos;
    public Vector3 RightWallPos => rightWallPos;
    public Vector3 BottomWallPos => bottomWallPos;
    public Vector3 TopWallPos => topWallPos;

    public bool IsPlaying { get; set; }

    private void Awake() {
        Instance = this;
    }

    private void Start() {
        IsPlaying = true;

        score = 0;

        leftButton.onClick.AddListener(() => {
            // Presses are ignored once GameOver has cleared IsPlaying.
            if (!IsPlaying) return;

            // Toggles between white and black on each press; any other colour becomes white.
            scoreWhiteText.color = scoreWhiteText.color == Color.white ? Color.black : Color.white;
            SwitchSide(Side.Left);
        });

        rightButton.onClick.AddListener(() => {
            if (!IsPlaying) return;

            scoreBlackText.color = scoreBlackText.color == Color.white ? Color.black : Color.white;
            SwitchSide(Side.Right);
        });

        InitWalls();

        StartCoroutine(C_StartSpawner());
    }

    private void Update() {
        if (!IsPlaying) return;

        // Example: on Hard the multiplier is 1.25, so four seconds add 5 points.
        score += Time.deltaTime * GameManager.Instance.GamePointsMultiplier;

        scoreWhiteText.text = $"score: {(int)score}";
        scoreBlackText.text = $"score: {(int)score}";
    }

    private void InitWalls() {
        leftWallPos = new Vector3(0, 0, 0);
        rightWallPos = new Vector3(0, 0, 0);
        bottomWallPos = new Vector3(0, 0, 0);
        topWallPos = new Vector3(0, 0, 0);

        // Screen x 0 at half the height is the left edge's midpoint; the halving is integer
        // division of the pixel size.
        RectTransformUtility.ScreenPointToWorldPointInRectangle(rect, new Vector2(0, Camera.main.pixelHeight / 2), Camera.main, out leftWallPos);
        RectTransformUtility.ScreenPointToWorldPointInRectangle(rect, new Vector2(Camera.main.pixelWidth, Camera.main.pixelHeight / 2), Camera.main, out rightWallPos);
        RectTransformUtility.ScreenPointToWorldPointInRectangle(rect, new Vector2(Camera.main.pixelWidth / 2, 0), Camera.main, out bottomWallPos);
        RectTransformUtility.ScreenPointToWorldPointInRectangle(rect, new Vector2(Camera.main.pixelWidth / 2, Camera.main.pixelHeight), Camera.main, out topWallPos);

        // Only x is taken, so each wall root sits at its screen edge with y and z at zero.
        leftWallRoot.transform.position = new Vector3(leftWallPos.x, 0, 0);
        rightWallRoot.transform.position = new Vector3(rightWallPos.x, 0, 0);
    }

    private IEnumerator C_StartSpawner() {
        // Play begins five seconds before any obstacles are spawned.
        yield return new WaitForSeconds(5f);
        spawner.StartSpawner();
    }

    private void SwitchSide(Side side) {
        // SwitchPiece receives two callbacks: the first disables both buttons and the second
        // re-enables them. When each runs is decided by Player.
        player.SwitchPiece(side, () => {
            leftButton.interactable = false;
            rightButton.interactable = false;
        }, () => {
            leftButton.interactable = true;
            rightButton.interactable = true;
        });
    }

    public void SetGameOverText(bool crashed) {
        if (crashed) {
            loseScreenPanel.SetYouHaveCrashedText();
        } else {
            loseScreenPanel.SetYouHaveLoseYourLifeText();
        }
    }

    public void GameOver() {
        Debug.Log("Game is Over!");

        IsPlaying = false;

        BackMusic.Instance.LoseGame();

        loseScreenPanel.SetScoreText((int)score);

        // StopGame is called by name after 3.5 seconds, so renaming the method breaks this call.
        Invoke("StopGame", 3.5f);

        // Compares the truncated score, so 9.9 points against a high score of 9 doesn't replace
        // it.
        if((int)score > GameManager.Instance.HighScore) {
            GameManager.Instance.HighScore = (int)score;
        }
    }

    private void StopGame() {
        loseScreenPanel.ShowPanel();

        spawner.StopSpawner();
    }
}
