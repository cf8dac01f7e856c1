/*
 * Eases the camera back toward its start position while adding random per-frame jitter, which
 * keeps it in a small constant shake.
 */
using UnityEngine;

public class MainMenuCamera : MonoBehaviour 
{
    private Vector3 position;

    void Start ()
    {
        position = transform.position;
    }

    void Update () 
    {
        transform.position = Vector3.Lerp(transform.position,
            position, Time.deltaTime);
        transform.localPosition += Random.insideUnitSphere * 10 * Time.deltaTime;
    }

}
