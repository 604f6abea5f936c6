/*
 * Keeps the chosen difficulty across scene loads and turns it into a movement speed and a
 * points-per-second rate. The high score lives in PlayerPrefs, so it survives restarts.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {

    private static GameManager instance;
    public GameDifficulty GameDifficulty;

    public static GameManager Instance {
        get {
            return instance;
        }
        private set {
            instance = value;
        }
    }

    public float GameVelocity => DifficultyVelocity();
    public float GamePointsMultiplier => DifficultyPoints();

    public int HighScore {
        get {
            // Returns 0 when nothing has been saved yet.
            return PlayerPrefs.GetInt("PP_highScore", 0);
        }
        set {
            PlayerPrefs.SetInt("PP_highScore", value);
        }
    }

    private void Awake() {
        // The first instance survives scene loads; any later one, such as a copy in a reloaded
        // scene, destroys itself so Instance keeps the original.
        if (Instance != null) {
            Destroy(gameObject);
            return;
        }

        Instance = this;
        DontDestroyOnLoad(gameObject);
    }

    private float DifficultyVelocity() {
        switch (GameDifficulty) {
            case GameDifficulty.Easy: return 1;
            case GameDifficulty.Medium: return 2.5f;
            case GameDifficulty.Hard: return 5;

            // Any value outside the three cases falls back to the Medium speed.
            default: return 2.5f;
        }
    }

    private float DifficultyPoints() {
        switch (GameDifficulty) {
            case GameDifficulty.Easy: return 0.25f;
            case GameDifficulty.Medium: return 1;
            case GameDifficulty.Hard: return 1.25f;

            // Example: Easy earns 0.25 points per second, so a minute of play scores 15.
            default: return 1;
        }
    }
}
