/*
 * Declares empty Start and Update callbacks that do nothing.
 */
using UnityEngine;

public class GameManager : MonoBehaviour
{
    void Start()
    {
        
    }
    
    void Update()
    {
        
    }


}
