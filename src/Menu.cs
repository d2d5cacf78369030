/*
 * Runs the main menu. It plays the first audio source, hides the level and lock panels, and
 * unlocks as many level buttons as the saved onScene index. Player writes that index at the start
 * of each level.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class Menu : MonoBehaviour
{
    GameObject levelPackage;
    GameObject lockPackage;
    AudioSource[] effectsMenuA;

    void Start()
    {
        effectsMenuA = GetComponents<AudioSource>();
        effectsMenuA[0].Play();
        levelPackage = GameObject.Find("levelPackage");
        lockPackage = GameObject.Find("lockPackage");
        levelPackage.SetActive(false);
        lockPackage.SetActive(false);
        // Child i of both panels is unlocked for every i below onScene, so each panel needs at
        // least that many children, in matching order.
        for(int i = 0; i < PlayerPrefs.GetInt("onScene"); i++ )
        {
            levelPackage.transform.GetChild(i).GetComponent<Button>().interactable = true;
            lockPackage.transform.GetChild(i).GetComponent<Image> ().enabled = false;
        }
    }
    
    public void buttonN(int buttonN)
    {
        if(buttonN == 1)
        {
            SceneManager.LoadScene(1);
            if(PlayerPrefs.GetInt("onScene") > 0)
            {
                SceneManager.LoadScene(PlayerPrefs.GetInt("onScene"));
            }
        }
        if(buttonN == 2)
        {
            // Button 2 only shows the level panels; levelsButtonN then loads the chosen build
            // index.
            levelPackage.SetActive(true);
            lockPackage.SetActive(true);
        }
        if(buttonN == 3)
        {
            Application.Quit();
        }
    } 
    public void levelsButtonN(int levelsN)
    {
            SceneManager.LoadScene(levelsN);
    }
    
    public void buttonEfect()
    {
        // The second audio source is the click sound.
        effectsMenuA[1].Play();
    }
}
