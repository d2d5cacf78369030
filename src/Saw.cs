using UnityEngine;

/// <summary>
/// Spins 5 degrees each fixed step and moves back and forth at speed 5 through waypoints taken from
/// its children. It works like Mace's patrol but never reacts to the player.
/// </summary>
public class Saw : MonoBehaviour
{

     bool distanceCo = true;
     bool moveCo = true;
     Rigidbody2D physics;
     Vector3 direction;
    int distanceCa;
     int pointsCa;
    GameObject[] pointsA;

    void Start()
    {
        pointsA = new GameObject[transform.childCount];
        physics = GetComponent<Rigidbody2D>();
        // Child 0 is detached on each pass, so the waypoints keep the child order and stay fixed
        // in the world.
        for(int i = 0; i < pointsA.Length; i++)
        {
            pointsA[i] = transform.GetChild(0).gameObject;
            pointsA[i].transform.SetParent(transform.parent);
        }
    }

    
    void FixedUpdate()
    {
        transform.Rotate(0, 0, 5);
        movetoPoint();
    }

    public void movetoPoint()
    {
        if (distanceCo)
        {
            direction = (pointsA[distanceCa].transform.position - transform.position).normalized;
            distanceCo = false;
        }

        float stopM = Vector3.Distance(transform.position, pointsA[distanceCa].transform.position);
        transform.position += direction * Time.deltaTime * 5;

        // The ends are checked in the opposite order to Mace: index 0 turns the saw forward and
        // the last index turns it back. With three points the index runs 0, 1, 2, 1, 0.
        if (stopM < 0.2f)
        {
            distanceCo = true;
            if (distanceCa == 0)
            {
                moveCo = true;
            }
            else if(pointsA.Length-1 == distanceCa)
            {
                moveCo = false;
            }
            if(moveCo)
            {
                distanceCa++;
            }
            if(!moveCo)
            {
                distanceCa--;
            }

            
        }
    }
}
