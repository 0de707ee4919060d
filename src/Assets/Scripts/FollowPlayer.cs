/*
 * Each frame, copies the position and rotation of the object named Player onto this object, after
 * finding that object at start.
 */
using UnityEngine;

public class FollowPlayer : MonoBehaviour
{

    [SerializeField]
    private Player player;

    void Start()
    {
        player = GameObject.Find("Player").GetComponent<Player>();
    }

    void Update()
    {
        transform.position = player.transform.position;
        transform.rotation = player.transform.rotation;
    }
}
