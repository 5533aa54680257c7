// Part of the stand-in for the Unity engine, not the engine.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI;

public class Text : Component
{
    /// <summary>
    /// Here text starts null, unlike Unity's Text, which starts empty.
    /// </summary>
    public string text;
}

public class Toggle : Component
{
    bool on;
    public bool interactable = true;
    public readonly ToggleEvent onValueChanged = new ToggleEvent();

    public bool isOn
    {
        get => on;
        set
        {
            if (value != on)
            {
                on = value;
                onValueChanged.listeners.ForEach(listener => listener(value));
            }
        }
    }

    public class ToggleEvent
    {
        internal readonly List<Action<bool>> listeners = new List<Action<bool>>();
        public void AddListener(Action<bool> listener) => listeners.Add(listener);
    }
}
