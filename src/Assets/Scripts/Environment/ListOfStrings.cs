/*
 * Serializable wrapper for a list of strings, such as banned flammable names.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ListOfStrings
{
    public List<string> Strings;
}
