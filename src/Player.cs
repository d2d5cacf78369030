using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Runs the level's character. It reads input, moves through the Rigidbody2D velocity, and allows
/// one jump per landing on a tile. Hazards lower health and the death fade checks it every fixed
/// step. It also handles pausing and camera follow. The jump flag is shared: Jump clears it,
/// OnCollisionEnter2D sets it again, and Anim chooses between Animator and manual sprites from it.
/// effectsA indices 0 to 7 are used, so the object needs at least eight AudioSources.
/// </summary>
public class Player : MonoBehaviour
{
    AudioSource[] effectsA;
    Animator animator;
    GameObject runP, exitP, chest, mainCamera;
    SpriteRenderer spriteRenderer;
    Vector3 cameraFirstP, cameraLastP;
    Rigidbody2D physics;
    Vector2 vec;

    public Image deathScreen;
    public Sprite[] jumpA;
    public Text healthT, coinCaT, gameOverT;

    float deathScTime;
    float horizontal;
    bool jump = true;
    int health = 100, coinCa;
    
    

    // Start is called before the first frame update
    void Start()
    {
       
        effectsA = GetComponents<AudioSource>();
        // timeScale is global and stays in force across scene loads, so the 0.3 from death or 0
        // from pause would otherwise carry into this level.
        Time.timeScale = 1;
        // Menu reads this build index to unlock level buttons and to continue.
        PlayerPrefs.SetInt("onScene", SceneManager.GetActiveScene().buildIndex);
        runP = GameObject.FindGameObjectWithTag("run");
        exitP = GameObject.FindGameObjectWithTag("exit");
        spriteRenderer = GetComponent<SpriteRenderer>();
        animator = GetComponent<Animator>();
        physics = GetComponent<Rigidbody2D>();
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
        // The camera's offset from the player is captured once; followCamera adds it to the player
        // position every LateUpdate.
        cameraFirstP = mainCamera.transform.position - transform.position;
        chest = GameObject.FindGameObjectWithTag("chest");
        // The pause buttons are looked up by tag before being hidden, since tag lookup does not
        // find inactive objects.
        runP.SetActive(false);
        exitP.SetActive(false);
        
    }

    // Update is called once per frame
    void Update()
    {
        healthT.text = "HEALTH " + health;
        Jump();
       

    }
    private void FixedUpdate()
    {
        death();
        Move();
        
        Anim();
        
    }
    private void LateUpdate()
    {
        pauseGame();
        followCamera();
    }
    

    public void Move()
    {
        horizontal = Input.GetAxisRaw("Horizontal");
         // A raw axis of -1, 0 or 1 gives a speed of -5, 0 or 5. The vertical velocity is kept so
         // gravity and jumps still work.
         vec = new Vector2(horizontal * 5, physics.velocity.y);
        physics.velocity = vec;
    }
    public void Jump()
    {
        if (Input.GetButtonDown("Jump"))
        {
            if (jump)
            {
                effectsA[1].Play();
                physics.AddForce(new Vector2(0, 750));
            }
            // Any press uses up the jump, even in mid-air; only landing on a tile allows another.
            jump = false;
        }
    }

    private void followCamera()
    {
        cameraLastP = cameraFirstP + transform.position;
        // A Lerp factor of 1 returns cameraLastP exactly, so the camera snaps to the offset with
        // no smoothing.
        mainCamera.transform.position = Vector3.Lerp(mainCamera.transform.position, cameraLastP, 1);
    }
    private void OnCollisionEnter2D(Collision2D col)
    {
        // A contact with a tile from any side restores the jump. Each new contact with a mace, saw
        // or spikes costs 10 health.
        if(col.gameObject.tag =="tile")
        {
            jump = true;
        }
        if (col.gameObject.tag == "mace")
        {
            effectsA[0].Play();
            health -= 10;
        }
        if (col.gameObject.tag == "saw")
        {
            effectsA[0].Play();
            health -= 10;
        }
        if (col.gameObject.tag == "spikes")
        {
            effectsA[0].Play();
            health -= 10;
        }

    }
    private void OnTriggerEnter2D(Collider2D col)
    {
         // A bullet costs 1 health. A chest restores 100 health, plays its animation, and disables
         // its collider so it triggers only once. Water sets health to 0, so death starts on the
         // next fixed step. A portal loads the next build index.
         if (col.tag == "bullet")
        {
            effectsA[6].Play();
            Destroy(col.gameObject);
            health -= 1;
        }
         if(col.tag == "chest")
        {
            effectsA[5].Play();
            col.GetComponent<Collider2D>().enabled = false;
            health = 100;
            col.GetComponent<Chest>().enabled = true;
            Destroy(col.gameObject, 3.5f);
        }
        if(col.tag == "coin")
        {
            effectsA[2].Play();
            coinCa++;
            coinCaT.text = "COIN  "+ coinCa;
            Destroy(col.gameObject);
        }
        if(col.tag == "water")
        {
            health = 0;
        }
        if (col.tag == "portal")
        {
            effectsA[3].Play();
            SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
        }

    }
    public void Anim()
    {
        if(horizontal > 0)
        {
            transform.rotation = Quaternion.Euler(0f, 0f, 0f);
        }
        if(horizontal < 0)
        {
            transform.rotation = Quaternion.Euler(0f, 180f, 0f);
        }
        // On the ground the Animator plays the run animation. In the air it is disabled so the
        // sprite can be set by hand: jumpA[0] while rising, jumpA[1] while falling or at zero
        // vertical speed.
        if (jump)
        {
            transform.GetComponent<Animator>().enabled = true;
            if (horizontal > 0)
            {
                animator.SetBool("isRunning", true);
            }
            else if (horizontal < 0)
            {
                animator.SetBool("isRunning", true);
            }
            else
            {
                animator.SetBool("isRunning", false);
            }
        }
        else
        {
            transform.GetComponent<Animator>().enabled = false;
            if (physics.velocity.y > 0)
            {
                spriteRenderer.sprite = jumpA[0];
            }
            else
            {
                spriteRenderer.sprite = jumpA[1];
            }
        
        }

    }
    void death()
    {
        if(health <= 0)
        {
            Time.timeScale = 0.3f;
            healthT.enabled = false;
            coinCaT.enabled = false;
            deathScreen.gameObject.SetActive(true);
            // The alpha grows by 0.03 per FixedUpdate call, whatever the timeScale. GAME OVER
            // shows after about 21 calls and the menu loads after about 61.
            deathScTime += 0.03f;
            deathScreen.color = new Color(0, 0, 0, deathScTime);
            if (deathScTime > 0.6f)
            {
                gameOverT.text = "GAME OVER";
            }
            if (deathScTime > 1.8f)
            {
                SceneManager.LoadScene("Menu");
            }
            
        }
    }
    void pauseGame()
    {
        // The first branch needs timeScale exactly 1 and the second needs deltaTime 0, which holds
        // only while paused; else-if stops one press from pausing and resuming together. During
        // the 0.3 death slowdown Escape does nothing.
        if(Input.GetKeyDown(KeyCode.Escape) && Time.timeScale == 1)
        {
            runP.SetActive(true);
            exitP.SetActive(true);
            Time.timeScale = 0;
        }
        else if (Input.GetKeyDown(KeyCode.Escape) && Time.deltaTime == 0)
        {
            runP.SetActive(false);
            exitP.SetActive(false);
            Time.timeScale = 1;
        }
        
    }
     
    public void buttonNum(int buttonNum)
    {
        if (buttonNum == 1)
        {
            // Button 1 returns to build index 0 and button 2 quits.
            SceneManager.LoadScene(0);
            
        }
        if (buttonNum == 2)
        {
            Application.Quit();
           
        }
    }
    public void buttonEfect()
    {
        effectsA[7].Play();
    }
    
}
