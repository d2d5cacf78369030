/*
 * Loops through coinA forever, one frame each time more than 0.05 s has built up. Any time past
 * 0.05 s is dropped when delayT resets.
 */
using UnityEngine;

public class Coin : MonoBehaviour
{
    public Sprite[] coinA;
    SpriteRenderer spriteRenderer;
    float delayT;
    int coinCa;
    

    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        
    }

    void Update()
    {
        delayT += Time.deltaTime;
        if(delayT > 0.05f)
        {
            delayT = 0;
            spriteRenderer.sprite = coinA[coinCa++];
            // The index wraps to 0 once it reaches Length.
            if(coinCa == coinA.Length)
            {
                coinCa = 0;
            }
        }
    }
}
