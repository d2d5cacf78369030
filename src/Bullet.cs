using UnityEngine;

public class Bullet : MonoBehaviour
{

    Rigidbody2D physics;
    Mace enemyM;
    void Start()
    {
        enemyM = GameObject.FindGameObjectWithTag("mace").GetComponent<Mace>();
        physics = GetComponent<Rigidbody2D>();
        // Pushes once toward the player, aiming from the first object tagged mace; removed after
        // two seconds.
        physics.AddForce(enemyM.setDirection() * 1000);
        Destroy(gameObject, 2f);
       
    }
   
}
