using UnityEngine;

public class Camera_Follow : MonoBehaviour
{
    [SerializeField]
    public Vector3 offset;
    [SerializeField]
    public float damping;
    [SerializeField] 
    private Scene_Manager scene_manager;
    public Transform target;

    Vector3 vel = Vector3.zero;

    private void FixedUpdate()
    {
        // Only the "Level" scene moves the camera; elsewhere it stays where it is.
        if (scene_manager._curr_scene_name == "Level")
        {
            Vector3 targetPos = target.position;
            targetPos.z = transform.position.z;
            // x의 경우 카메라가 좌우로 움직일 수 있는 범위를 넘어간 경우
            if (targetPos.x < -6.5 || targetPos.x > 6.5)
            {
                // When the target's x is past ±6.5 the camera heads for that edge instead of
                // following, so it stops at the edge and not short of it.
                targetPos.x = targetPos.x < 0 ? -6.5f : 6.5f;
            }

            // y의 경우 카메라가 상하로 움직일 수 있는 범위를 넘어간 경우
            if (targetPos.y < -5.1 || targetPos.y > 5.1)
            {
                targetPos.y = targetPos.y < 0 ? -5.1f : 5.1f;
            }

            // vel carries SmoothDamp's velocity between steps and must persist across calls.
            transform.position = Vector3.SmoothDamp(transform.position, targetPos,ref vel, damping);
        }
    }
}
