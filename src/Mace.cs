/*
 * Moves back and forth through waypoints taken from its children. While the player is in raycast
 * sight and closer than 60 units, it speeds up, switches sprite and fires bullets. watchM runs
 * before movetoPoint in each fixed step, so the speed it sets is used for that step's move. Each
 * bullet gets this mace and aims with getDirection.
 */
using UnityEngine;

public class Mace : MonoBehaviour
{
    AudioSource bulletAu;
    SpriteRenderer spriteRenderer;
    GameObject[] pointsA;
    GameObject player;
    RaycastHit2D ray;
    bool moveCo;

    Vector3 direction;
    float speed = 4, bulletRate;
    int pointsCa, distanceCa;

    public GameObject bullet;
    public LayerMask layerM;
    public Sprite forwardM, backM;
    bool distanceCo = true;

    void Start()
    {
        bulletAu = GetComponent<AudioSource>();
        player = GameObject.FindGameObjectWithTag("Player");
        spriteRenderer = GetComponent<SpriteRenderer>();
        // Each pass takes child 0 and moves it to the mace's parent, so the next child becomes
        // child 0; the detached waypoints then stay still while the mace moves.
        pointsA = new GameObject[transform.childCount];
        for (int i = 0; i < pointsA.Length; i++)
        {
            pointsA[i] = transform.GetChild(0).gameObject;
            transform.GetChild(0).SetParent(transform.parent);
            
        }
        
    }
    void FixedUpdate()
    {
        watchM();
        movetoPoint();
        
    }

    public void movetoPoint()
    {
        
        if(distanceCo)
        {
            // The direction is set once per target and is not corrected on the way; the 0.2 check
            // below uses the distance from before this step's move.
            direction = (pointsA[distanceCa].transform.position - transform.position).normalized;
            distanceCo = false;
        }

        float stopM = Vector3.Distance(transform.position, pointsA[distanceCa].transform.position);
        transform.position += direction * Time.deltaTime * speed;

        // At each end the index turns back: with three points it runs 0, 1, 2, 1, 0, 1 and so on.
        if(stopM < 0.2f)
        {
            if(distanceCa == pointsA.Length -1)
            {
                moveCo = false;
            }
            else if(distanceCa == 0)
            {
                moveCo = true;
            }
            if(moveCo)
            {
                distanceCa++;
            }
            if(!moveCo)
            {
                distanceCa--;
            }
            distanceCo = true;
        }
    }

    void fire()
    {
        bulletRate += Time.deltaTime;
        // The timer only grows while watchM calls fire, so a shot comes after each 1.5 s of the
        // player being in sight and in range.
        if (bulletRate > 1.5f)
        {
            bulletAu.Play();
            bulletRate = 0;
            Instantiate(bullet, transform.position, Quaternion.identity).GetComponent<Bullet>().enemyM = this;
        }
    }
    
    public Vector2 getDirection()
    {
        return (player.transform.position - transform.position).normalized;
    }
    void watchM()
    {
        float distance = Vector3.Distance(transform.position, player.transform.position);
        ray = Physics2D.Raycast(transform.position, player.transform.position - transform.position, 1000f, layerM);
        Debug.DrawLine(transform.position, ray.point, Color.magenta);
        // In sight and closer than 60 starts the chase. Out of sight and farther than 60 goes back
        // to patrol. Any other case keeps the current speed and sprite.
        if (ray.collider.tag == "Player")
        {
            if (distance < 60)
            {
                fire();
                speed = 7;
                spriteRenderer.sprite = forwardM;
            }
        }
        else if (distance > 60)
        {
            spriteRenderer.sprite =  backM;
            speed = 4;
        }
    }
}
