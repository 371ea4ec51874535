/*
 * Builds and tracks the farm grid. Start creates one inactive Field for each cell except the
 * central house cell, laid out across m_size. The fields are kept in a row-major array indexed by
 * y * m_fieldCountX + x, beside one enabled flag per cell. Update activates any field whose flag
 * is set, and reset clears the flag for fields still alive. The query methods convert world
 * positions to cells, count enabled fields against m_maxField, find the closest unflagged ripe
 * field, and decide when every allowed field is finished.
 */
using UnityEngine;

public class MapData : MonoBehaviour {

    public GameObject m_fieldPrefab;
    /// <summary>
    /// World extent of the whole grid, with x across and y along the world z axis.
    /// </summary>
    public Vector2 m_size = new Vector2(50, 50);
    public int m_fieldCountX = 5;
    public int m_fieldCountY = 5;
    [HideInInspector]
    public bool[] m_enabledFields;

    [HideInInspector]
    public Field[] m_fields;

    [HideInInspector]
    public int m_houseX;
    [HideInInspector]
    public int m_houseY;

    [HideInInspector]
    public Vector2 m_bottomLeft = Vector2.zero;
    [HideInInspector]
    public Vector2 m_fieldSize = Vector2.zero;

    public static MapData ms_instance = null;

    /// <summary>
    /// Main overwrites this at start and after every round.
    /// </summary>
    public int m_maxField = 15;
    public static MapData get()
    {
        return ms_instance;
    }

    void Awake()
    {
        ms_instance = this;
    }

	// Use this for initialization
	void Start () {
        int fieldCount = m_fieldCountX * m_fieldCountY;

        m_enabledFields = new bool[fieldCount];
        m_fields = new Field[fieldCount];
        // Integer halving picks the centre cell for odd counts: 5 gives 2.
        m_houseX = m_fieldCountX/2;
        m_houseY = m_fieldCountY / 2;

        // With 50 by 50 units and a 5 by 5 grid, each cell is 10 units wide. Cell centres then run
        // -20, -10, 0, 10 and 20, which puts the house cell at the origin.
        m_fieldSize = new Vector2(m_size.x / m_fieldCountX, m_size.y / m_fieldCountY);
        m_bottomLeft.x = -m_size.x * 0.5f + m_fieldSize.x * 0.5f;
        m_bottomLeft.y = -m_size.y * 0.5f + m_fieldSize.y * 0.5f;

        for(int i = 0; i < m_fieldCountY; i++)
        {
            for (int j = 0; j < m_fieldCountX; j++ )
            {
                // The house cell gets no Field, so its m_fields slot stays null. Every loop here
                // skips that cell before indexing.
                if (j != m_houseX || i != m_houseY)
                {
                    int index = i * m_fieldCountX + j;
                    GameObject newField = Instantiate(m_fieldPrefab);
                    m_fields[index] = newField.GetComponent<Field>();
                    newField.SetActive(false);
                    Vector3 position = getFieldPosition(j, i);
                    newField.transform.position = position;
                }
            }
        }
	}

    public void reset()
    {
        for (int i = 0; i < m_fieldCountY; i++)
        {
            for (int j = 0; j < m_fieldCountX; j++)
            {
                if (j != m_houseX || i != m_houseY)
                {
                    int index = i * m_fieldCountX + j;
                    Field field = getField(j, i);
                    // Fields whose crops have all rotted stay enabled and visible as they are. All
                    // other fields are disabled, reset and hidden, so they must be enabled again
                    // before they reappear.
                    if (field.isFullyDead() == false)
                    {
                        m_enabledFields[index] = false;
                        field.reset();
                        field.gameObject.SetActive(false);
                    }                  
                }
            }
        }
    }

	// Update is called once per frame
	void Update () {
        for (int i = 0; i < m_fieldCountY; i++)
        {
            for (int j = 0; j < m_fieldCountX; j++)
            {
                if (j != m_houseX || i != m_houseY)
                {
                    int index = i * m_fieldCountX + j;
                    // This loop only switches fields on; switching them off happens in reset.
                    if (m_enabledFields[index] == true && m_fields[index].gameObject.activeInHierarchy == false)
                    {
                        m_fields[index].gameObject.SetActive(true);
                    }
                }
            }
        }
	}

    public Vector3 getFieldPosition(int x, int y)
    {
        return new Vector3(m_bottomLeft.x + x * m_fieldSize.x, 0, m_bottomLeft.y + y * m_fieldSize.y);
    }

    public Vec2i getNearestField(Vector3 position)
    {
        Vec2i field = new Vec2i();
        // Shifts the position to the grid's corner and divides by the cell size. With the
        // defaults, x = 3 gives (3 + 25) / 10 = 2.8, which is cell 2. The int cast truncates
        // toward zero, so positions less than one cell beyond the left or bottom edge also map to
        // index 0.
        position.x += m_size.x * 0.5f;
        position.z += m_size.y * 0.5f;
        position.x /= m_fieldSize.x;
        position.z /= m_fieldSize.y;

        field.x = (int)position.x;
        field.y = (int)position.z;
        return field;
    }

    public bool doesFieldExists(Vec2i field)
    {
        bool doesExist = false;
        // Out-of-range cells and the house cell return false, so a true result makes the array
        // lookups below valid.
        if(field.x >= 0 && field.x < m_fieldCountX && field.y >= 0 && field.y < m_fieldCountY)
        {
            if(field.x != m_houseX || field.y != m_houseY)
            {
                doesExist = true;
            }
        }
        return doesExist;
    }

    public bool isFieldEnabled(int x, int y)
    {
        return m_enabledFields[y * m_fieldCountX + x];
    }

    public Field getField(int x, int y)
    {
        return m_fields[y*m_fieldCountX + x];
    }

    public int countEnabledFields()
    {
        int enableCount = 0;
        for(int i = 0; i < m_fieldCountY; i++)
        {
            for (int j = 0; j < m_fieldCountX; j++)
            {
                if(m_enabledFields[i * m_fieldCountX + j])
                {
                    enableCount++;
                }
            }
        }
        return enableCount;
    }

    public bool hasFreeField()
    {
        bool hasFree = false;
        // Returns true only when fewer than m_maxField cells are enabled and at least one
        // non-house cell is still disabled.
        if(countEnabledFields() < m_maxField)
        { 
            for (int i = 0; i < m_fieldCountY; i++)
            {
                for (int j = 0; j < m_fieldCountX; j++)
                {
                    if (i != m_houseY || j != m_houseX)
                    {
                        if (m_enabledFields[i * m_fieldCountX + j] == false)
                        {
                            hasFree = true;
                            // Pushing both counters past their bounds ends both loops at the first
                            // free cell.
                            j = m_fieldCountX;
                            i = m_fieldCountY;
                        }
                    }
                }
            }
        }

        return hasFree;
    }

    public Vec2i getClosestHarvestableField(Vector3 position)
    {
        Vec2i foundHarvstable = new Vec2i();
        foundHarvstable.x = -1;
        foundHarvstable.y = -1;
        // 20000 caps the squared search distance at about 141 units. If nothing qualifies, the
        // result stays (-1, -1).
        float closest = 20000;
        for (int i = 0; i < m_fieldCountY; i++)
        {
            for (int j = 0; j < m_fieldCountX; j++)
            {
                if (j != m_houseX || i != m_houseY)
                {
                    Field currentField = getField(j, i);
                    // Flagged fields already show the basket and are rotting, so they are left
                    // out.
                    if (currentField.isReadyToHarvest() && currentField.m_flaged == false)
                    {
                        float distance = (currentField.transform.position - position).sqrMagnitude;
                        if (distance < closest)
                        {
                            closest = distance;
                            foundHarvstable.x = j;
                            foundHarvstable.y = i;
                        }
                    }
                }      
            }
        }

        return foundHarvstable;
    }

    public bool allFinished()
    {
        bool allFinished = true;

        // The round stays unfinished until exactly m_maxField fields are enabled. After that, each
        // enabled field must be planted and either fully dead or have an inactive first crop,
        // which harvest causes. The loop conditions stop at the first field that fails.
        if(countEnabledFields() != m_maxField)
        {
            allFinished = false; // no last field
        }
        else
        {
            for (int i = 0; allFinished == true && i < m_fieldCountY; i++)
            {
                for (int j = 0; allFinished == true && j < m_fieldCountX; j++)
                {
                    if (j != m_houseX || i != m_houseY)
                    {
                        Field currentField = getField(j, i);
                        if (m_enabledFields[i * m_fieldCountX + j] == true)
                        {
                            if (currentField.m_planted != CropType.none)
                            {
                                if (currentField.isFullyDead() == false && currentField.m_crops[0].gameObject.activeInHierarchy == true)
                                {
                                    allFinished = false;
                                }
                            }
                            else
                            {
                                allFinished = false;
                            }
                        }
                    }
                }
            }
        }
        
        return allFinished;
    }

    public int getActiveFieldCount()
    {
        // Counts non-house fields that are not fully dead, whether enabled or not. Each
        // isFullyDead call also updates that field's material.
        int count = 0;
        for (int i = 0; i < m_fieldCountY; i++)
        {
            for (int j = 0; j < m_fieldCountX; j++)
            {
                if (j != m_houseX || i != m_houseY)
                {
                    Field currentField = getField(j, i);
                    if (currentField.isFullyDead() == false)
                    {
                        count++;
                    }
                }
            }
        }
        return count;
    }
}
