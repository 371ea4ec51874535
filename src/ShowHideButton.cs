/*
 * Fades m_image's alpha in or out over m_duration, using one Timer per direction. Calling show or
 * hide during the opposite fade stops it and restarts from the fully opposite alpha. Otherwise a
 * fade starts only from the matching end. Update steps whichever timer runs and snaps alpha to its
 * end value once when the timer finishes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowHideButton : MonoBehaviour
{
	public Image m_image;
	public float m_duration = 0.25f;
	private Timer m_showTimer = new Timer();
	private Timer m_hideTimer = new Timer();

	public ShowHideButton()
	{
	}

	public void hide()
	{
		if(m_showTimer.isRunning()) {
			m_showTimer.stop();
			m_hideTimer.start(m_duration);

			// Reversal restarts from full opacity, not from the current alpha.
			m_image.color = new Color(1,1,1,1);
		} else if(m_image.color.a == 1) {
			m_hideTimer.start(m_duration);
		}
	}

	public void show()
	{
		if(m_hideTimer.isRunning()) {
			m_hideTimer.stop();
			m_showTimer.start(m_duration);

			m_image.color = new Color(1,1,1,0);
		} else if(m_image.color.a == 0)	{
			m_showTimer.start(m_duration);
		}
	}

	void Update () 
	{
		if(m_showTimer.isRunning()) {
			m_showTimer.step();
			m_image.color = new Color(1,1,1,m_showTimer.getPercentage());
		} else if(m_showTimer.isEndedOnce()) {
			m_image.color = new Color(1,1,1,1);
		}

		if(m_hideTimer.isRunning()) {
			m_hideTimer.step();
			m_image.color = new Color(1,1,1,1-m_hideTimer.getPercentage());
		} else if(m_hideTimer.isEndedOnce()) {
			m_image.color = new Color(1,1,1,0);
		}
	}
}
