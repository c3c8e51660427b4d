/*
 * Title screen: shows the saved best score, plays a click and then loads the Game scene on Play,
 * and quits on Escape.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class TitleSceneManager : MonoBehaviour
{
    public Text scoreText;
    public AudioClip clickSound;

    // Start is called before the first frame update
    void Start()
    {
        scoreText.text = PlayerPrefs.GetInt("score").ToString();    
    }

    public void Play()
    {
        GetComponent<AudioSource>().PlayOneShot(clickSound);
        StartCoroutine(GoToGame());
    }

    private IEnumerator GoToGame()
    {
        // The short wait lets the click sound be heard before the scene load replaces this object.
        yield return new WaitForSeconds(0.3f);
        SceneManager.LoadScene("Game");
    }

    private void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Application.Quit();
        }
    }
}
