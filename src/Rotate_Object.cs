/*
 * Spins each listed object about x and y. Object i turns at (i+1)·speed degrees per second with
 * alternating sign: +1, -2, +3.
 */
using System.Collections.Generic;
using UnityEngine;

public class Rotate_Object : MonoBehaviour
{
    [SerializeField]
    public List<GameObject> _rotating_objects;

    [SerializeField]
    public float speed = 1.0f;

    void Update()
    {
        for (int i = 0; i < _rotating_objects.Count; i++)
        {
            _rotating_objects[i].transform.Rotate((i + 1) * Mathf.Pow(-1, i) * Time.deltaTime * speed, (i + 1) * Mathf.Pow(-1, i) * Time.deltaTime * speed, 0f);
        }
    }
}
