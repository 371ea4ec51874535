/*
 * A single farm plot that takes a crop type and hands the matching sprite sets and emission
 * texture to each GrowingThing child. It then reports whether all of its crops are grown or dead,
 * and it harvests them. A separate appear timer fades the plot's material in. A basket timer
 * animates the harvest icon that setBasketIcon shows; the same call also sets every crop rotting.
 * isFullyDead also swaps the plot to its not-plantable texture and hides the basket, and Update
 * calls it every frame for that effect.
 */
using UnityEngine;

public class Field : MonoBehaviour {
    public Texture[] m_emission;

    public Sprite[] m_turnip;
    public Sprite[] m_turnipRotting;
    public Sprite[] m_carrot;
    public Sprite[] m_carrotRotting;
    public Sprite[] m_strawberry;
    public Sprite[] m_strawberryRotting;
    public Sprite[] m_basket;
    public ShowHideButton m_basketButton;
    public CropType m_wanted;

    public CropType m_planted;
    public GrowingThing[] m_crops;
    public Renderer m_renderer;
    private Material m_material;
    public Timer m_appearTimer = new Timer();
    private Timer m_basketTimer = new Timer();
    private int m_basketIndex = 0;
    public bool m_flaged = false;
    public Texture m_plantable;
    public Texture m_notPlantable;

    void Start()
    {
        // Renderer.material gives this renderer its own material instance, so the color and
        // texture changes below affect only this plot.
        m_material = m_renderer.material;
    }

    public void reset()
    {
        // A plot whose crops have all rotted is left untouched, keeping its not-plantable texture
        // and its planted crop type.
        if(!isFullyDead())
        {
            for (int i = 0; i < m_crops.Length; i++)
            {
                m_crops[i].initialize();
            }

            // The material is fetched lazily here in case Start has not run yet.
            if (m_material == null)
            {
                m_material = m_renderer.material;
            }

            // Alpha 0 keeps the plot invisible until appear starts the fade again.
            m_material.SetColor("_Color", new Color(0, 0, 0, 0));
            m_appearTimer = new Timer();
            m_basketTimer = new Timer();
            m_basketIndex = 0;
            m_flaged = false;
            m_wanted = CropType.none;
            m_planted = CropType.none;
            m_material.mainTexture = m_plantable;
            m_material.SetTexture("_EmissionMap", m_plantable);
        }
        
    }

	void Update () {
        m_appearTimer.step();
        if(m_appearTimer.isRunning() || m_appearTimer.isEndedOnce())
        {
            // Alpha follows the appear timer's progress from 0 to 1 over its 0.25 s.
            m_material.SetColor("_Color", new Color(0, 0, 0, Mathf.Lerp(0.0f, 1.0f, m_appearTimer.getPercentage())));
        }

        for (int i = 0; i < m_crops.Length; i++)
        {
            Main.get().spriteOrientation(m_crops[i].transform);
        }

        Main.get().spriteOrientation(m_basketButton.transform.parent);
        m_basketTimer.step();
        // The basket icon advances one sprite every 0.05 s and wraps to the first sprite after the
        // last one. The timer is only restarted here, so once started the animation runs
        // continuously.
        if(m_basketTimer.isEndedOnce())
        {
            ++m_basketIndex;
            if(m_basketIndex >= m_basket.Length)
            {
                m_basketIndex = 0;
            }
            m_basketButton.m_image.sprite = m_basket[m_basketIndex];
            m_basketTimer.start(0.05f);
        }

        isFullyDead(); // update material
	}

    public void plant(CropType crop)
    {
        // Each crop gets the sprite arrays and emission texture for the chosen type, plus its own
        // random growth time of 5 to 10 s. As a result, the crops in one plot finish at different
        // moments.
        m_planted = crop;
        for (int i = 0; i < m_crops.Length; i++ )
        {
            switch(crop)
            {
                case CropType.Turnip:
                    m_crops[i].m_emission = m_emission[0];
                    m_crops[i].m_sprites = m_turnip;
                    m_crops[i].m_rotting = m_turnipRotting;
                    break;
                case CropType.Carrot:
                    m_crops[i].m_emission = m_emission[1];
                    m_crops[i].m_sprites = m_carrot;
                    m_crops[i].m_rotting = m_carrotRotting;
                    break;
                case CropType.Strawberry:
                    m_crops[i].m_emission = m_emission[2];
                    m_crops[i].m_sprites = m_strawberry;
                    m_crops[i].m_rotting = m_strawberryRotting;
                    break;
            }
            m_crops[i].startGrowing(Random.Range(5.0f, 10.0f));
        }
    }

    public void appear()
    {
        m_appearTimer.start(0.25f);
    }

    public bool isReadyToHarvest()
    {
        bool readyToHarvest = true;
        // The loop stops at the first crop that is not fully grown. An empty m_crops array yields
        // true.
        for (int i = 0; i < m_crops.Length; i++ )
        {
            readyToHarvest = m_crops[i].isFullyGrown();
            if(readyToHarvest == false)
            {
                break;
            }
        }
        return readyToHarvest;
    }

    public bool isFullyDead()
    {
        bool isFullyDead = true;
        // The same early exit applies here. A true result also repaints the plot as not plantable,
        // even when the caller only wants to query it.
        for (int i = 0; i < m_crops.Length; i++)
        {
            isFullyDead = m_crops[i].isDead();
            if (isFullyDead == false)
            {
                break;
            }
        }

        if(isFullyDead)
        {
            m_material.mainTexture = m_notPlantable;
            m_material.SetTexture("_EmissionMap", m_notPlantable);
            hideBasketIcon();
        }  
        return isFullyDead;
    }

    public int harvest()
    {
        // Counts the crops that are not dead, hides every crop object and marks the plot not
        // plantable. Main ignores the returned count.
        int harvestForYou = 0;
        for (int i = 0; i < m_crops.Length; i++)
        {
            if(!m_crops[i].isDead())
            {
                harvestForYou++;
            }
            m_crops[i].gameObject.SetActive(false);
        }
        m_material.mainTexture = m_notPlantable;
        m_material.SetTexture("_EmissionMap", m_notPlantable);
        m_basketButton.hide();
        return harvestForYou;
    }

    public void setBasketIcon()
    {
        // Only acts while the first crop is active, which is the case after planting and before
        // harvest. It flags the plot so getClosestHarvestableField skips it, restarts the basket
        // animation from its first sprite, and starts each crop rotting over 10 to 20 s.
        if(m_crops[0].gameObject.activeInHierarchy)
        {
            m_basketButton.show();
            m_basketTimer.start(0.05f);
            m_basketIndex = 0;
            m_basketButton.m_image.sprite = m_basket[m_basketIndex];
            m_flaged = true;
            for (int i = 0; i < m_crops.Length; i++)
            {
                m_crops[i].startRotting(Random.Range(10.0f, 20.0f));
            }
        }
    }

    public void hideBasketIcon()
    {
        m_basketButton.hide();
    }
}
