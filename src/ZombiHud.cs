using UnityEngine;
using UnityEngine.UI;

public class ZombiHud : MonoBehaviour
{

    private Image live;

    private Text points;
    private PlayerHealthScript playerHealth;

    // Start is called before the first frame update
    void Start()
    {
        live = transform.FindChild("live").GetComponent<UnityEngine.UI.Image>();
        points = transform.FindChild("points").GetComponent<UnityEngine.UI.Text>();
        playerHealth = GameObject.FindGameObjectWithTag("Player").GetComponent<PlayerHealthScript>();
    }

    // Update is called once per frame
    void Update()
    {
        points.text = GameResults.gameScore.ToString();
        // fillAmount is clamped to 0..1, so health is read as a fraction: 0.5 fills half the bar,
        // 2 fills it whole.
        live.fillAmount = playerHealth.health;
    }
}
