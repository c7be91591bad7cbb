/*
 * Links one gear list row to its expansion panel and item type.
 */
using UnityEngine;

public class GearListItemEntry : MonoBehaviour 
{
    public GameObject ExpansionPanel;
    public ItemType item;
}
