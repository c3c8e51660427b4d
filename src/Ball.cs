using UnityEngine;

/// <summary>
/// Moves itself by direction times speed each frame rather than through a Rigidbody, so only
/// trigger callbacks see collisions.
/// </summary>
public class Ball : MonoBehaviour
{
    private GameManager gameManager;

    public float initialRandomPositionOffset = 1;
    public float initialRandomDirectionOffset = 0.15f;
    [SerializeField]
    private float MINIMUM_SIZE_BEFORE_GAME_OVER;
    [SerializeField]
    private float MAXIMUM_SIZE;

    /// <summary>
    /// Units per second until the first stage from GameManager calls SetSpeed.
    /// </summary>
    private float currentVelocity = 3;
    private Vector2 direction = Vector2.zero;

    // Start is called before the first frame update
    void Start()
    {
        // Requires a scene object named exactly "GameManager" that has a GameManager component.
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        CalculateInitialPosition();
        CalculateInitialDirection();
    }

    // Update is called once per frame
    void Update()
    {
        // Movemos la pelota
        Vector2 finalPosition = new Vector2(transform.position.x + direction.x * currentVelocity * Time.deltaTime,
            transform.position.y + direction.y * currentVelocity * Time.deltaTime);

        transform.position = finalPosition;
    }

    public void SetSpeed(float ballSpeed)
    {
        currentVelocity = ballSpeed;
    }

    private void OnTriggerEnter2D(Collider2D collider)
    {
        // Only walls reflect the ball; fire and bullets reach it through their own triggers.
        if (collider.tag != "Wall") return;

        // Si estamos chocando con una pared, cambiamos la dirección de la pelota
        Vector2 wallNormalVector = collider.GetComponent<Wall>().GetNormalVector();

        // Calculamos la dirección de rebote
        Vector2 newDirection = Vector2.Reflect(direction, wallNormalVector).normalized;

        direction = newDirection;
    }

    /// <summary>
    /// Calculamos la posicion inicial de la pelota
    /// </summary>
    private void CalculateInitialPosition()
    {
        // With offset 1, the ball starts somewhere in the square from (-1,-1) to (1,1).
        transform.position = new Vector2(Random.Range(-initialRandomPositionOffset, initialRandomPositionOffset), Random.Range(-initialRandomPositionOffset, initialRandomPositionOffset));
    }

    /// <summary>
    /// Calculamos la dirección inicial de la pelota
    /// </summary>
    private void CalculateInitialDirection()
    {
        // Calculamos las direcciones posibles en las que puede ir la pelota
        Vector2[] possibleDirections =
        {
            new Vector2(-0.5f, -0.5f),
            new Vector2(-0.5f, 0.5f),
            new Vector2(0.5f, -0.5f),
            new Vector2(0.5f, 0.5f)
        };

        // Integer Random.Range excludes its upper bound, so the index is always 0 to 3.
        int directionIndex = Random.Range(0, possibleDirections.Length);
        Vector2 minimumDirection = possibleDirections[directionIndex];

        // Le añadimos un poco de aleatoriedad a la dirección predefinida (Para evitar que tras cada rebote la pelota vaya en una dirección repetida)
        float xOffset = Random.Range(-initialRandomDirectionOffset, initialRandomDirectionOffset);
        float yOffset = Random.Range(-initialRandomDirectionOffset, initialRandomDirectionOffset);

        // For example (0.5,0.5) plus offsets (0.1,-0.05) gives (0.6,0.45), which normalizes to
        // about (0.8,0.6).
        direction = new Vector2(minimumDirection.x + xOffset, minimumDirection.y + yOffset);

        direction.Normalize();
    }

    /// <summary>
    /// Le hacemos daño a la pelota
    /// </summary>
    public void DoDamage(float damage)
    {
        // Size stands for health: damage shrinks x and y by the same amount and resets z to 1.
        Vector3 currentScale = transform.localScale;
        Vector3 newScale = new Vector3(currentScale.x - damage, currentScale.y - damage, 1);
        transform.localScale = newScale;

        // Comprobamos si la pelota es demasiado pequeña
        if (newScale.x <= MINIMUM_SIZE_BEFORE_GAME_OVER)
        {
            gameManager.GameOver();
        }
    }

    /// <summary>
    /// Hacemos que la pelota gane una cantidad de vida concreta
    /// </summary>
    public void DoHeal(float heal)
    {
        // Healing is skipped only once the current size has reached MAXIMUM_SIZE, so a single heal
        // can take it past the maximum.
        Vector3 currentScale = transform.localScale;

        // La pelota no puede ser mas grande de lo que ya es
        if (currentScale.x >= MAXIMUM_SIZE) return;

        Vector3 newScale = new Vector3(currentScale.x + heal, currentScale.y + heal, 1);
        transform.localScale = newScale;

        // Comprobamos si la pelota es demasiado pequeña
        if (currentScale.x <= MINIMUM_SIZE_BEFORE_GAME_OVER)
        {
            gameManager.GameOver();
        }
    }
}
