using UnityEngine;

public class Fire : MonoBehaviour
{
    [SerializeField]
    float BASE_DAMAGE;
    [SerializeField]
    float TIME_TO_REENABLE_FIRE;

    GameManager gameManager;
    /// <summary>
    /// The collider is turned off while the fire is out, so an extinguished fire can't burn the
    /// ball.
    /// </summary>
    new Collider2D collider;
    ParticleSystem fireParticleSystem;

    float fireDisabledElapsedTime;

    // Start is called before the first frame update
    void Start()
    {
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        collider = GetComponent<Collider2D>();
        fireParticleSystem = gameObject.GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        // En caso de no estar activa la simulación
        if (!fireParticleSystem.isEmitting)
        {
            fireDisabledElapsedTime += Time.deltaTime;

            // Relights the fire after TIME_TO_REENABLE_FIRE seconds; Extinguish sets the counter
            // back to 0.
            if (fireDisabledElapsedTime >= TIME_TO_REENABLE_FIRE)
            {
                Kindle();
            }
        }
    }

    /// <summary>
    /// Este fuego ha recibido la bala de eliminación de paredes
    /// </summary>
    public void Extinguish()
    {
        collider.enabled = false;
        fireDisabledElapsedTime = 0;
        fireParticleSystem.Stop();
    }

    private void Kindle()
    {
        collider.enabled = true;
        fireParticleSystem.Play();
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.tag == "Ball")
        {
            // Calculamos en función de la distancia el daño que aplicamos
            float distance = Vector2.Distance(gameObject.transform.position, collision.gameObject.transform.position);

            // Hacemos daño a la pelota
            gameManager.DoDamageToBall(BASE_DAMAGE / distance);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "Ball")
        {
            // Activamos animación de la pelota al estar tocando una de las pared de fuego
            collision.gameObject.GetComponent<Animator>().SetBool("death", true);
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "Ball")
        {
            // Desactivamos animación de la pelota al dejar de tocar una de las pared de fuego
            collision.gameObject.GetComponent<Animator>().SetBool("death", false);

        }
    }
}
