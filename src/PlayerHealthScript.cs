/*
 * Tracks a character's health and runs its death sequence. The damage methods lower health and
 * call the OnHit coroutine for sound and vibration, while Update checks health every frame. On the
 * first frame at zero health it disables movement and action, starts the dead animation and
 * reports the death to the game controller by tag. Later frames handle the fall sound and the
 * timed sink and deactivation. Pause and Resume toggle a flag that makes the bomb and zombie
 * damage paths ignore hits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerHealthScript : MonoBehaviour, IPauseable {

    /// <summary>
    /// Raised only by the bomb damage path, which passes the bomb and a fixed amount of 1.
    /// </summary>
    public Action<BombScript, float> OnTakeDamage;

    /// <summary>
    /// With the default of 1, a single bomb hit takes health to 0.
    /// </summary>
    public float health = 1f;                   
    /// <summary>
    /// Seconds from the start of the dead phase until the object is deactivated; sinking starts at
    /// half of it, e.g. 2.5 s for the default 5.
    /// </summary>
    public float resetAfterDeadTime = 5f;                                 
    public AudioClip hitClip;
    public AudioClip fallClip;

    GameControllerScript gameController;

    Animator anim;                              // Reference to the animator component.
    HashIDs hash;
    GameObject dudeBody;
    PlayerMovement playerMovement;
    PlayerAction playerAction;
    SceneFadeInOut sceneFadeInOut;

    float timer;                                // A timer for counting up to the reset.
    bool playerDead;
    bool playedFallSound;
    bool paused;

    void Awake() {
        // Setting up the references.
        anim = GetComponent<Animator>();
        dudeBody = transform.FindChild("body").gameObject;
        playerMovement = GetComponent<PlayerMovement>();
        playerAction = GetComponent<PlayerAction>();
        // Awake needs scene objects tagged GameController and Fader that carry these components.
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameControllerScript>();
        hash = GameObject.FindGameObjectWithTag("GameController").GetComponent<HashIDs>();
        sceneFadeInOut = GameObject.FindGameObjectWithTag("Fader").GetComponent<SceneFadeInOut>();
    }

    // very simple health implementation. No consideration of blood, arms or feet being cut off...
    void Update () {
        // If health is 0 or less...
        if(health <= 0f) {
            // playerDead splits death into one frame of setup, then repeated dead-state handling
            // and reset timing on every later frame.
            if(!playerDead) {
                PlayerDying();
            } else {
                PlayerDead();
                LevelReset();
            }
        }
    }

    void PlayerDying() {
        playerDead = true;
        playerAction.enabled = false;
        playerMovement.enabled = false;
        anim.SetBool (hash.deadBool, true);
        if(tag == "Player") {
            gameController.PlayerDied();
        } else {
            gameController.OpponentDied();
        }
    }

    void PlayerDead() {
        // deadBool is cleared as soon as layer 0 reaches the dying state, so it stays set only
        // until that state is entered.
        if(anim.GetCurrentAnimatorStateInfo(0).nameHash == hash.dyingState) {
             anim.SetBool(hash.deadBool, false);
        }
        // sobald er ein bisschen zusammensackt, einen Ton abspielen.
        if(anim.GetFloat(hash.bodyFall) > 0.5f && !playedFallSound) {
            // The flag makes the fall clip play once, at half volume, the first frame the
            // animator's bodyFall value passes 0.5.
            playedFallSound = true;
            AudioSource.PlayClipAtPoint(fallClip, transform.position, 0.5f);
        }
        anim.SetFloat(hash.speedFloat, 0f);
        audio.Stop();
    }

    // The body sinks after half of resetAfterDeadTime and is deactivated once the timer exceeds it.
    void LevelReset() {
        // Add the time since Update was last called to the timer.
        timer +=  Time.deltaTime;
        if(timer >= resetAfterDeadTime * 0.5f) {
            // Moves 0.01 units per frame rather than per second, so the sinking speed depends on
            // frame rate.
            transform.position += Vector3.down * 0.01f;
        }
        if(timer >= resetAfterDeadTime) {
            gameObject.SetActive(false);
        }
    }

    void TakeDamage(BombScript bomb) {
        if(paused) return;
        // This path damages only the object tagged Player, always by 1, and clamps health at 0
        // before counting a kill or hit in GameResults.
        if(tag == "Player") {
            health -= 1f;
            if(health <= 0f) {
                health = 0f;
                if(tag == "Player") {
                    GameResults.ownKill++;
                } else {
                    GameResults.kills++;
                }
            } else {
                if(tag == "Player") {
                    GameResults.ownHit++;
                } else {
                    GameResults.hits++;
                }
            }
            if(OnTakeDamage != null)
                OnTakeDamage(bomb, 1f);
            StartCoroutine(OnHit());
        }
    }

    /// <summary>
    /// Any tag takes damage here; e.g. health 1 and damage 0.4 leaves 0.6 and counts a hit, while
    /// damage 1.2 clamps to 0 and counts a kill.
    /// </summary>
    public void TakeDamageByZombie(float damage) {
        if(paused) return;
        health -= damage;
        if(health <= 0) {
            health = 0;
            if(tag == "Player") {
                GameResults.ownKill++;
            } else {
                GameResults.kills++;
            }
        } else {
            if(tag == "Player") {
                GameResults.ownHit++;
            } else {
                GameResults.hits++;
            }        
        }
        StartCoroutine(OnHit());
    }

    /// <summary>
    /// Checks no pause flag and records nothing in GameResults; health is floored at 0, so 1 minus
    /// 1.5 gives 0.
    /// </summary>
    public void TakeDamage(float damage) {
        health -= damage; 
        health = Mathf.Max(health, 0f);
        StartCoroutine(OnHit());
    }

    IEnumerator OnHit() {
        // Hits after death give no sound or vibration. The coroutine never yields, so all of it
        // runs inside the StartCoroutine call.
        if(playerDead) yield break;
        AudioSource.PlayClipAtPoint (hitClip, transform.position);
        if(tag == "Player" && Options.vibration)        
            Handheld.Vibrate();
    }

    /// <summary>
    /// Only the bomb and zombie damage methods read paused.
    /// </summary>
    public void Pause() {
        paused = true;
    }

    public void Resume() {
        paused = false;
    }

}
