/*
 * One row of a key-binding menu. Init fills the labels from a GameInputManager.Button and wires
 * the row's button to a callback. A click hands the row to that callback and disables the button.
 * SetInputKey then stores the new KeyCode on the bound Button, relabels the row and enables the
 * button again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class ControlsMenuButtonItem : MonoBehaviour
{
    [SerializeField]
    private Text buttonNameText;
    [SerializeField]
    private Button inputButton;
    [SerializeField]
    private Text inputKeyText;

    private Action<ControlsMenuButtonItem> _itemSelectedCallback;

    private GameInputManager.Button _button;

    public GameInputManager.Button button { get { return _button; } }

    public string inputKey { get { return inputKeyText.text; } }


    public void Init(string buttonName, GameInputManager.Button targetButton, Action<ControlsMenuButtonItem> itemSelectedCallback)
    {
        _button = targetButton;

        buttonNameText.text = buttonName;
        inputKeyText.text = button.keyName;
        _itemSelectedCallback = itemSelectedCallback;

        inputButton.onClick.AddListener(ItemSelected);
    }

    public void SetInputKey(KeyCode key)
    {
        // Writes through the button property into the Button object that Init stored, so the
        // binding itself changes, not just this label.
        button.key = key;
        inputKeyText.text = (button.key).ToString();

        inputButton.interactable = true;
    }

    private void ItemSelected()
    {
        _itemSelectedCallback(this);
        // The button stays disabled after a click until SetInputKey re-enables it, which blocks a
        // second selection while a key is awaited.
        inputButton.interactable = false;
    }
}
