/*
 * Waits five seconds after the scene starts, logs a marker, then loads the scene at build index 0.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HappyEnd : MonoBehaviour
{
    private void Start()
    {
        StartCoroutine(Quit());
    }
    
    private IEnumerator Quit() 
    {
        yield return new WaitForSeconds(5);
        Debug.Log("SSS");
        SceneManager.LoadScene(0);
    }

    private void Update()
    {
      
    }
}
