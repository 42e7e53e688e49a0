/*
 * Every frame casts a 3D ray from the main camera through the mouse, up to 20 units, and logs the
 * name of whatever it hits.
 */
using UnityEngine;

public class Object_Clicker : MonoBehaviour
{
    // Update is called once per frame

    private void Update()
    {
        Debug.Log("Raycast");
        RaycastHit hit;
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit, 20) && hit.transform != null)
        {
            PrintName(hit.transform.gameObject);
        }
    }

    void PrintName(GameObject go)
    {
        Debug.Log(go.name);
    }

}
