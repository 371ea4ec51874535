/*
 * One crop sprite that steps through a growth sequence and, once told to, a rotting sequence. Each
 * frame of a sequence advances when its Timer ends. The total duration is spread evenly over the
 * gaps between sprites. Field drives it: initialize clears and hides it, startGrowing shows it,
 * and startRotting begins the decay. isFullyGrown and isDead report whether the last sprite of
 * each sequence has been reached.
 */
using UnityEngine;

public class GrowingThing : MonoBehaviour {
    public Texture m_emission;
    public Sprite[] m_sprites;
    public Sprite[] m_rotting;
    public SpriteRenderer m_renderer;
    public float m_intervalDuration = 0.25f;
    public Timer m_timer = new Timer();
    public Timer m_rottingTimer = new Timer();
    public int m_spriteIndex = 0;
    public int m_rottingIndex = 0;
    private Material m_material;
    public bool m_isRotting = false;
    // Use this for initialization
    public void Start()
    {
        m_material = m_renderer.material;
    }

    public void initialize()
    {
        m_sprites = null;
        m_rotting = null;
        m_intervalDuration = 0.25f;
        m_timer = new Timer();
        m_rottingTimer = new Timer();
        m_spriteIndex = 0;
        m_rottingIndex = 0;
        m_isRotting = false;
        // Clearing the sprite arrays means a Field must assign new ones before startGrowing is
        // called.
        this.gameObject.SetActive(false);
    }
	
    public void startGrowing(float duration)
    {
        this.gameObject.SetActive(true);
        m_spriteIndex = 0;
        // Durations are divided over gaps, not sprites: 6 growth sprites over 7.5 s give 5
        // intervals of 1.5 s each.
        m_intervalDuration = duration / (m_sprites.Length - 1);
        m_renderer.sprite = m_sprites[m_spriteIndex];
        m_timer.start(m_intervalDuration);
        m_isRotting = false;
        if (m_material == null)
        {
            m_material = m_renderer.material;
        }
        m_material.SetTexture("_EmissionMap", m_emission);

    }

    public void startRotting(float duration)
    {
        m_rottingIndex = 0;
        m_intervalDuration = duration / (m_rotting.Length - 1);
        // The rotting sequence starts at its first sprite and replaces whatever growth sprite was
        // showing.
        m_renderer.sprite = m_rotting[m_rottingIndex];
        m_rottingTimer.start(m_intervalDuration);
        m_isRotting = true;
    }
	// Update is called once per frame
	void Update () {
        m_timer.step();
        m_rottingTimer.step();
        if (m_timer.isEndedOnce())
        {
            ++m_spriteIndex;
            m_renderer.sprite = m_sprites[m_spriteIndex];
            // The timer restarts only while frames remain, so the sequence stops on its last
            // sprite and isFullyGrown turns true.
            if(m_spriteIndex < m_sprites.Length - 1)
            {
                m_timer.start(m_intervalDuration);
            }
        }

        if (m_rottingTimer.isEndedOnce())
        {
            ++m_rottingIndex;
            m_renderer.sprite = m_rotting[m_rottingIndex];
            if (m_rottingIndex < m_rotting.Length - 1)
            {
                m_rottingTimer.start(m_intervalDuration);
                }
        }

	}

    public bool isFullyGrown()
    {
        bool fullyGrown = true;
        // Inactive crops, whether never planted or already harvested, never count as grown.
        if (this.gameObject.activeInHierarchy == false || m_spriteIndex < m_sprites.Length -1)
        {
            fullyGrown = false;
        }
        return fullyGrown;
    }

    public bool isDead()
    {
        bool isDead = true;
        // A crop is dead only once rotting has started and reached its last rotting sprite.
        if(m_isRotting == false || m_rottingIndex < m_rotting.Length  - 1)
        {
            isDead = false;
        }
        return isDead;
    }
}
