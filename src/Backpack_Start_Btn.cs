/*
 * A click enters the Level scene for the scene manager's stored _level_to_go.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Backpack_Start_Btn : MonoBehaviour
{
    [SerializeField] private Scene_Manager scene_manager;
    void OnMouseDown() 
    {
        scene_manager.switch_scene_to_Level(scene_manager._level_to_go);
    }
}
