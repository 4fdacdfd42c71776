/*
 * Builds menu entries. Each AddItem call instantiates ItemPrefab as a child, sets its first child
 * Text to the label and registers the action on its first child Button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace UTNotifications
{
    public class Popup : MonoBehaviour
    {
        public GameObject ItemPrefab;

        public void AddItem(string label, UnityAction action)
        {
            GameObject newItem = UnityEngine.Object.Instantiate(ItemPrefab, transform, false);
            newItem.GetComponentInChildren<Text>().text = label;
            newItem.GetComponentInChildren<Button>().onClick.AddListener(action);
        }
    }
}
