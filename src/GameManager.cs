using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Owns the countdown, the speed stages, the score, the high score, and which single wall is
/// active.
/// </summary>
public class GameManager : MonoBehaviour
{
    private List<Wall> wallArray = new List<Wall>();
    /// <summary>
    /// Starts at -1 so the first SetNextState picks states[0].
    /// </summary>
    private int stateIndex = -1;

    private Ball ball;
    private AudioSource audioSource;
    public StateObject[] states;

    public Text countdownText;
    public Text scoreText;

    public Button endButton;

    public AudioClip three, two, one, go, gameover, hitballSound, hitwallSound, shootballSound, shootwallSound;


    public bool gameStarted;

    private float stateChangeTimer;
    private int score = 0;

    // Start is called before the first frame update
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        ball = GameObject.Find("Ball").GetComponent<Ball>();
        ball.gameObject.SetActive(false);
        endButton.gameObject.SetActive(false);

        StartCoroutine(StartCountdown(3));
    }

    /// <summary>
    /// Ticks once a second, 3, 2, 1, then 0 shown as "GO", and starts play only on 0.
    /// </summary>
    private IEnumerator StartCountdown(int count)
    {
        yield return new WaitForSeconds(1f);

        // Agregamos el sonido de cuenta atrás
        countdownText.text = count.ToString();
        SetScore();
        audioSource.PlayOneShot(GetCountAudio(count));

        // Si el conteo ha llegado a 0, empezamos el juego
        if (count == 0)
        {
            countdownText.text = "GO";
            ball.gameObject.SetActive(true);
            SetNextState();
            gameStarted = true;
        }
        else
        {
            StartCoroutine(StartCountdown(count - 1));
        }
    }

    /// <summary>
    /// Actualicemos la puntuación del texto y del mejor resultado
    /// </summary>
    private void SetScore()
    {
        scoreText.text = "Score:\n" + score;

        // The best score is written as soon as it is beaten, so it is kept even if the game never
        // ends.
        if (score > PlayerPrefs.GetInt("score"))
        {
            PlayerPrefs.SetInt("score", score);
        }
    }

    /// <summary>
    /// Obtenemos el sonido en función de la etapa en la que estamos del contador
    /// </summary>
    private AudioClip GetCountAudio(int count)
    {
        switch (count)
        {
            case 3:
                return three;
            case 2:
                return two;
            case 1:
                return one;
            default:
                return go;
        }
    }

    /// <summary>
    /// Cambiamos a la siguiente etapa
    /// </summary>
    private void SetNextState()
    {
        // Aumentamos el índice
        stateIndex++;

        // En caso de que no hayan mas estados disponibles, entonces desactivamos el cronometro para cambiar de estado
        if (stateIndex >= states.Length)
        {
            // Once every stage is used up the timer is pushed far out and the last ball speed
            // stays.
            stateChangeTimer = 100000000f;
            return;
        }

        // Cambiamos el cronometro en función del estado escogido
        stateChangeTimer = states[stateIndex].duration;

        ball.SetSpeed(states[stateIndex].ballSpeed);
    }

    /// <summary>
    /// Anadimos una pared a la lista de paredes
    /// </summary>
    public void AddWall(Wall addedWall)
    {
        wallArray.Add(addedWall);
    }

    /// <summary>
    /// Notificamos a este sistema que una pared ha cambiado de estado, entonces desactivamos el resto
    /// </summary>
    public void NotifyChangedWall(Wall changedWall)
    {
        // Nothing happens when the chosen wall is already active; otherwise only that wall ends up
        // active.
        if (!changedWall.wallActive)
        {
            for (int i = 0; i < wallArray.Count; i++)
            {
                wallArray[i].ActivateWall(wallArray[i] == changedWall);
            }
        }
    }

    /// <summary>
    /// Reproducimos el sonido de disparar de wallbullet
    /// </summary>
    public void PlayWallShoot()
    {
        audioSource.PlayOneShot(shootwallSound);
    }

    /// <summary>
    /// Reproducimos el sonido de disparar de ballbullet
    /// </summary>
    public void PlayBallShoot()
    {
        audioSource.PlayOneShot(shootballSound);
    }

    /// <summary>
    /// Llamamos a las funciones correspondientes de una pared cuando una Wallbullet colisiona con una pared
    /// </summary>
    public void NotifyBulletWallHit(GameObject gameObject, BulletType type)
    {
        if (type == BulletType.WALLBULLET)
        {
            audioSource.PlayOneShot(hitwallSound);
            gameObject.GetComponent<Wall>().NotifyBulletWallHit();
        }
    }

    /// <summary>
    /// Controla que un ballbullet ha colisionado con la pelota y hace lo adecuado
    /// </summary>
    public void NotifyBulletBallHit(GameObject gameObject, BulletType type, float heal, float achievedScore)
    {
        // Este controlador de la vida de la pelota solo acepta BallBullets
        // A su vez también sumamos los puntos
        if (type == BulletType.BALLBULLET)
        {
            audioSource.PlayOneShot(hitballSound);
            DoHealToBall(heal);

            Debug.LogWarning(achievedScore);
            // Flight time times 5, truncated, with at least 1 point; for example 0.7 s gives 3.5,
            // which becomes 3.
            int realScore = (int)achievedScore;
            if (realScore < 1) realScore = 1;
            score += realScore;

            SetScore();
        }
    }

    // Update is called once per frame
    void Update()
    {
        // No hacemos nada si no esta empezado
        if (!gameStarted) return;

        // Vamos haciendo desaparecer los indicadores de state
        if (countdownText.color.a > 0)
        {
            // Fades by 0.01 alpha per frame, about 100 frames from full to clear.
            countdownText.color = new Color(countdownText.color.r, countdownText.color.g, countdownText.color.b, countdownText.color.a - 0.01f);
        }

        // Vamos restando tiempo al cronometro
        stateChangeTimer -= Time.deltaTime;

        // Cuando se acabe el cronometro cambiamos al siguiente state
        if (stateChangeTimer < 0)
        {
            // If a stage's duration is below one frame, the next stage follows on the next frame
            // rather than the same one.
            SetNextState();
        }

        // Salir del juego
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    /// <summary>
    /// Acceso al método DoDamage de la pelota
    /// </summary>
    public void DoDamageToBall(float damage)
    {
        ball.DoDamage(damage);
    }

    /// <summary>
    /// Acceso al método DoHeal de la pelota
    /// </summary>
    public void DoHealToBall(float heal)
    {
        ball.DoHeal(heal);
    }

    /// <summary>
    /// Set Game over
    /// </summary>
    public void GameOver()
    {
        // Stops the cannons and the stage timer; Ball can call this again on later hits, with the
        // ball already hidden.
        gameStarted = false;

        countdownText.color = new Color(countdownText.color.r, countdownText.color.g, countdownText.color.b, 1f);
        countdownText.text = "Game Over";

        audioSource.PlayOneShot(gameover);

        // Desactivamos la pelota (Borramos la existencia de la pelota)
        ball.gameObject.SetActive(false);
        endButton.gameObject.SetActive(true);
    }

    public void GoToTitle()
    {
        SceneManager.LoadScene("Title");
    }
}
