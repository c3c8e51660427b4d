using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves in its own local space, so its parent cannon's rotation sets where it flies.
/// </summary>
public class Bullet : MonoBehaviour
{
    private float speed;
    public Vector2 direction;

    private GameManager gameManager;
    private bool alive = true;
    private BulletType type;
    private Wall originWall;
    private float ballHealValue;
    private float achievedScore;

    public void Setup(GameManager gameMgr, Wall origin, BulletType type, float speed, Vector2 direction, float ballHealValue)
    {
        this.gameManager = gameMgr;
        this.originWall = origin;
        this.type = type;
        this.speed = speed;
        this.ballHealValue = ballHealValue;

        // La bala siempre irá en esta dirección
        this.direction = new Vector2(0, 1);
    }

    private void Update()
    {
        if (!alive) return;

        Vector2 finalPos = direction * speed * Time.deltaTime;
        transform.Translate(finalPos);

        // Counts the seconds in flight; the score bonus on a ball hit is this time times 5.
        achievedScore += Time.deltaTime;
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        // No se detecta la colision con el cañon que la ha disparado
        if (collision.gameObject == originWall.gameObject) return;

        Debug.Log("Collide bullet with " + collision.name);
        if (collision.tag == "Wall")
        {
            gameManager.NotifyBulletWallHit(collision.gameObject, type);

            // Destruimos la bala
            StartCoroutine(DestroyBullet());
        }
        else if (collision.tag == "Ball")
        {
            // Notifica que una bala ha colisionado con la pelota, con unos puntos extras a causa de lo que ha aguantado la bala
            gameManager.NotifyBulletBallHit(collision.gameObject, type, ballHealValue, achievedScore * 5);

            // Si es un Ball bullet lo destruímos
            if (type == BulletType.BALLBULLET)
            {
                // Only ball bullets are removed here; wall bullets keep flying after they hit the
                // ball.
                StartCoroutine(DestroyBullet());
            }
        }
    }

    private IEnumerator DestroyBullet()
    {
        // Stops the death animation from being started twice when a second trigger arrives during
        // the one-second wait.
        if (!alive)
        {
            yield break;
        }

        // Si es wall bullet la destruímos directamente
        if (type == BulletType.WALLBULLET)
        {
            Destroy(gameObject);
            yield break;
        }

        // Freezes movement while the death animation plays.
        alive = false;

        // Activamos la animacion de detonación/destrucción
        gameObject.GetComponent<Animator>().SetBool("death", true);

        // Esperamos hasta que llegue el final de la animacion
        yield return new WaitForSeconds(1f);

        Destroy(gameObject);
    }
}
