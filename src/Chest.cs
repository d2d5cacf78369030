/*
 * Steps through chestA once, one frame each time more than 0.3 s has built up, then stays on the
 * last frame; Update runs only while the component is enabled.
 */
using UnityEngine;

public class Chest : MonoBehaviour
{
    public Sprite[] chestA;
    SpriteRenderer spriteRenderer;
    float delayT;
    int count;
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        
    }
    void Update()
    {
        chestAnim();

    }
    public void chestAnim()
    {
        delayT += Time.deltaTime;
        if (delayT > 0.3f)
        {
            spriteRenderer.sprite = chestA[count++];
            // With 4 sprites, frames 0 to 3 show and count then stays at 3.
            if (chestA.Length == count)
            {
                count = chestA.Length - 1;
            }
            delayT = 0;
        }
    }
}
