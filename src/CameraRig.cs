/*
 * Third-person camera rig. Start records the rig's offset from m_follow and locks the cursor.
 * Player.Update calls the lowercase update once per frame, after the player has moved. update
 * toggles the cursor with P and changes the mouse sensitivities by 0.25 with I, K, J and L. It
 * then pitches m_yTransform from mouse Y, yaws the rig from mouse X, keeps the rig at the recorded
 * offset and aims m_camera at m_lookAt.
 */
using UnityEngine;

public class CameraRig : MonoBehaviour
{
	public Transform m_yTransform = null;
	public Transform m_camera = null;
	public Transform m_lookAt = null;
	public Transform m_follow = null;
	public float m_ySpeed = 1;
	public float m_xSpeed = 1;
	public float m_minHeight = 1;
	public float m_maxHeight = 5;
	private Vector3 m_offset = Vector3.zero;
	private Quaternion m_previousRotationY = Quaternion.identity;

	void Start()
	{  
        m_offset = transform.position - m_follow.position;
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;
    }

	public void update () 
	{
		if(Input.GetKeyDown("p")) {
			if(Cursor.lockState != CursorLockMode.Locked) {
				Cursor.lockState = CursorLockMode.Locked;
				Cursor.visible = false;
			} else {
				Cursor.lockState = CursorLockMode.None;
				Cursor.visible = true;
			}
		}

		if(Input.GetKeyDown("i")) {
			m_ySpeed +=0.25f;
		}
		if(Input.GetKeyDown("k")) {
			m_ySpeed -=0.25f;
		}
		if(Input.GetKeyDown("j")) {
			m_xSpeed -=0.25f;
		}
		if(Input.GetKeyDown("l")) {
			m_xSpeed +=0.25f;
		}

		// Saved so that a pitch step which takes the camera to or past a height bound can be
		// undone below.
		m_previousRotationY = m_yTransform.rotation;

		Vector3 rotation = Vector3.zero;
		rotation.x = Input.GetAxis("Mouse X") * m_xSpeed;
		rotation.y = Input.GetAxis("Mouse Y") * m_ySpeed * -1;

		m_yTransform.Rotate(rotation.y, 0, 0);
		// The check runs after the rotation, so it tests the camera's new height.
		if(m_camera.position.y <= m_minHeight || m_camera.position.y >= m_maxHeight) {
			m_yTransform.rotation = m_previousRotationY;
		}
		
		transform.Rotate(0, rotation.x, 0);
		// m_offset is never rotated, so the rig's pivot keeps a fixed world offset from the target
		// while yaw only spins it.
		transform.position = m_follow.transform.position + m_offset;

		m_camera.transform.LookAt(m_lookAt);
	}
}
