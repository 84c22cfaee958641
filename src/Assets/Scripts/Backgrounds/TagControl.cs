/*
 * Holds a list of object tags set in the Inspector; it has no behaviour.
 */
using UnityEngine;
using System.Collections.Generic;

public class TagControl : MonoBehaviour 
{
    public List<ObjectTag> Tags;
}
