/*
 * Sets up the main menu on start. It writes the stored high score into every score text and makes
 * each play button hide the main panel and show the difficulty panel. It then picks one masked
 * panel at random to animate and initializes the rest as disabled.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

//Controls the menu panels and buttons parameters
public class MenuController : MonoBehaviour
{
    [SerializeField] private List<Button> playButtons;
    [SerializeField] private List<TextMeshProUGUI> highScoreTexts;
    [SerializeField] private List<MaskChildController> mainMenuPanels;
    [SerializeField] private GameObject mainMenuPanel;
    [SerializeField] private GameObject difficultyPanel;
    [SerializeField] private string gameSceneName;

    // Start is called before the first frame update
    private void Start()
    {
        var highScore = GameManager.Instance.HighScore.ToString();

        foreach (TextMeshProUGUI text in highScoreTexts)
        {
            text.text = "HIGH SCORE\n" + highScore;
        }

        foreach (Button button in playButtons)
        {
            button.onClick.AddListener(() =>
            {
                mainMenuPanel.SetActive(false);
                difficultyPanel.SetActive(true);
            });
        }

        // The integer Range excludes its upper bound, so exactly one valid index is chosen and
        // every other panel is turned off.
        int index = Random.Range(0, mainMenuPanels.Count);

        for (int i = 0; i < mainMenuPanels.Count; i++)
        {
            if (i == index)
            {
                mainMenuPanels[i].Init(true);
            }
            else
            {
                mainMenuPanels[i].Init(false);
            }
        }
    }
}
