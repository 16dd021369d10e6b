/*
 * An empty component; its Start and Update do nothing.
 */
using UnityEngine;

public class Garden_Items : MonoBehaviour
{
    void Start()
    {   
    }

   
    void Update()
    {
    }
}
