using UnityEngine;

public class Bullet : MonoBehaviour
{

    Rigidbody2D physics;
    public Mace enemyM;
    void Start()
    {
        physics = GetComponent<Rigidbody2D>();
        // Pushes once toward the player, aiming from the mace that fired it; removed after
        // two seconds.
        physics.AddForce(enemyM.getDirection() * 1000);
        Destroy(gameObject, 2f);
       
    }
   
}
