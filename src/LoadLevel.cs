/*
 * Fades out the title screen. Pressing space starts a 6.5 s coroutine that loads the farm scene.
 * On each frame after that, two black overlays gain alpha and the attached AudioSource gets
 * quieter.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class LoadLevel : MonoBehaviour
{
    public GameObject fader1;
    public GameObject fader2;
    public bool spacePushed;

    private SpriteRenderer fader1_mat;
    private SpriteRenderer fader2_mat;
    public float newColor;

    void Start()
    {
        newColor = 0;
        fader1.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, newColor);
        fader2.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, newColor);
    }

    void Update()
    {
        if (Input.GetKeyDown("space"))
        {
            spacePushed = true;
            StartCoroutine(FadeOut(6.5f));
        }

        if (spacePushed)
        {
            // newColor grows by 0.5 per second. The first overlay reaches full alpha at 3 s. The
            // second overlay's alpha is negative until then and reaches 1 at 6 s, just before the
            // 6.5 s load. Volume drops by 0.2 per second.
            newColor += 0.5f * Time.deltaTime;
            fader1.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, newColor/1.5f);
            fader2.GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, newColor/1.5f - 1);
            GetComponent<AudioSource>().volume -= Time.deltaTime/5.0f;
        }
    }

    IEnumerator FadeOut(float time)
    {
        yield return new WaitForSeconds(time);
        SceneManager.LoadScene("farm");
    }
} 
