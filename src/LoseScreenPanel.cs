/*
 * Runs the end-of-game panel, mirrored for the white and black halves of the screen. The score and
 * the cause of losing are written to both copies, and the buttons reload the current scene or load
 * scene 0. ShowPanel starts a fade-in that Update drives over fadeInTime seconds. The panel takes
 * clicks only once the fade finishes, and HidePanel resets it to hidden so it can fade in again.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoseScreenPanel : MonoBehaviour {

    [SerializeField] private TMP_Text loseWhiteText;
    [SerializeField] private TMP_Text loseBlackText;

    [SerializeField] private TMP_Text scoreWhiteText;
    [SerializeField] private TMP_Text scoreBlackText;

    [SerializeField] private MaskChildController whiteController;
    [SerializeField] private MaskChildController blackController;

    [SerializeField] private string youLoseByLifeText;
    [SerializeField] private string youCrashedText;

    [SerializeField] private Button tryAgainWhiteButton;
    [SerializeField] private Button goToMenuWhiteButton;
    [SerializeField] private Button tryAgainBlackButton;
    [SerializeField] private Button goToMenuBlackButton;

    [SerializeField] private CanvasGroup canvasGroup;

    private float remainingTime;
    private float fadeFactor;
    /// <summary>
    /// Seconds for alpha to rise from 0 to 1.
    /// </summary>
    private float fadeInTime = 2.5f;

    /// <summary>
    /// Set by ShowPanel and cleared when the fade completes; Update does nothing while it is false.
    /// </summary>
    private bool canShowPanel;

    private void Start() {
        // Replaces any assigned reference with the CanvasGroup on this object.
        canvasGroup = GetComponent<CanvasGroup>();

        whiteController.Init(true);
        blackController.Init(false);

        tryAgainWhiteButton.onClick.AddListener(() => {
            // Reloads the active scene to start a new round.
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        });

        tryAgainBlackButton.onClick.AddListener(() => {
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        });

        goToMenuWhiteButton.onClick.AddListener(() => {
            // Scene 0 in the build list is loaded as the menu.
            SceneManager.LoadScene(0);
        });

        goToMenuBlackButton.onClick.AddListener(() => {
            SceneManager.LoadScene(0);
        });
    }

    private void Update() {
        if (canShowPanel == false) return;

        // Example: 1.25 seconds in, alpha is 1.25 / 2.5 = 0.5.
        if (remainingTime < fadeInTime) {
            remainingTime += Time.deltaTime;
            fadeFactor = remainingTime / fadeInTime;

            canvasGroup.alpha = fadeFactor;
        } else {
            // Raycasts are blocked only after the fade, so the buttons can't be pressed while the
            // panel is still appearing.
            canvasGroup.blocksRaycasts = true;
            canShowPanel = false;
        }
    }

    public void ShowPanel() {
        canShowPanel = true;
    }

    public void HidePanel() {
        canvasGroup.blocksRaycasts = false;

        canvasGroup.alpha = 0;
        fadeFactor = 0;
        // Resetting the timer lets a later ShowPanel fade in again from zero.
        remainingTime = 0;

        canShowPanel = false;
    }

    public void SetScoreText(int score) {
        scoreWhiteText.text = score.ToString();
        scoreBlackText.text = score.ToString();
    }

    public void SetYouHaveLoseYourLifeText() {
        loseWhiteText.text = youLoseByLifeText;
        loseBlackText.text = youLoseByLifeText;
    }

    public void SetYouHaveCrashedText() {
        loseWhiteText.text = youCrashedText;
        loseBlackText.text = youCrashedText;
    }
}
