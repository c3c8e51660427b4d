using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A wall's side comes from its inspector WallType, and each wall spawns and controls its own
/// cannon.
/// </summary>
public class Wall : MonoBehaviour
{
    public WallType type;
    public Cannon cannonPrefab;
    [SerializeField]
    List<Fire> fireParticleSystems = new List<Fire>();
    public bool wallActive { get; private set; }

    private GameManager gameManager;
    private Vector2 normalVector;
    private Cannon currentCannon;
    private SpriteRenderer renderer;

    // Start is called before the first frame update
    void Start()
    {
        // Cacheamos el GameManager
        gameManager = GameObject.Find("GameManager").GetComponent<GameManager>();
        renderer = GetComponent<SpriteRenderer>();

        // Cacheamos el vector normal de esa pared en concreto y le agregamos su cañon
        normalVector = -transform.position.normalized;
        currentCannon = Instantiate(cannonPrefab);
        currentCannon.transform.parent = transform;
        // The cannon's default orientation is for the bottom wall; the others rotate it so it
        // faces inward.
        currentCannon.transform.localPosition = new Vector3(0, 0.55f, 0);
        switch (type)
        {
            case WallType.LEFT:
                currentCannon.transform.Rotate(0, 0, -90, Space.Self);
                break;
            case WallType.RIGHT:
                currentCannon.transform.Rotate(0, 0, 90, Space.Self);
                break;
            case WallType.TOP:
                currentCannon.transform.Rotate(0, 0, 180, Space.Self);
                currentCannon.transform.localPosition = new Vector3(0, 0.65f, 0);
                break;
        }

        currentCannon.Setup(this, gameManager);

        // Activamos la pared si es la de abajo
        if (type == WallType.BOTTOM)
        {
            // Bottom is the wall active at start; it is set directly, without going through
            // GameManager.
            ActivateWall(true);
        }

        gameManager.AddWall(this);
    }

    public Vector2 GetNormalVector()
    {
        return normalVector;
    }

    // Update is called once per frame
    void Update()
    {
        // Every wall reads the keyboard, but only the one whose type matches the key responds.
        if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow))
        {
            if (type == WallType.TOP)
            {
                SetThisWallActive();
            }
        }

        if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.DownArrow))
        {
            if (type == WallType.BOTTOM)
            {
                SetThisWallActive();
            }
        }

        if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
        {
            if (type == WallType.LEFT)
            {
                SetThisWallActive();
            }
        }

        if (Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
        {
            if (type == WallType.RIGHT)
            {
                SetThisWallActive();
            }
        }
    }

    /// <summary>
    /// Activamos esta pared y notificamos a los otros que se han de desactivar
    /// </summary>
    private void SetThisWallActive()
    {
        gameManager.NotifyChangedWall(this);
    }

    /// <summary>
    /// Cambiamos el estado de activacion de esta pared y su cañon en consecuencia
    /// </summary>
    public void ActivateWall(bool activate)
    {
        wallActive = activate;
        currentCannon.canShoot = activate;
        // The cannon prefab needs an Animator with an "activated" bool.
        currentCannon.GetComponent<Animator>().SetBool("activated", activate);
    }

    /// <summary>
    /// Recibimos la notificación de que una wall bullet ha chocado con esta, de tal forma eliminamos todas las particulas de fuego de esta
    /// </summary>
    public void NotifyBulletWallHit()
    {
        StopAllFireParticleSystems();
    }

    /// <summary>
    /// Recorremos todas las particulas de fuego de esta pared y lo eliminamos
    /// </summary>
    private void StopAllFireParticleSystems()
    {
        foreach (var fire in fireParticleSystems)
        {
            fire.Extinguish();
        }
    }
}
