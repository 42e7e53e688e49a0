/*
 * Opens _link in the browser when this object's collider is clicked.
 */
using UnityEngine;

public class Open_Hyperlink : MonoBehaviour
{
    [SerializeField]
    public string _link;

    private void OnMouseDown()
    {
        Application.OpenURL(_link);
    }

}
