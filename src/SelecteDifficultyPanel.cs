/*
 * Drives the main-menu difficulty screen. Start wires each serialized button list to its action,
 * then turns on one randomly chosen difficulty panel. Every button in a list does the same thing,
 * so duplicate buttons across layouts behave alike.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SelecteDifficultyPanel : MonoBehaviour
{
    [SerializeField]
    List<MaskChildController> difficultyPanels;
    [SerializeField]
    List<Button> easyButtons;
    [SerializeField]
    List<Button> mediumButtons;
    [SerializeField]
    List<Button> hardButtons;
    [SerializeField]
    List<Button> backToMenuButtons;
    [SerializeField]
    GameObject mainMenuPanel;
    [SerializeField]
    GameObject difficultyPanel;

    void Start()
    {
        foreach (Button backToMenuButton in backToMenuButtons)
        {
            // Back buttons only swap panel visibility, returning to the main menu without loading
            // a scene.
            backToMenuButton.onClick.AddListener(() =>
            {
                difficultyPanel.SetActive(false);
                mainMenuPanel.SetActive(true);
            });
        }
        
        foreach (Button easyButton in easyButtons)
        {
            easyButton.onClick.AddListener(() =>
            {
                // Order matters here: the difficulty is stored on the singleton before LoadScene
                // replaces the current scene.
                GameManager.Instance.GameDifficulty = GameDifficulty.Easy;
                SceneManager.LoadScene("GameScene");
            });
        }

        foreach (Button mediumButton in mediumButtons)
        {
            mediumButton.onClick.AddListener(() =>
            {
                GameManager.Instance.GameDifficulty = GameDifficulty.Medium;
                SceneManager.LoadScene("GameScene");
            });
        }

        foreach (Button hardButton in hardButtons)
        {
            hardButton.onClick.AddListener(() =>
            {
                GameManager.Instance.GameDifficulty = GameDifficulty.Hard;
                SceneManager.LoadScene("GameScene");
            });
        }

        // Integer Random.Range excludes the upper bound, so the index falls in 0..Count-1. With
        // three panels, one of 0, 1 or 2 is picked, and exactly that panel gets Init(true) while
        // the rest get Init(false).
        int index = Random.Range(0, difficultyPanels.Count);
        
        for (int i = 0; i < difficultyPanels.Count; i++)
        {
            if (i == index)
            {
                difficultyPanels[i].Init(true);
            }
            else
            {
                difficultyPanels[i].Init(false);
            }
        }
    }
}
