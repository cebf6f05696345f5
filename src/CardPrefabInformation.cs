/*
 * Serializable pairing of a card prefab with the integer key CardsFactory searches.
 */
using System;
using UnityEngine;

[Serializable]
public class CardPrefabInformation
{
    public GameObject card;

    public int key;
}
