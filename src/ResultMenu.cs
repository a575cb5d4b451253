using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the end-of-game statistics by counting each one up from zero in turn, with the game score
/// counting up alongside. Awake submits the results to Google Play. Update advances the counters
/// only while the fader is not fading. It plays a point sound as the displayed numbers change and
/// fades to the main menu when the score timer reaches 3.
/// </summary>
public class ResultMenu : MonoBehaviour
{
    public AudioClip pointSound;
    public int countTime = 2;
    /// <summary>
    /// Number of frames between point sounds while the numbers are changing.
    /// </summary>
    public int soundUpdateRate = 2;

    float kills;
    float hits;
    float boxes;
    float items;
    float placedBombs;
    float chainOfBombs;
    float gameScore;
    Text pointText;
    Text scoreText;

    float scoreTimer;
    float pointTimer;

    SceneFadeInOut fader;

    int nextSoundUpdate;

    CountState state;
    enum CountState
    {
        kills,
        hits,
        boxes,
        items,
        bombs,
        chains
    }

    void Awake()
    {
        fader = GameObject.FindGameObjectWithTag("Fader").GetComponent<SceneFadeInOut>();
        pointText = transform.FindChild("points").GetComponent<Text>();
        scoreText = transform.FindChild("gamescore").GetComponent<Text>();
        nextSoundUpdate = soundUpdateRate;
        GameSettings.SubmitToGooglePlay();
    }

    void Update()
    {
        // Checked before the timers advance, so the fade starts the frame after scoreTimer reaches
        // 3. The rest of this Update still runs.
        if (scoreTimer >= 3f)
        {
            fader.EndScene(Scenes.MainMenu);
            enabled = false;
        }

        if (!fader.isFading)
        {
            // scoreTimer gains 1 every countTime seconds. With countTime 2, the score reaches full
            // at 2 s and the scene ends at 6 s of non-fading time.
            scoreTimer += Time.deltaTime / countTime;
            // pointTimer runs six times faster, since CountState has six names. With countTime 2,
            // each stat takes about 0.33 s and all six finish in 2 s.
            pointTimer += Time.deltaTime / countTime * System.Enum.GetNames(typeof(CountState)).Length;

            switch (state)
            {
                case CountState.kills:
                    // Mathf.Lerp clamps t to 0 to 1, so a pointTimer a little past 1 still shows
                    // the exact total.
                    kills = Mathf.Lerp(0f, GameResults.kills, pointTimer);
                    if (pointTimer >= 1f)
                    {
                        pointTimer = 0f;
                        state = CountState.hits;
                    }
                    break;
                case CountState.hits:
                    hits = Mathf.Lerp(0f, GameResults.hits, pointTimer);
                    if (pointTimer >= 1f)
                    {
                        pointTimer = 0f;
                        state = CountState.boxes;
                    }
                    break;
                case CountState.boxes:
                    boxes = Mathf.Lerp(0f, GameResults.destroyedBoxes, pointTimer);
                    if (pointTimer >= 1f)
                    {
                        pointTimer = 0f;
                        state = CountState.items;
                    }
                    break;
                case CountState.items:
                    items = Mathf.Lerp(0f, GameResults.collectedItems, pointTimer);
                    if (pointTimer >= 1f)
                    {
                        pointTimer = 0f;
                        state = CountState.bombs;
                    }
                    break;
                case CountState.bombs:
                    placedBombs = Mathf.Lerp(0f, GameResults.placedBombs, pointTimer);
                    if (pointTimer >= 1f)
                    {
                        pointTimer = 0f;
                        state = CountState.chains;
                    }
                    break;
                case CountState.chains:
                    // Chains is the final stage and never advances.
                    chainOfBombs = Mathf.Lerp(0f, GameResults.destroyedBombs, pointTimer);
                    break;
            }

            gameScore = Mathf.Lerp(0f, GameResults.gameScore, scoreTimer);
        }

        bool playSound = false;
        string text = string.Empty;
        text += "Kills: " + Mathf.RoundToInt(kills);
        text += "\nHits: " + Mathf.RoundToInt(hits);
        text += "\nBoxes: " + Mathf.RoundToInt(boxes);
        text += "\nItems: " + Mathf.RoundToInt(items);
        text += "\nPlaced Bombs: " + Mathf.RoundToInt(placedBombs);
        text += "\nChain of Bombs: " + Mathf.RoundToInt(chainOfBombs);
        string score = "GameScore: " + Mathf.RoundToInt(gameScore);

        nextSoundUpdate--;
        // Counts down one per frame. A sound plays only when the new text differs from what is
        // shown and the counter has run out. The counter then resets, so there is at most one
        // sound every soundUpdateRate frames.
        if (nextSoundUpdate <= 0)
        {
            if (pointText.text != text || scoreText.text != score)
            {
                playSound = true;
                nextSoundUpdate = soundUpdateRate;
            }
        }
        pointText.text = text;
        scoreText.text = score;
                
        if (playSound) {
            AudioSource.PlayClipAtPoint(pointSound, transform.position, .125f);
        }
    }
}
