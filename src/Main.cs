/*
 * Runs the farm game loop each frame. It finds the plot nearest the player, lets keys 1 to 3 plant
 * an empty plot in range and E harvest a ripe one, then lets the carried crop be sent with 1 or 3
 * near the map origin. Once MapData reports every allowed plot finished and nothing is carried, it
 * writes a letter whose outcome depends on how crops were sent, and it updates the child count.
 * Space then resets the map and the mouse and raises the plot quota, or returns to the title
 * screen on game over. Other scripts use the singleton's spriteOrientation to billboard sprites.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Main : MonoBehaviour {

    public GameObject m_interactButton;
    public ShowHideButton m_showHideInteractButton;
    public ShowHideButton m_cropHint;
    public ShowHideButton m_harvestButton;
    public ShowHideButton m_carryButton;
    public ShowHideButton m_dropButton;
    public ShowHideButton m_send;
    public GameObject m_camera;
    public Image m_wantedImage;
    public Sprite[] m_wantedSprites;
    /// <summary>
    /// True from a harvest until the crop is sent. While it is set, no other plot can be harvested.
    /// </summary>
    private bool m_isCarrying = false;
    private MapData m_mapData;
    public Player m_player;
    public GameObject m_letter;
    public Text m_letterText;
    public SourisBehaviour m_mouse;
    public Audio m_audio;
    private bool m_gameOver = false;
    public Animation m_letterBox;
    /// <summary>
    /// Counts crops sent with key 3 during the current round. The count is cleared when the next
    /// round starts.
    /// </summary>
    private int m_sentToFamily = 0;
    /// <summary>
    /// Sums the carrying factors of crops sent with key 1 during the current round.
    /// </summary>
    private float m_sentToGod = 0f;
    /// <summary>
    /// Set to 1 when the harvested crop matched the plot's wanted type, and to 0.25 otherwise.
    /// </summary>
    private float m_carryingFactor = 1.0f;
    public Timer m_firstTimeTimer = new Timer();
    private bool m_firstTime = true;

    private static Main ms_instance = null;
    /// <summary>
    /// Number of plots allowed this round. It is pushed into MapData and grows by 2 each round,
    /// capped at 24, which is the default 5 by 5 grid minus the house cell.
    /// </summary>
    private int m_maxField = 5;
    /// <summary>
    /// Children to feed. The end-of-round letter compares this with the crops sent to the family.
    /// </summary>
    private int m_childCount = 1;
    public static Main get()
    {
        return ms_instance;
    }

    void Awake()
    {
        ms_instance = this;
    }

	// Use this for initialization
	void Start () {
        m_mapData = MapData.get();
        m_letterText.text = "Walter my dear,\n\nTimes are hard down here, but I'm sure every thing is going to be ok. I just saw the doctor this morning, and Walter Junior will arrive on time if you send me enough vegetables (1 should be plenty for now).\n\nI hope we'll be together soon.\n\n\nYour love, Louise";
        m_letter.SetActive(true);
        // Replaces MapData's own default quota of 15 with this class's starting value of 5.
        m_mapData.m_maxField = m_maxField;
    }
	
	// Update is called once per frame
	void Update () {
        // m_mouse.m_paused is cleared 7.5 s after the opening letter is dismissed with space.
        // After that, this block is skipped for the rest of the scene.
        if(m_firstTime == true)
        {
            if(m_letter.activeInHierarchy)
            {
                if (Input.GetKeyUp("space"))
                {
                    m_letter.SetActive(false);
                    m_firstTimeTimer.start(7.5f);
                }
            }
            m_firstTimeTimer.step();
            if(m_firstTimeTimer.isEndedOnce())
            {
                m_mouse.m_paused = false;
                m_firstTime = false;
            }
        }
        bool showHideInteractButton = false;
        bool showHideHarvestButton = false;
        // getNearestField turns the player's world position into grid indices. doesFieldExists
        // then rejects out-of-grid cells and the house cell before any array is indexed.
        Vec2i nearestField = m_mapData.getNearestField(m_player.transform.position);
        if(m_mapData.doesFieldExists(nearestField))
        {
            if(m_mapData.isFieldEnabled(nearestField.x, nearestField.y))
            {
                Field field = m_mapData.getField(nearestField.x, nearestField.y).GetComponent<Field>();

                Vector3 dist = (field.transform.position - m_player.transform.position);
                float distToField = dist.sqrMagnitude;
                // The squared distance is compared, so the range is 4 world units.
                if (distToField < 16)
                {
                    if(field.m_planted == CropType.none)
                    {
                        m_interactButton.transform.position = field.transform.position + new Vector3(0, 0.5f, 0);
                        spriteOrientation(m_interactButton.transform);
                        showHideInteractButton = true;
                        if (Input.GetKey("1"))
                        {
                            field.plant(CropType.Turnip);
                            Audio.play(m_audio.plant);
                        }
                        else if (Input.GetKey("2"))
                        {
                            field.plant(CropType.Carrot);
                            Audio.play(m_audio.plant);
                        }
                        else if (Input.GetKey("3"))
                        {
                            field.plant(CropType.Strawberry);
                            Audio.play(m_audio.plant);
                        }

                    }
                    else if(m_isCarrying == false && field.isReadyToHarvest())
                    {
                        // The harvest prompt is placed only for a ripe plot while nothing is
                        // carried. It is shown only when the plot still has living crops; a fully
                        // dead plot just has its basket hidden.
                        m_harvestButton.transform.parent.position = field.transform.position + new Vector3(0, 0.5f, 0);
                        spriteOrientation(m_harvestButton.transform.parent);
                        if(field.isFullyDead() == false)
                        {
                            showHideHarvestButton = true;
                            if (Input.GetKey("e"))
                            {
                                Audio.play(m_audio.pop);
                                m_carryingFactor = 1;
                                // Harvesting a crop other than the one the plot wanted cuts its
                                // later value to a quarter when it is sent with key 1.
                                if(field.m_wanted != field.m_planted)
                                {
                                    m_carryingFactor = 0.25f;
                                }
                                field.harvest();
                                m_carryButton.show();
                                m_carryButton.m_image.sprite = m_wantedSprites[(int)(field.m_planted - 1)];
                                m_isCarrying = true;
                                showHideHarvestButton = false;
                                m_player.m_animator.SetBool("carrying", true);
                            }
                        }
                        else
                        {
                            field.hideBasketIcon();
                        }
                    }
                }               
            }
        }

        if(m_isCarrying == true)
        {
            m_dropButton.show();
            // The player's position is used directly as the offset from the world origin. With the
            // default grid the house cell is centred there, and a squared value under 25 means
            // within 5 units.
            Vector3 distHouse = m_player.transform.position;
            if (distHouse.sqrMagnitude < 25.0f)
            {
                m_send.show();
                bool done = false;
                // Key 1 adds the carrying factor to m_sentToGod, and key 3 adds one to
                // m_sentToFamily. Either key ends the carry and hides the carry, drop and send
                // prompts.
                if (Input.GetKey("1"))
                {
                    Audio.play(m_audio.cash);
                    m_sentToGod += m_carryingFactor;
                    done = true;                    
                }
                else if (Input.GetKey("3"))
                {
                    Audio.play(m_audio.bite);
                    m_sentToFamily += 1;
                    done = true;
                }
                if(done)
                {
                    m_letterBox.Play();
                    m_dropButton.hide();
                    m_carryButton.hide();
                    m_isCarrying = false;
                    m_player.m_animator.SetBool("carrying", false);
                    m_send.hide();
                }
            }
        }

        if (showHideInteractButton)
        {
            m_showHideInteractButton.show();
        }
        else
        {
            m_showHideInteractButton.hide();
        }

        if (showHideHarvestButton)
        {
            m_harvestButton.show();
        }
        else
        {
            m_harvestButton.hide();
        }
    
        spriteOrientation(m_wantedImage.transform.parent);
        spriteOrientation(m_carryButton.transform.parent);
        spriteOrientation(m_dropButton.transform.parent);
        spriteOrientation(m_send.transform.parent);
        // The letter text is built once, on the first frame the round is over with nothing
        // carried. While the letter is open, only the space branch below runs.
        if (m_mapData.allFinished() == true && m_isCarrying == false)
        {

            if(m_letter.activeInHierarchy == false)
            {
                int childrenNeed = 0;

                // Sales are truncated, so a matched send plus three mismatched ones (1 + 0.75 =
                // 1.75) count as 1.
                int vegetableSent = (int)m_sentToGod;
                int firstChildNumber = m_childCount;
                // Selling fewer than half the quota, for example 2 or fewer with 5 plots, takes
                // the bad path.
                if (vegetableSent < m_maxField * 0.5f) // BAD
                {
                    if(m_childCount > 1)
                    {
                        if(m_sentToFamily < m_childCount)
                        {
                            // Shortfall, e.g. 1 sent for 3 children gives 2 and leaves 1 child.
                            childrenNeed = m_childCount - m_sentToFamily;
                            m_childCount -= childrenNeed;
                        }
                           
                        // If more than one child is left after the starvation losses, one more is
                        // taken away. In that case the letter names any starved children, numbered
                        // from firstChildNumber + 1. Otherwise the round ends the game.
                        if (m_childCount > 1)
                        {
                            m_childCount -= 1;
                            childrenNeed += 1;
                            m_letterText.text = "Walter, some guy came to the house today and took one of our childs. I'm so scared, I don't know what to do.\n";
                            if (childrenNeed > 1)
                            {
                                for (int i = 1; i < childrenNeed; i++)
                                {
                                    m_letterText.text += "Junior " + (firstChildNumber + i) + " ";
                                }
                                m_letterText.text += " starved to death. Please send " + m_childCount + " vegetables if you want us to live.";
                            }
                            m_letterText.text += "\n\n\nLouise";
                        }
                        else
                        {
                            m_letterText.text = "Dear Sir,\n\n I am saddened to announce the death of your wife Louise";
                            // Total losses above 2 choose the plural wording.
                            if (childrenNeed > 2)
                            {
                                m_letterText.text += " and your childs.\n\n";
                            }
                            else
                            {
                                m_letterText.text += " and your child.\n\n";
                            }
                            m_letterText.text += "C. K.";
                            m_gameOver = true;
                        }
                    }
                    else
                    {
                        // With only one child, a bad round always ends the game, whatever was sent
                        // to the family.
                        m_letterText.text = "Dear Sir,\n\n I am saddened to announce the death of your wife Louise.\n\nC. K.";
                        m_gameOver = true;
                    }
                }
                else
                {
                    // In a good round, the child count becomes the number of crops sent to the
                    // family. One child with 3 sent gives childrenNeed 2 and 3 children. Two
                    // children with 0 sent gives a count of 0 and ends the game.
                    if (m_sentToFamily != m_childCount)
                    {
                        childrenNeed = m_sentToFamily - m_childCount;
                        m_childCount += childrenNeed;
                        if (m_childCount <= 0)
                        {
                            m_letterText.text = "Dear Sir,\n\n I am saddened to announce the death of your wife Louise.\nShe appeared to have starved to death.\n\nC. K.";
                            m_gameOver = true;
                        }
                        else if (childrenNeed > 0)
                        {
                            m_letterText.text = "Walter my dear,\n\nsay hello to our new child";
                            if (childrenNeed > 1)
                            {
                                m_letterText.text += "s ";
                            }
                            else
                            {
                                m_letterText.text += " ";
                            }
                            // New children are numbered from the old child count, so one child
                            // gaining two produces the names Junior 1 and Junior 2.
                            for (int i = 0; i < childrenNeed; i++)
                            {
                                m_letterText.text += "Junior " + (firstChildNumber + i) + " ";
                            }
                            m_letterText.text += "\nMore mouth to feed means more work for you, but it surely worth it! " + m_childCount + " vegetables should be enough.\n\nYour love, Louise";
                        }
                        else
                        {
                            m_letterText.text = "Walter,\nwe just lost ";
                            // childrenNeed is negative here. Three children with one crop sent
                            // lose two, named Junior 3 and Junior 4.
                            for (int i = 0; i < -childrenNeed; i++)
                            {
                                m_letterText.text += "Junior " + (firstChildNumber + i) + " ";
                            }
                            m_letterText.text += "\nI just didn't have enough food.\n\nPlease, can you send us " + m_childCount + " vegetables.\n\nLouise";
                        }
                    }
                    else
                    {
                        m_letterText.text = "Walter my dear,\n\nWhat would I do without you ? Starvation is strong in the region but thanks to your vegetables I'm alive and well. Keep them coming.\n\nYour love, Louise";
                    }
                }
                m_letter.SetActive(true);

            }
            else if (Input.GetKeyUp("space"))
            {
                // SceneManager.LoadScene takes effect after this frame, so the reset code below
                // still runs on game over.
                if(m_gameOver)
                {
                    SceneManager.LoadScene("TitleScreen");
                }
                // MapData.reset disables and clears only plots that are not fully dead.
                m_mapData.reset();
                m_mouse.reset();

                m_letter.SetActive(false);
                m_sentToFamily = 0;
                m_sentToGod = 0;
                // The quota runs 5, 7, 9 and so on, and stops at 24.
                m_maxField += 2;
                if(m_maxField > 24)
                {
                    m_maxField = 24;
                }
                m_mapData.m_maxField = m_maxField;
            }
        }
	}

    public void spriteOrientation(Transform t)
    {
        // Heights are flattened to 0, so t only turns about the vertical axis and faces along the
        // horizontal line from the camera to it.
        Vector3 cameraPos = m_camera.transform.position;
        cameraPos.y = 0;
        Vector3 currentItemPos = t.position;
        currentItemPos.y = 0;
        Vector3 cameraToItem = currentItemPos - cameraPos;
        Quaternion rotation = Quaternion.identity;
        rotation.SetLookRotation(cameraToItem.normalized, Vector3.up);
        t.rotation = rotation;
    }

    public void showWanted(Field field)
    {
        m_cropHint.hide();
        // Puts the sprite for the plot's wanted crop 1.5 units above the plot, using the enum
        // value minus one as the index.
        m_wantedImage.sprite = m_wantedSprites[(int)(field.m_wanted - 1)];
        m_wantedImage.transform.parent.position = field.transform.position + new Vector3(0, 1.5f, 0);
        m_cropHint.show();
    }
    public void hideWanted(Field field)
    {
        // The field argument is not used; the single shared hint is simply hidden.
        m_cropHint.hide();
    }
}
