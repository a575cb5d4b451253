/*
 * Handles a dude's bomb placing and power-up pickups. Local input drops a bomb on the nearest grid
 * cell when a slot is free and the cell has no active bomb. PlaceBomb and CollectPowerUp are
 * public so network messages can replay them. The OnPlaceBomb and OnCollectPowerUp events fire
 * only for locally made actions. Pause and Resume gate input through IPauseable.
 */
using UnityEngine;
using System;

public class PlayerAction : MonoBehaviour, IPauseable
{
    public AudioClip pickingUpSound;
    /// <summary>
    /// The stats slots, range and time start at their Inspector values and are raised or shortened
    /// by power-ups.
    /// </summary>
    public int slots;
    public int range;
    public float time;

    public Action<BombScript> OnPlaceBomb;
    public Action<PowerUp> OnCollectPowerUp;

    private PlayerMovement playerMovement;
    private PlayerHealthScript health;
    private BombPoolerScript bombpooler;

    private bool pause;

    void Awake()
    {
        playerMovement = GetComponent<PlayerMovement>();
        health = GetComponent<PlayerHealthScript>();
        bombpooler = GetComponent<BombPoolerScript>();
    }

    // Update is called once per frame
    void Update()
    {
        if (pause)
        {
            return;
        }

        if (CustomInput.GetButtonUp("PlaceBomb") && CanPlaceBomb())
        {
            // Snaps to the cell on the ground: (2.6, 0.8, -1.3) becomes (3, 0, -1). Mathf.Round
            // sends a halfway value to the even integer, so 2.5 becomes 2.
            Vector3 pos = transform.position;
            pos.x = Mathf.Round(pos.x);
            pos.z = Mathf.Round(pos.z);
            pos.y = 0;

            foreach (GameObject item in bombpooler.pooledObjects)
            {
                if (!item.activeInHierarchy)
                {
                    continue;
                }

                // An active bomb already in this cell stops placement, without counting a bomb or
                // raising the event.
                if (item.transform.position == pos)
                {
                    return;
                }
            }
            
            GameResults.placedBombs++;
            BombScript bomb = PlaceBomb(pos, 0);

            if (OnPlaceBomb != null)
            {
                OnPlaceBomb(bomb);
            }
        }
    }

    public BombScript PlaceBomb(Vector3 pos, float timeDelta)
    {
        GameObject bomb = bombpooler.GetPooledObject();
        BombScript bombScript = bomb.GetComponent<BombScript>();
        
        // A fuse of time minus timeDelta lets a caller shorten it; every call shown passes 0.
        bombScript.time = time - timeDelta;
        bombScript.range = range;
        // The owner is set so damage messages can name the participant who placed the bomb.
        bombScript.owner = gameObject;

        bomb.transform.position = pos;
        bomb.SetActive(true);

        return bombScript;
    }

    bool CanPlaceBomb()
    {
        int activeBombCount = 0;
        foreach (GameObject bomb in bombpooler.pooledObjects)
        {
            if (bomb.activeInHierarchy)
                activeBombCount++;
        }
        // Active pooled bombs count as used slots. With 2 slots and 1 active bomb, placing is
        // allowed.
        return slots > activeBombCount; //If current bombcount is less than max allowed bombs
    }

    void OnTriggerEnter(Collider other)
    {
        // Only the live dude tagged "Player" picks up by touch; other dudes gain power-ups only
        // through CollectPowerUp calls.
        if (health.health == 0 || tag != "Player")
        {
            return;
        }

        if (other.tag == "PowerUp" &&
            other.gameObject.activeInHierarchy)
        {
            PowerUp powerUp = other.GetComponent<PowerUp>();
            CollectPowerUp(powerUp.type);

            if (OnCollectPowerUp != null)
            {
                // The event is raised before SetInaktive is sent, while the power-up's position is
                // still the one receivers look for.
                OnCollectPowerUp(powerUp);
            }

            other.SendMessage("SetInaktive");
        }
    }

    public void CollectPowerUp(PowerUps itemType)
    {
        if (tag == "Player")
        {
            GameResults.collectedItems ++;
        }

        AudioSource.PlayClipAtPoint(pickingUpSound, transform.position, 0.1f);

        switch (itemType)
        {
            case PowerUps.extra_slot:
                slots++;
                break;
            case PowerUps.range:
                range++;
                break;
            case PowerUps.speed:
                playerMovement.movespeed++;
                break;
            case PowerUps.time:
                // Each time power-up cuts the fuse by 0.5 s, down to 1 s at least: 3 becomes 2.5,
                // and 1.2 becomes 1.
                time = Mathf.Clamp(time - 0.5f, 1, float.MaxValue);
                break;
        }
    }

    public void Pause()
    {
        pause = true;
    }

    public void Resume()
    {
        pause = false;
    }
}
