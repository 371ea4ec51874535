/*
 * Moves the player from WASD or ZQSD keys relative to the camera's heading and turns it toward the
 * motion. Movement also drives the "moving" animator flag and looping footstep audio at a random
 * pitch. A step that would leave the map rectangle is kept on its dominant axis or dropped.
 * m_cameraRig.update runs last, so the camera follows the position already settled this frame.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
	public CameraRig m_cameraRig = null;
	public Transform m_camera = null;
	public Animator m_animator = null;
	public AudioSource m_audio = null;
	public float m_speed = 3;
	private MapData m_mapData;

	void Start () 
	{
		m_mapData = MapData.get();
	}
	
	// Update is called once per frame
	void Update () 
	{
		Vector3 motion = Vector3.zero;
		if(Input.GetKey("z") || Input.GetKey("w")){
			motion.z += 1;
		}
		if(Input.GetKey("s")){
			motion.z -= 1;
		}
		if(Input.GetKey("q") || Input.GetKey("a")){
			motion.x -= 1;
		}
		if(Input.GetKey("d")){
			motion.x += 1;
		}

		Vector3 cameraForward = m_camera.forward;
		// Flattening and renormalising keep camera pitch from slowing ground movement.
		cameraForward.y = 0;
		cameraForward.Normalize();
		
		Vector3 cameraRight = m_camera.right;
		cameraRight.y = 0;
		cameraRight.Normalize();
		
		Vector3 moveDirection = cameraForward * motion.z + cameraRight * motion.x;

		Vector3 previousPosition = transform.position;

		// The direction is normalised, so a diagonal is no faster than a single key. With no key
		// held it is zero and nothing moves.
		transform.position += moveDirection.normalized * m_speed * Time.deltaTime;

		if(motion.sqrMagnitude != 0) {
			// Crossing flat forward with flat right gives world up, used as the up vector of the
			// facing rotation.
			Vector3 cross = Vector3.Cross(cameraForward, cameraRight);
			Quaternion target = Quaternion.identity;
			target.SetLookRotation(moveDirection.normalized, cross);

			transform.rotation = Quaternion.Slerp(transform.rotation, target, 12*Time.deltaTime);
			m_animator.SetBool("moving", true);

			if(!m_audio.isPlaying) {
				m_audio.pitch = Random.Range(0.8f, 1.2f);
				m_audio.Play();
			}
		} else {
			m_animator.SetBool("moving", false);
			m_audio.Stop();
		}

		// The rectangle is centred on the origin: its corner is at -m_size/2 and its extent is
		// m_size, tested on x and z.
		Rect f = new Rect(m_mapData.m_size * -0.5f, m_mapData.m_size);  
		if(!f.Contains(new Vector2(transform.position.x, transform.position.z))) {
			moveDirection = transform.position - previousPosition;
			float up    = Vector3.Dot(moveDirection,  Vector3.forward);
			float down  = Vector3.Dot(moveDirection, -Vector3.forward);
			float right = Vector3.Dot(moveDirection,  Vector3.right);
			float left  = Vector3.Dot(moveDirection, -Vector3.right);

			// The most negative dot marks the axis with the largest movement. For a step (0.1, 0,
			// -0.05), left = -0.1 is the minimum, so only the +0.1 x part is kept and z is
			// dropped.
			float min = Mathf.Min(up, Mathf.Min(down, Mathf.Min(right, left)));

			if(min < 0) {
				if(min == up) {
					transform.position = previousPosition + Vector3.forward*up;
				} else if(min == down) {
					transform.position = previousPosition - Vector3.forward*down;
				} else if(min == right) {
					transform.position = previousPosition + Vector3.right*right;
				} else {
					transform.position = previousPosition - Vector3.right*left;
				}
			}

			// If even the single-axis step is outside, the player stays at last frame's position.
			if(!f.Contains(new Vector2(transform.position.x, transform.position.z))) {
				transform.position = previousPosition;
			}
		}

		m_cameraRig.update();
	}
}
