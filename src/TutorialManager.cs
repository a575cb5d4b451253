using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// Runs the tutorial as a fixed chain of steps. It advances through the guide bubbles and marked
/// points in order, and each step waits for a tap or for the player to reach a point.
/// </summary>
public class TutorialManager : MonoBehaviour, IPauseable
{
    public MarkedPoint[] markedPoints;

    private Animator anim;                  //  animator of guide model
    private HashIDs hash;                   //  hash of parameters of guide model animation
    private int currentGuid = -1;           //  index of current guide's bubble
    private int currentPoint = -1;          //  index of current marked point
    private SceneFadeInOut fader;           //  script for smooth scene switching 
    private Transform bubbles;              //  gameobject of parent of guides bubbles
    private PlayerMovement playerMove;      //  script of player movement
    private PlayerAction playerAction;      //  script of player action
    private PlayerHealthScript playerHealth;//  script of player health
    private Image bubble;
    /// <summary>
    /// This stays true while a finger is down, so a single touch is never counted as two taps.
    /// </summary>
    private bool taped = false;             //  helping boolean to not have trigger one even at two frames
    private bool pause = false;

	// initialize parameters and setup whole tutorial <Coroutine>
    IEnumerator Start()
    {
        // setup references
        anim = GetComponent<Animator>();
        // Scene objects tagged "GameController", "Fader" and "Player" must exist before this runs.
        // Otherwise these lookups throw.
        hash = GameObject.FindGameObjectWithTag("GameController").GetComponent<HashIDs>();
        bubbles = transform.FindChild("bubbles");
        fader = GameObject.FindGameObjectWithTag("Fader").GetComponent<SceneFadeInOut>();
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        playerMove = player.GetComponent<PlayerMovement>();
        playerAction = player.GetComponent<PlayerAction>();
        playerHealth = player.GetComponent<PlayerHealthScript>();

        // Do each part of the tutorial
        yield return StartCoroutine(InitalTutorial());
        // Each part runs to completion before the next one starts, and the bubble and point
        // indexes carry over between them.
        yield return StartCoroutine(MoveTutorial());
        yield return StartCoroutine(PlaceBombTutorial());
        yield return StartCoroutine(CollectPowerUp());
        yield return StartCoroutine(FinishTutorial());
        // Leaving the tutorial always goes to the results scene.
        fader.EndScene(Scenes.GameResults);
    }

    #region Tutorial

    // introduction and inicial setup <language depenency>
    IEnumerator InitalTutorial()
    {
        // disable unnecesary scripts
        playerMove.enabled = false;
        // Movement and bomb placing are enabled only during the steps that need them.
        playerAction.enabled = false;

        // wait a while and turn on first guid
        yield return new WaitForSeconds(1);
        // The first call moves the index from -1 to 0 and shows the first bubble.
        NextGuid();

        // fade in
        ShowGuid();

        // waitForTap
        yield return StartCoroutine(WaitForTap());
    }

    // forward through bubbles by index
    void NextGuid() 
    {
        // At the last bubble this does nothing, so further calls keep showing the final one. The
        // number of NextGuid calls must match the child order under "bubbles".
        if (currentGuid < bubbles.childCount - 1)
        {
            // With an index of -1, no bubble is active yet, so there is nothing to hide.
            if (currentGuid >= 0)
                bubbles.GetChild(currentGuid).gameObject.SetActive(false);
            // Children of "bubbles" are shown one at a time, in hierarchy order.
            currentGuid++;
            bubbles.GetChild(currentGuid).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Tutorial to movement by three touches and bring the player to four marked points
    /// </summary>
    IEnumerator MoveTutorial()
    {
        // Go trough first three guidiers <Language dependency>
        NextGuid();
        // Each NextGuid call is paired with one tap, and the order follows the bubble children one
        // for one.
        yield return StartCoroutine(WaitForTap());
        NextGuid();
        yield return StartCoroutine(WaitForTap());
        NextGuid();
        yield return StartCoroutine(WaitForTap());
        
        // hide guide
        HideGuid();

        // allow player to move
        playerMove.enabled = true;

        // do four times
        for (int i = 0; i < 4; i++)
        {
            // create new marked point
            MarkedPoint current = NextMarkedPoint();
            // Four points are used here. Together with the three points that come later, the
            // markedPoints array needs at least seven entries to use distinct points.
            current.SetActive(true);

            // wait till you move to point
            yield return StartCoroutine(MoveToMarkedPoint(current));

            // hide
            current.SetActive(false);
        }

        // disable movement
        playerMove.enabled = false;
    }

    /// <summary>
    /// Tutorial for placing a bomb. Contains two steps - place and explode
    /// </summary>
    IEnumerator PlaceBombTutorial()
    {
        // Change the guidier and show him <Language dependency>
        NextGuid();
        ShowGuid();
        yield return new WaitForSeconds(.5f);
        yield return StartCoroutine(WaitForTap());

        // <Language dependency>
        NextGuid();
        yield return StartCoroutine(WaitForTap());
        NextGuid();
        yield return StartCoroutine(WaitForTap());
        NextGuid();
        yield return StartCoroutine(WaitForTap());
        NextGuid();
        yield return StartCoroutine(WaitForTap());
        
        // hide guidier
        HideGuid();

        // create new marked point and let player move to it
        MarkedPoint current = NextMarkedPoint();
        current.SetActive(true);
        playerMove.enabled = true;
        yield return StartCoroutine(MoveToMarkedPoint(current));

        // disable everything
        playerMove.enabled = false;
        current.SetActive(false);
        playerAction.enabled = true;
        // The player is given a single bomb slot for this step.
        playerAction.slots = 1;

        // wait for player to place bomb
        anim.SetBool(hash.placeBomb, true);
        // Waits for the button release, so the bomb is placed before placing is switched off
        // again.
        while (!CustomInput.GetButtonUp("PlaceBomb"))
        {
            yield return 0;
        }

        // disable placing
        anim.SetBool(hash.placeBomb, false);
        playerAction.enabled = false;

        // search for new instance of bomb
        BombScript bomb = null;
        // The bomb appears only on a later frame, so the search repeats at the end of each frame
        // until one exists. If no bomb ever appears, this never finishes.
        while (true)
        {
            // wait until end of frame for script to place bomb
            yield return new WaitForEndOfFrame();
            bomb = FindObjectOfType<BombScript>();

            // if you find any bomb stop searching
            if (bomb != null)
            {
                break;
            }
        }
        // stop bomb timer
        bomb.StopAllCoroutines();

        // show guide
        ShowGuid();
        NextGuid();
        yield return new WaitForSeconds(.5f);
        yield return StartCoroutine(WaitForTap());
        
        // hide guide
        HideGuid();

        // create new marked point and let player move there so he will walk in rest
        playerMove.enabled = true;
        current = NextMarkedPoint();
        current.SetActive(true);
        yield return StartCoroutine(MoveToMarkedPoint(current));
        playerMove.enabled = false;
        current.SetActive(false);

        // start timer
        bomb.StartCoroutine("Timer");
        // Setting a time of 1 makes the explosion happen soon after the timer restarts. The 1.5 s
        // wait below covers it.
        bomb.time = 1f;// force explosion

        // wait for a while
        yield return new WaitForSeconds(1.5f);
    }

    /// <summary>
    /// Turorial for power up catching
    /// </summary>
    IEnumerator CollectPowerUp()
    {

        // Language dependency
        ShowGuid();
        NextGuid();
        yield return new WaitForSeconds(.5f);
        yield return StartCoroutine(WaitForTap());

        // <Language dependency>
        NextGuid();
        yield return StartCoroutine(WaitForTap());
        NextGuid();
        yield return StartCoroutine(WaitForTap());
        NextGuid();
        yield return StartCoroutine(WaitForTap());

        // hide and create marked point
        HideGuid();
        MarkedPoint current = NextMarkedPoint();
        current.SetActive(true);
        playerMove.enabled = true;
        yield return StartCoroutine(MoveToMarkedPoint(current));
        playerMove.enabled = false;
        current.SetActive(false);
    }

    // final part of tutorial <Language dependency>
    IEnumerator FinishTutorial()
    {
        NextGuid();
        ShowGuid();
        yield return new WaitForSeconds(.5f);
        
        yield return StartCoroutine(WaitForTap());
        NextGuid();
        yield return StartCoroutine(WaitForTap());
        NextGuid();
        yield return StartCoroutine(WaitForTap());
        NextGuid();
        yield return StartCoroutine(WaitForTap());
        NextGuid();
        yield return StartCoroutine(WaitForTap());
        NextGuid();
        // Two steps are taken without a tap, so one bubble is skipped.
        NextGuid();
        yield return StartCoroutine(WaitForTap());

        HideGuid();
    }
    #endregion

    // <returns>current marked point</returns>
    MarkedPoint GetCurrentMarkedPoint()
    {
        // This throws if no NextMarkedPoint call has happened yet, because the index starts at -1.
        return markedPoints[currentPoint];
    }

    // <returns>next marked point from array</returns>
    MarkedPoint NextMarkedPoint()
    {
        // At the last entry the same point is returned again, rather than going out of range.
        if (currentPoint < markedPoints.Length - 1)
        {
            currentPoint++;
        }
        return GetCurrentMarkedPoint();
    }

    #region FadeInOut
    // hide bubbles
    void HideGuid()
    {
        anim.SetBool(hash.show, false);
    }

    // show bubbles
    void ShowGuid()
    {
        anim.SetBool(hash.show, true);
    }
    #endregion

    #region Coroutines
    /// <summary>
    /// Wait until you tap on screen
    /// </summary>
    IEnumerator WaitForTap()
    {
        // While paused, taps are ignored, and the tapped flag keeps its value.
        while (true)
        {
            // disable if paused
            if (pause)
            {
                yield return 0;
                continue;
            }

            // if you contact with some touch
            if (Input.touchCount > 0)
            {
                // and the touch is a new one, so taped
                if (!taped)
                {
                    // The flag stays set after returning. The next WaitForTap call therefore needs
                    // the finger lifted first, so one held touch cannot pass several steps.
                    taped = true;
                    break;
                }
            }
            else
            {
                // if you are not contacting wiith any touch so disable this
                taped = false;
            }

            // continue next frame
            yield return 0;
        }
    }
    /// <summary>
    /// Wait until you move to a marked point
    /// </summary>
    /// <param name="markedPoint">marked point to move to</param>
    IEnumerator MoveToMarkedPoint(MarkedPoint markedPoint)
    {
        while (true)
        {
            // stop the guide animation once the player reached the point
            if (markedPoint.HasCollision())
            {
                anim.SetBool(hash.moveRight, false);
                anim.SetBool(hash.moveLeft, false);
                anim.SetBool(hash.moveUp, false);
                anim.SetBool(hash.moveDown, false);
                break;
            }
            else
            {
                // else load direction between marked point and player
                Vector3 moveDir = playerMove.transform.position - markedPoint.transform.position;
                // Height is ignored, and only the larger horizontal component is kept, so the
                // guide points in one of four directions.
                moveDir.y = 0;
                if (Mathf.Abs(moveDir.x) > Mathf.Abs(moveDir.z))
                    moveDir.z = 0;
                else
                    moveDir.x = 0;
                moveDir.Normalize();

                // setup animation
                anim.SetBool(hash.moveRight, moveDir.x < 0);
                anim.SetBool(hash.moveLeft, moveDir.x > 0);
                anim.SetBool(hash.moveUp, moveDir.z < 0);
                anim.SetBool(hash.moveDown, moveDir.z > 0);
            }

            // go to next frame
            yield return 0;
        }
    }
    #endregion

    #region IPausable
    // Pause the game
    public void Pause()
    {
        pause = true;
    }

    // Resume the game
    public void Resume()
    {
        pause = false;
    }
    #endregion
}
