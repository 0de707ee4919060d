/*
 * Declares empty Start and Update callbacks that do nothing.
 */
using UnityEngine;

public class GridController : MonoBehaviour
{
    void Start()
    {
        
    }
    
    void Update()
    {
        
    }


}
