/*
 * Reads the command-line arguments at start. If they contain "Start_Unity", it hides this object
 * and loads scene index 1. Otherwise it logs an error. Pressing Escape quits.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

public class ReadArguments : MonoBehaviour
{
    string myText;
    // Start is called before the first frame update
    void Start()
    {
        ReadValue();
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            Application.Quit();
        }
    }

    void ReadValue()
    {
        string[] args = System.Environment.GetCommandLineArgs();

        foreach (string arg in args)
        {
            // The arguments are joined with no separators. The marker can therefore match across
            // two adjacent arguments.
            myText += arg;
        }

        if (myText.Contains("Start_Unity"))
        {
            // Deactivating the object stops its Update, so Escape no longer quits from here.
            this.gameObject.SetActive(false);

            SceneManager.LoadScene(1);
        }
        else
        {
            Debug.Log("ERROR : 31118");
        }
    }

    public void EndGame()
    {
        Application.Quit();
    }
}
