using UnityEngine;

public class Cannon : MonoBehaviour
{
    public GameObject ballBulletPrefab, wallBulletPrefab;
    /// <summary>
    /// Setup sets both cooldowns back to 3, so values set in the inspector are overwritten.
    /// </summary>
    public float ballBulletCD = 3f, wallBulletCD = 3f;
    public bool canShoot;

    private float movement;
    private bool canShootBallBullet, canShootWallBullet;
    private float ballBulletTimer, wallBulletTimer;
    private float healValue = 0.2f;

    private GameManager gameManager;
    private Wall wallManager;

    public void Setup(Wall wallMgr, GameManager gameMgr)
    {
        this.wallManager = wallMgr;
        this.gameManager = gameMgr;
        this.movement = 0;
        this.ballBulletCD = 3;
        this.wallBulletCD = 3;
    }

    // Update is called once per frame
    void Update()
    {
        // No hacemos nada si el juego no ha empezado
        if (!gameManager.gameStarted) return;

        // Hacemos que los cañones empiecen la conteo del ball disparado
        if (!canShootBallBullet)
        {
            // Timers count only while the shot is spent, and a shot reloads once its timer passes
            // the cooldown.
            ballBulletTimer += Time.deltaTime;
        }

        // Hacemos que los cañones empiecen la conteo del wall disparado
        if (!canShootWallBullet)
        {
            wallBulletTimer += Time.deltaTime;
        }

        // Recargamos ball bullet
        if (ballBulletTimer > ballBulletCD)
        {
            canShootBallBullet = true;
            ballBulletTimer = 0;
        }

        // Recargamos wall bullet
        if (wallBulletTimer > wallBulletCD)
        {
            canShootWallBullet = true;
            wallBulletTimer = 0;
        }

        // Comprobamos si este cañon esta activado
        if (canShoot)
        {
            // Click izquierdo (Generar Ball Bullet)
            if (Input.GetMouseButtonDown(0) && canShootBallBullet)
            {
                canShootBallBullet = false;

                ShootBallBullet();
            }

            // Click derecho (Generar Wall Bullet)
            if (Input.GetMouseButtonDown(1) && canShootWallBullet)
            {
                canShootWallBullet = false;

                ShootWallBullet();
            }
        }
    }

    /// <summary>
    /// Genera una bala que cura a la pelota al contactar con ella
    /// </summary>
    private void ShootBallBullet()
    {
        Bullet newBullet = Instantiate(ballBulletPrefab).GetComponent<Bullet>();
        // Parenting to the cannon makes the bullet's local up match the barrel and its start point
        // 2 units along it.
        newBullet.transform.parent = transform;
        newBullet.transform.localPosition = new Vector3(0, 2, 0);
        newBullet.transform.localEulerAngles = Vector3.zero;

        // The direction argument is passed but not used, because Bullet.Setup always fires along
        // local up.
        newBullet.Setup(gameManager, wallManager, BulletType.BALLBULLET, 5, wallManager.GetNormalVector(), healValue);

        gameManager.PlayBallShoot();
    }

    /// <summary>
    /// Genera una bala que apaga el fuego de la pared con la que contacta
    /// </summary>
    private void ShootWallBullet()
    {
        Bullet newBullet = Instantiate(wallBulletPrefab).GetComponent<Bullet>();
        newBullet.transform.parent = transform;
        newBullet.transform.localPosition = new Vector3(0, 2, 0);
        newBullet.transform.localEulerAngles = Vector3.zero;

        newBullet.Setup(gameManager, wallManager, BulletType.WALLBULLET, 10, wallManager.GetNormalVector(), healValue);
        gameManager.PlayWallShoot();
    }
}
