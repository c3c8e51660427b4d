using UnityEngine;

public class CloudMove : MonoBehaviour
{
    /// <summary>
    /// Moves a fixed amount per frame, not per second.
    /// </summary>
    float movement = 0.1f;
    float limitX1, limitX2;

    // Start is called before the first frame update
    void Start()
    {
        // Each cloud gets its own random range, from 20 to 40 units on each side of its start
        // point.
        limitX1 = transform.localPosition.x - Random.Range(20.0f, 40.0f);
        limitX2 = transform.localPosition.x + Random.Range(20.0f, 40.0f);
        movement = Random.Range(0.08f, 0.14f);
    }

    // Update is called once per frame
    void Update()
    {
        transform.localPosition = new Vector3(transform.localPosition.x + movement, transform.localPosition.y, transform.localPosition.z);
        if (transform.localPosition.x < limitX1 || transform.localPosition.x > limitX2)
        {
            // When it leaves its range the direction flips, and the next frame brings it back
            // inside.
            movement = movement * -1;
        }
    }
}
