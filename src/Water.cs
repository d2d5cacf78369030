using UnityEngine;

/// <summary>
/// Loops through waterA forever, one frame each time more than 0.05 s has built up, using the same
/// timing as Coin.
/// </summary>
public class Water : MonoBehaviour
{
    public Sprite[] waterA;
    SpriteRenderer spriteRenderer;
    float delayTime;
    int waterCa;

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }
    void Update()
    {
        delayTime += Time.deltaTime;
        if(delayTime > 0.05f)
        {
            spriteRenderer.sprite = waterA[waterCa++];
            delayTime = 0;
            // The index wraps to 0 once it reaches Length.
            if(waterCa == waterA.Length)
            {
                waterCa = 0;
            }
        }
    }
}
