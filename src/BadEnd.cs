/*
 * Ending camera pan. Update moves the camera through the points in order, one segment every
 * 1/speed seconds, with z fixed at -10. Once the last point is reached, it fades the black overlay
 * in once. End then shows the text, hides it and quits the application.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class BadEnd : MonoBehaviour
{
    [SerializeField] Camera cam;
    [SerializeField] Transform[] points;
    [SerializeField] private float speed;
    [SerializeField] CanvasGroup BlackImage;
    [SerializeField] CanvasGroup Text;


    /// <summary>
    /// Makes sure the fade starts only once while Update keeps running.
    /// </summary>
    bool IsFadeStarted = false;
    int CurrentPointIndex = 1;

    [Range(0f, 1f)] private float t;
    private void Update()
    {


        if (points.Length > 1 && CurrentPointIndex < points.Length)
        {
            cam.transform.position = Vector3.Lerp(points[CurrentPointIndex - 1].position, points[CurrentPointIndex].position, t);
          cam.transform.position = new Vector3(cam.transform.position.x, cam.transform.position.y, -10);
        }
        if (CurrentPointIndex == points.Length && !IsFadeStarted) 
        {
          BlackImage.DOFade(1, 1f).OnComplete( () => { StartCoroutine(End()); });
          IsFadeStarted = true;
        }

        // t keeps advancing after the last point, but the index rises by exactly one per segment,
        // so it always hits points.Length exactly.
        t += Time.deltaTime * speed;
        if (t >= 1)
        {
            t = 0;
            CurrentPointIndex  += 1;
        }
    }

    /// <summary>
    /// Timeline after the overlay turns black: the text fades in at 3 s, starts fading out at 9 s,
    /// and the app quits at 19 s.
    /// </summary>
    private IEnumerator End() 
    {
        yield return new WaitForSeconds(3);

        Text.DOFade(1, 1.5f);  

        yield return new WaitForSeconds(6);
        Text.DOFade(0, 1.5f);
        yield return new WaitForSeconds(10);
        Application.Quit();
    }
}
