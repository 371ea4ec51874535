/*
 * Moves an on-screen pointer between map field cells. It glides to a target over
 * m_mouseMoveDuration, then dips down and tilts 45 degrees and back over m_clickDuration. When the
 * dip ends, a disabled field is enabled with a random wanted crop and shown; an enabled one gets a
 * basket icon. When the pause ends it targets the closest harvestable field, otherwise a random
 * free cell. Nothing runs while m_paused is set.
 */
using UnityEngine;

public class SourisBehaviour : MonoBehaviour
{
	public Transform m_orientation;

	public float m_mouseMoveDuration = 0.75f;
	public float m_clickDuration = 0.25f;
	private int m_targetX, m_targetY;
	private MapData m_mapData;
	private Vector3 m_endPosition = Vector3.zero;
	private Vector3 m_startPosition = Vector3.zero;
	private Timer m_timer = new Timer();
	private Timer m_pauseTimer = new Timer();
	private Timer m_clickTimer = new Timer();
	private Timer m_hideLastTimer = new Timer();
	private float m_pauseDuration = 0;
	private float m_mouseZOffset = 5;
	private float m_maxMagnitude = 1;
	private float m_maxDistance = 1;
	private bool m_outOfField = false;
	private Vec2i m_lastWanted = new Vec2i();
	public bool m_paused = true;

	void Start () 
	{
		m_mapData = MapData.get();
		// A near-zero pause makes the first unpaused frame choose a target.
		m_pauseTimer.start(0.001f);
		m_maxMagnitude = 80*40;
		m_maxDistance = Mathf.Sqrt(5000);
	}

	/// <summary>
	/// Position and m_paused are left as they are; fresh timers are all unstarted.
	/// </summary>
	public void reset()
	{
		m_timer = new Timer();
		m_pauseTimer = new Timer();
		m_clickTimer = new Timer();
		m_hideLastTimer = new Timer();
		m_pauseDuration = 0;
		m_outOfField = false;
		m_lastWanted = new Vec2i();

		m_targetX = 0;
		m_targetY = 0;

		m_pauseTimer.start(0.001f);
	}
	
	void Update () 
	{
		if(m_paused) {
			return;
		}

		// Every timer is stepped each frame. A stopped timer still ages, but isRunning and
		// isEndedOnce need it started.
		m_timer.step();
		m_clickTimer.step();
		m_pauseTimer.step();
		m_hideLastTimer.step();
		
		if(m_timer.isRunning()) {
			transform.position = Vector3.Lerp(m_startPosition, m_endPosition, m_timer.getPercentage());
		}

		if(m_timer.isEndedOnce()) {
			m_pauseTimer.start(m_pauseDuration);
			m_clickTimer.start(m_clickDuration);

			m_startPosition = m_endPosition;
			// Vector3(x, y) sets y, so the dip goes m_mouseZOffset straight down.
			m_endPosition = m_startPosition + new Vector3(0, -m_mouseZOffset);
			Audio.play(Audio.get().click_simple);
		}

		if(m_clickTimer.isRunning()) {
			Quaternion target = Quaternion.AngleAxis(45, m_orientation.right);
			float p = m_clickTimer.getPercentage();

			// In the first half it moves down and tilts. In the second it returns along the same
			// path.
			if(p < 0.5f) {
				transform.position = Vector3.Lerp(m_startPosition, m_endPosition, p*2);
				m_orientation.rotation = Quaternion.Slerp(Quaternion.identity, target, p*2);
			} else {
				transform.position = Vector3.Lerp(m_endPosition, m_startPosition, (p-0.5f)*2);
				m_orientation.rotation = Quaternion.Slerp(target, Quaternion.identity, (p-0.5f)*2);
			}
		} else if(m_clickTimer.isEndedOnce()) {
			transform.position = m_startPosition;
			m_orientation.rotation = Quaternion.identity;

			Field field = m_mapData.getField(m_targetX, m_targetY);
			if(!m_mapData.isFieldEnabled(m_targetX, m_targetY)) {
				// Fields are stored row by row, so cell (x, y) sits at y * m_fieldCountX + x.
				m_mapData.m_enabledFields[m_targetY*m_mapData.m_fieldCountX + m_targetX] = true;
				// The integer Random.Range excludes its maximum, giving 1 to count-1 and never
				// none.
				field.m_wanted = (CropType)Random.Range(1, (int)CropType.count);
				field.appear();
				Main.get().showWanted(field);
				m_lastWanted.x = m_targetX;
				m_lastWanted.y = m_targetY;
			} else {
				field.setBasketIcon();
			}
		}

		if(m_pauseTimer.isEndedOnce()) {
			Vec2i harvestable = m_mapData.getClosestHarvestableField(transform.position);
			// -1 marks that no harvestable field exists.
			if(harvestable.x != -1 && harvestable.y != -1) {
				setNewTarget(harvestable.x, harvestable.y);
				// This must follow setNewTarget, which sets its own longer pause.
				m_pauseDuration = 0.25f;
			} else {
				findNewTarget();
			}
		}

		if(m_hideLastTimer.isEndedOnce()) {
			Main.get().hideWanted(m_mapData.getField(m_lastWanted.x, m_lastWanted.y));
		}

		// With no free cell left, both timers restart whenever they stop. hideWanted for the last
		// shown field then fires every second, and harvestable fields keep being rechecked.
		if(m_outOfField) {
			if(!m_hideLastTimer.isRunning()) {
				m_hideLastTimer.start(1.0f);
			}
			if(!m_pauseTimer.isRunning()) {
				m_pauseTimer.start(m_timer.m_duration);
			}
		}
	}

	public void findNewTarget()
	{
		if(m_mapData.hasFreeField()) {
			int r = Random.Range(0, m_mapData.m_fieldCountX);
			int s = Random.Range(0, m_mapData.m_fieldCountY);
		
			// Retries until a cell of the grid is neither enabled nor the house; the hasFreeField
			// check above guards this loop.
			for(;
				m_mapData.isFieldEnabled(r, s) ||
			  	(r == m_mapData.m_houseX && 
			   	 s == m_mapData.m_houseY);
				r = Random.Range(0, m_mapData.m_fieldCountX),
				s = Random.Range(0, m_mapData.m_fieldCountY));
			
			setNewTarget(r, s);
		} else {
			m_outOfField = true;
		}
	}

	public void setNewTarget(int x, int y)
	{
		m_targetX = x;
		m_targetY = y;

		m_startPosition = transform.position;
		// The pointer keeps its current height, which the dip offsets are relative to.
		m_endPosition = m_mapData.getFieldPosition(x, y) + new Vector3(0, m_startPosition.y);

		// This is squared distance over 80*40. A 40-unit move gives 1600 / 3200 = 0.5.
		float ratio = (m_endPosition - m_startPosition).sqrMagnitude/m_maxMagnitude;

		// With ratio 0.5, the added term is about 70.71 / 6 * 0.5 ≈ 5.9, so the pause falls
		// between 8.9 and 10.9 seconds.
		m_pauseDuration = Random.Range(3.0f, 5.0f) + m_maxDistance/6.0f * ratio; 
		m_timer.start(m_mouseMoveDuration);
	}
}
