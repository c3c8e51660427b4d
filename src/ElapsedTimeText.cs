using UnityEngine;
using UnityEngine.UI;

public class ElapsedTimeText : MonoBehaviour
{
    /// <summary>
    /// Shows seconds since scene start with two decimals and counts during the countdown too.
    /// </summary>
    Text elapsedTimeText;
    float elapsedTime;
    
    // Start is called before the first frame update
    void Start()
    {
        elapsedTimeText = GetComponent<Text>();
        elapsedTime = 0f;
    }

    // Update is called once per frame
    void Update()
    {
        elapsedTime += Time.deltaTime;
        elapsedTimeText.text = string.Format("{0:0.00}", elapsedTime);
    }
}
